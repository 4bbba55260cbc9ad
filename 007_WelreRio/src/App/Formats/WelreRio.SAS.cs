/*
 * Builds a fixed in-memory table of format and informat rows and publishes it through the static
 * list WelreRio.Sas.Utilities.Formats. FormatDefinition is a plain mutable record of three values:
 * a FormatDirection, a ColumnDataType (Char, Date or DateTime in every row built here) and a name
 * string. The static InitializeFormats method first assigns a fresh List<FormatDefinition> to
 * Utilities.Formats and then appends 340 rows in a fixed order. Each row's name is whatever
 * StringLookup.ww returns for a literal. Every Format row is added before every Informat row, so
 * the list splits into two contiguous blocks: 211 Format rows at indices 0 to 210, then 129
 * Informat rows at indices 211 to 339.
 */
using System.Collections.Generic;

namespace App.Formats
{
	/// <summary>
	/// Holds one row of the table: the direction the row belongs to, the kind of column content it
	/// applies to, and its name. Instances only store these three values. The same class also hosts
	/// the static InitializeFormats routine that creates every instance in the table, so the row
	/// type and the table that uses it are changed together.
	/// </summary>
	internal class FormatDefinition
	{
					#region Constructor.

		/// <summary>
		/// Copies the three arguments into the properties without any checks. A null or empty name,
		/// or an enum value outside the declared members, is stored exactly as given. Every call
		/// made by InitializeFormats passes a named FormatDirection member, a named ColumnDataType
		/// member and the result of StringLookup.ww, so each row in the table starts with all three
		/// values set by the caller.
		/// </summary>
		public FormatDefinition(FormatDirection format, ColumnDataType contentType, string name)
		{
			// The assignments go through the property setters rather than the fields. The setters
			// only store, so the result is the same as writing m_formatType, m_contentType and
			// m_name directly. Any logic placed in a setter would also run for each of the 340
			// rows built at startup.
			FormatType = format;
			ContentType = contentType;
			Name = name;
		}

		#endregion // Constructor.

		#region Properties.

		/// <summary>
		/// Gets or sets format type.
		/// </summary>
		/// <value>Format type.</value>
		public FormatDirection FormatType
		{
			// Returns the backing field as currently stored. Because the setter is public, this
			// can differ from the constructor argument if any holder of the object has reassigned
			// it.
			get { return m_formatType; }
			// The setter performs no validation. The instances live in the shared static list, so
			// assigning here changes that row for every reader of Utilities.Formats. The change
			// lasts until InitializeFormats runs again and replaces all instances with new ones.
			set { m_formatType = value; }
		}

		/// <summary>
		/// Gets or sets content type.
		/// </summary>
		/// <value>Content type.</value>
		public ColumnDataType ContentType
		{
			// In the table built below this is Char on most rows, with Date and DateTime rows
			// scattered through both the Format and Informat blocks. It is set row by row, so no
			// index range should be assumed to hold a single content type without checking each
			// row.
			get { return m_contentType; }
			// Like the other setters, this stores any ColumnDataType value unchecked, including a
			// value cast from an integer that matches no declared member. A filter that compares
			// against Char, Date or DateTime would skip such a row.
			set { m_contentType = value; }
		}

		/// <summary>
		/// Gets or sets format / informat name.
		/// </summary>
		/// <value>Format / informat name.</value>
		public string Name
		{
			// Holds the value StringLookup.ww returned for the row's literal. This class never
			// compares, trims or changes its case, so any comparison by name uses whatever casing
			// and culture rules the comparing code picks.
			get { return m_name; }
			// Storing a different name here leaves the row at the same index. Position in the list
			// depends only on the order of the Add calls, never on the name.
			set { m_name = value; }
		}

				#endregion // Properties.

				#region Data members.

		/// <summary>
		/// Backing store for FormatType. The only constructor always assigns it, so an instance
		/// created through that constructor never exposes the enum's zero default unless that
		/// default is passed in.
		/// </summary>
		private FormatDirection m_formatType;
		/// <summary>
		/// Backing store for ContentType, set once by the constructor and afterwards only through
		/// the public setter.
		/// </summary>
		private ColumnDataType m_contentType;
		/// <summary>
		/// Backing store for Name. It holds a reference to the string, and a .NET string cannot be
		/// changed in place, so the only way to change a row's name is to assign a new one through
		/// the setter.
		/// </summary>
		private string m_name;

						#endregion // Data members.
		#region Initialization.
		/// <summary>
		/// Rebuilds the shared table from scratch. The first statement assigns a new list instead
		/// of clearing the old one, so a second call does not double the entries: afterwards the
		/// list holds exactly the 340 rows below, in the same order. Code that kept a reference to
		/// the previous list still sees that old list. The FormatDefinition objects are also
		/// recreated on each call, so edits made through the setters to earlier instances do not
		/// carry over.
		/// </summary>
		internal static void InitializeFormats()
		{
			// The new list is stored in Utilities.Formats before any row is added. While the call
			// runs, Utilities.Formats already points at the new list as its Count rises from 0 to
			// 340. If an Add or a StringLookup.ww call throws, the exception leaves the method and
			// the field keeps the partly filled list built up to that point.
			WelreRio.Sas.Utilities.Formats = new List<FormatDefinition>();

			// First row of the Format block, at index 0. Each later Add takes the next index, so
			// inserting, removing or reordering a line shifts the index of every row after it.
			// That matters to any code that addresses rows by position rather than by name or
			// direction.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIREFHNAU")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERIELBUS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERIDRLAS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERIIVHNR")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERIRCUSB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERIRHILO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERUB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERVREFVB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIRERVRBSA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIREREE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIREVAB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIREVAEUR4CU")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIREVREIGUHOQQ")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrAFIREV")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrBABLCE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrBABOHKELIDE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrBABSHCCYBSVB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrBABVRGUYHAODDI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrCALKRLOLIAFI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrCEFHDHFI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrEFICILOSFI7")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFHILDI4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFHILURELIMRHSSA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFHILYHVYHAAE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFHOCABRFI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFHOCABREBFA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFLIRCURKRHOBLIHKL")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFLIRBRSVBSA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFSDHAAFI4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFSDHARABSI4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFSDHAREBSI4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFSDHARKDEI4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFSDHARKDECLCU4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFSDHATFFKDFCU4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrFSDHATFFSA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrGALI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrHICGSAD")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrILOQQVRHVAKA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrILOQQYVELIG")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrHFOFQQLBS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrHFOWDYFIHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrJDOOHKMOAS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrKRIFFO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrMCAFRMKCREA")));
			// Last row of the opening stretch. Indices 0 to 44 are all Char Format rows, so a
			// search for Date or DateTime content in the Format block finds nothing before index
			// 45.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrMHAACGSA")));
			// First DateTime row, at index 45 (the 46th Add), followed by a second one at index
			// 46. DateTime and Date are separate ColumnDataType members, so a filter on one of
			// them never returns rows of the other.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("HxrSHAELHGABWA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("HxrSHAELHGABTEFA")));
			// Date rows begin at index 47 and run through index 50. Two Char rows then interrupt
			// them before Date resumes.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAELG4TENRW")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAELG4KENRW")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAELG4GIOG4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAELG4GIOW")));
			// Char rows at indices 51 and 52 sit between Date rows, which shows that ContentType
			// is chosen per row and not per stretch of the list.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSHAIU")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSHAIR")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAIDRI4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAIDRF4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAIDYEAVI4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHAIDYEAVF4")));
			// This Date row, at index 57, passes an empty literal to StringLookup.ww. It is still
			// added and counted, it keeps its slot, and its Name is whatever ww returns for that
			// input, because the constructor does not inspect it.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("")));
			// Char rows at indices 58 and 59, then Date rows from index 60 through index 67.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSHIICI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSHIORI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHIIURO4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHIIURO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHIIVSCF4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHIIVSCF")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHIIWWCR4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHIIIIG4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrSHIIIIG")));
			// Another empty literal, on a Date row at index 67. Rows with empty literals occur
			// under all three content types and in both blocks. Because they pass identical input
			// to ww, a lookup by name should expect several rows whose names come from the same
			// literal, and one that stops at the first match gets the lowest index.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("")));
			// Char rows from index 68 through index 88 come just before the long run of rows built
			// from empty literals.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSFII")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSITTHSOSF")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSIVIRCI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrCESSSSVAVVCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrSOAORH")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrYHHHIRNR")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWASWIOHAALD")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWHIHLVRHAALAP4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWHIHOHSLIU4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWHIHRWBSAADL")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVIORVAEG")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVIORVAEG4")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRIWAERH")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRIWAERHC")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRIWAERWC")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRIWAERWR")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRIWAERWH")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRIWADROBDFCU")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRSCDIWAERC")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRSCDIWAERH")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrWVRSCDIWAERW")));
			// Start of a run of 30 consecutive Char rows built from empty literals, at indices 89
			// to 118. They count toward Count and push every later row along. Deleting the run
			// would move the Date row that follows from index 119 down to index 89.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			// First named row after that run, at index 119, followed by another Date row at index
			// 120. After these, Char, Date and DateTime rows alternate with no grouping by content
			// type.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrYMYDD")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMYDD")));
			// A Char row at index 121, then DateTime rows at indices 122 and 123.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrQHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("HxrDHHMM")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("HxrDHDHM")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrBHABHIT")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDEULD")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDEULWK")));
			// Date rows at indices 127 and 128, a Char row at 129, Date rows at 130 and 131, and a
			// DateTime row at 132. In this stretch only the order of the calls fixes each row's
			// index.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATEAB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDEULWKBO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATEBI")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATEHYOO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("HxrDTWKDATIME")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATETU")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDDMMYYB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDDMMYYRBBE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDDMMYYWV")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDDMMYYXSE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDEULWA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDAYNO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDDMMYB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDDMMYS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDTMONYYB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDTMONYYRBBE")));
			// A DateTime row with an empty literal, at index 144. It keeps its DateTime content
			// type even though its name input is empty, so a filter on ContentType alone includes
			// it alongside the named DateTime rows.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATWKDATUXZBWUKH")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATEU")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATEY")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATEX")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDATEQKMWWQVW")));
			// Char rows at indices 150 through 153 come just before two adjacent DateTime rows
			// built from empty literals.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDDMMNYYB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDOWNAD")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrDOWNAE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrJDYRQQ")));
			// These two empty-literal DateTime rows sit at indices 154 and 155. Both receive the
			// same input for their names, so only their positions tell them apart.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("")));
			// Named Char rows at indices 156 through 160.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrMDDRHDCTSCUS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrNENHORANVVWV")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrNENHORHKYYSEE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrTYSHRHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("HxrQWR")));
			// A run of five Char rows built from empty literals, at indices 161 through 165, lies
			// between two named stretches.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			// Named Date rows at indices 166 and 167 separate the previous empty run from a longer
			// one.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMDAWWNVKURIR")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDWEYLHUAIL")));
			// Fifteen Char rows built from empty literals follow at indices 168 through 182. After
			// them come three DateTime rows and one Char row, also from empty literals, so every
			// row from index 168 through index 186 is built from an empty literal.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			// Named Date rows resume at index 187 and continue without a break through index 194.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDIDIB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrRTTIBLXASRAT")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrRDDTMOAXSSTSCTHE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrDTTANDFT")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMONYYB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMONYYRBBE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMONYYTNXR")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMONYYWV")));
			// Two Char rows built from empty literals, at indices 195 and 196, interrupt the Date
			// rows. The Date row after them lands at index 197 only because both are counted.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMONYYXSE")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			// Date rows from index 199 through index 207. The last two, at 206 and 207, use empty
			// literals and still carry ContentType Date.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMMDDYB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMMDDYP")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMMDDYS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMMDDYSPMNASD")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMMYYB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMMYYP")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("HxrMMYYS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Date, StringLookup.ww("")));
			// The last three Format rows are Char rows built from empty literals, at indices 208
			// through 210. Index 210 is the final Format row, which makes 211 Format rows in
			// total.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Format, ColumnDataType.Char, StringLookup.ww("")));
			// First Informat row, at index 211. Every row from here to the end uses
			// FormatDirection.Informat, so the boundary is the first index whose FormatType is
			// Informat. That holds only while the Adds keep this order, because a List neither
			// sorts nor groups its items.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrHOSNA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrPOSCDA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrCDHABA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrYOJCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrFMVWCHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrRMMACHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrDVKMA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrNIAVA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrDERXCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrEIINCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrEOLOEA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrVLEHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrSOSSA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrRHNA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrNVNA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrCAHCHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrVDHDA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrTAJA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrLINA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrSSVA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrRVKA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrNDSA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrTHOEA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrIOHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrDHCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrFOKOIA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrNVHEDA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrFOLNEA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrIINEA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrQHTA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrDHHERA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrDERA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrADA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrKHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrUVEGO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrEMUSCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrQHKA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrKIOA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrGSED")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrCSOCA")));
			// Last of 41 consecutive named Char Informat rows, indices 211 through 251. No Date or
			// DateTime row appears in that range.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("HxrJTOJA")));
			// First Informat row with Date content, at index 252, followed by DateTime rows at
			// indices 253 and 254. From here on the Informat block mixes content types as the
			// Format block does.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WVVMUOM")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("WVIMIMM")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("XVMAUAXMHM")));
			// Named Char rows at indices 255 through 260.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WCMGRA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WCMBKFGTEOWGJRERSA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WCMBLGRNA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WCMGCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WCMBIOTAUH")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WCMGVRA")));
			// Informat rows built from empty literals start at index 261: a Date row, a DateTime
			// row and another Date row, then eleven Char rows through index 274, all passing the
			// same empty input to ww.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			// Named rows return at index 275, with content types alternating: Date at 275, Char at
			// 276, Date at 277 and Char at 278.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMND")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WDMKHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMNS")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WDMDOA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMNEB")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMNEDTO")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("WOMNEDIAU")));
			// A Char row at index 282 sits between a DateTime row at 281 and a Date row at 283,
			// with another DateTime row at 284 and a Date row at 285.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WMGHIH")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMDLOJ")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("WOMDLBARIJ")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMFUCDA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WSMNICA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WJMHA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WDMHOA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WDMHJA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WDMBWA")));
			// Two DateTime rows built from empty literals, at indices 291 and 292.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("")));
			// Char rows at indices 293 through 295, then Date rows at 296 and 297.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WSMQA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WDMNGCA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WDMTWMA")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMNOVJ")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("WOMWOMJ")));
			// A single DateTime row built from an empty literal, at index 298, between named rows.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("WWWDQA")));
			// From index 300 to the last row at 339, every name literal is empty. The range holds
			// 24 Char rows, two DateTime rows, four Char rows and then a mix of Date and Char
			// rows. These rows still count toward the 129 Informat rows and the 340-row total.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.DateTime, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			// Date rows at indices 330 through 332 and 334 through 336, with a Char row at 333
			// between them.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Date, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
			// Last row, at index 339, which brings Count to 340. A row appended after it would
			// take index 340 and stay inside the Informat block, because that block runs to the
			// end of the list.
			WelreRio.Sas.Utilities.Formats.Add(new FormatDefinition(FormatDirection.Informat, ColumnDataType.Char, StringLookup.ww("")));
		}
		#endregion
	}
}
