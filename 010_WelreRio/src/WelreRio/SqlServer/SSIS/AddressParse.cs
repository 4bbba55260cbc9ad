/*
 * Implements a synchronous SSIS transform that parses a free-text address column into standardized
 * parts and routes each row to one of three outputs. ProvideComponentProperties builds the fixed
 * layout: one input, the parse, no-parse and error outputs, fourteen string columns and four
 * custom properties. PreExecute creates the NetAddress parser, copies the properties into fields
 * and resolves buffer indexes. ProcessInput then parses each row, may confirm it against the
 * reference database through a process-wide cache, grades its quality and writes or redirects it.
 * Validate and ReinitializeMetaData keep the column layout intact, and the insert, delete and
 * data-type overrides refuse layout changes.
 */
#region Using directives

using NetAddress;

using System;
using System.IO;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Runtime.InteropServices;

using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using Microsoft.Practices.EnterpriseLibrary.Caching;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class as a transform whose editor is in a separate UI assembly.
	/// LocalizationType points back at this class, so its static ComponentDescription and
	/// ComponentDisplayName supply the localized designer text.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DtsPipelineComponent
	(
		  ComponentType = ComponentType.Transform
		, UITypeName = "WelreRio.SqlServer.SSIS.AddressParseUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		, IconResource = "Address.Icon.ico"
		, LocalizationType = typeof(WelreRio.SqlServer.SSIS.AddressParse)
	)]
	[ComVisible(false)]
	public class AddressParse : PipelineComponent
	{
		#region Public Variables

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.Address.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.Address.DisplayName; }
		}

		#endregion

		#region Properties


		public enum AddressQuality
		{
			  IncludeLowQuality = 0
			, HighQuality = 1
		}

		public enum NoParseBehavior
		{
			  DirectToErrorOutput = 0
			, DirectToNoParseOutput = 1
		}

		/// <summary>
		/// Used as the error code on rows sent to the error output. _GetReferenceError maps
		/// reference result codes 50–55 onto 101–106 and every other code onto 100.
		/// </summary>
		public enum ReferenceParseError
		{
			NoInformation = 100,
			InvalidAddress = 101,
			InsufficientAddress = 102,
			StreetNotFound = 103,
			InvalidNumber = 104,
			NoStreets = 105,
			MultipleMatch = 106
		}

		/// <summary>
		/// These accessors read the custom property on each call; PreExecute copies the values into
		/// fields, and ProcessInput reads those fields.
		/// </summary>
		internal AddressQuality AddressQualityP
		{
			get { return (AddressQuality)m_helper.GetProperty("AddressQuality").Value; }
		}

		internal bool CheckReferenceDatabase
		{
			get { return (bool)m_helper.GetProperty("CheckReferenceDatabase").Value; }
		}

		internal NoParseBehavior NoParseBehaviorP
		{
			get { return (NoParseBehavior)m_helper.GetProperty("NoParseBehavior").Value; }
		}

		internal bool NewlineSeparate
		{
			// Converted rather than cast, and any exception, such as a missing property, yields
			// false.
			get
			{
				bool ret = false;
				try
				{
					ret = Convert.ToBoolean(m_helper.GetProperty("NewlineSeparate").Value);
				}
				catch (Exception)
				{}
				return ret;
			}
		}
		
		#endregion

		#region Internal Variables

		/// <summary>
		/// Length of every DT_WSTR output column created by _SetupOutputColumns.
		/// </summary>
		const int C_LEN = 250;

		const int HR_ERROR_WITH_MESSAGE = -1073548540;
		const int HR_INITIALIZE_FAILED = -1073741774;
		const int HR_INCORRECT_NUMBER_OF_INPUTS = -1071636454;
		const int HR_INCORRECT_NUMBER_OF_OUTPUTS = -1071636456;
		const int HR_ERROR_OUTPUT_INFO = -939524088;
		const int HR_CANT_INSERT_INPUT = -1071611890;
		const int HR_CANT_DELETE_INPUT = -1071611888;
		const int HR_CANT_INSERT_OUTPUT = -1071611889;
		const int HR_CANT_DELETE_OUTPUT = -1071611887;
		const int HR_CANT_INSERT_OUTPUT_COLUMN = -1071611879;
		const int HR_CANT_DELETE_OUTPUT_COLUMN = -1071611880;
		const int HR_CANT_CHANGE_DATA_TYPE = -1071611011;

		/// <summary>
		/// Holds one address. _Parse fills it, and _CheckAddressInReferenceDatabase may rewrite the
		/// same object in place and store it in the shared cache. ResultCode stays 0 unless the
		/// reference check returns 50–57.
		/// </summary>
		class AddressData
		{
			public int ResultCode = 0;

			public string Leading = string.Empty;
			public string AddressStreet = string.Empty;		// Address_Type Address_Number Predir Address_Street Suffix Postdir
			public string _AddressType = string.Empty;
			public string Number = string.Empty;
			public string Predir = string.Empty;
			public string Street = string.Empty;
			public string Suffix = string.Empty;
			public string Postdir = string.Empty;
			public string Suite = string.Empty;				// Suite_Type Suite_No
			public string City = string.Empty;
			public string State = string.Empty;
			public string _Zip = string.Empty;
			public string _Zip4 = string.Empty;
			public string _DPBC = string.Empty;
			
			/// <summary>
			/// Leading goes in front, Suite after the street, and the ZIP is appended only if
			/// present. For example, street "100 Oak Ave", suite "Ste 5", city "Anytown", state
			/// "ST", zip "75001" and zip4 "0001" give "100 Oak Ave Ste 5, Anytown ST 75001-0001".
			/// </summary>
			public string GetStandardized()
			{
				string std = AddressStreet;
				if(!string.IsNullOrEmpty(Suite))
				{
					std += " " + Suite;
				}

				if(!string.IsNullOrEmpty(Leading))
				{
					std = Leading + " " + std;
				}
				std += ", " + City + " " + State;

				string zip = this.GetZip();
				if(!string.IsNullOrEmpty(zip))
				{
					std += " " + zip;
				}

				return std;
			}
			/// <summary>
			/// Turns the one-letter type code into localized text; any code not listed returns
			/// string.Empty.
			/// </summary>
			public string GetAddressType()
			{
				switch(_AddressType)
				{
					case "S":
						return Res.Address.TypeStreet;
					case "A":
						return Res.Address.TypeSuite;
					case "P":
						return Res.Address.TypePOBOX;
					case "R" :
						return Res.Address.TypeRuralRoute;
					case "C":
						return Res.Address.TypeHighwayContract;
					case "H":
						return Res.Address.TypeHighrise;
					case "G":
						return Res.Address.TypeGeneral;
					case "M":
						return Res.Address.TypeMilitary;
					case "N":
						return Res.Address.TypeUnknown;
				}
				return string.Empty;
			}
			/// <summary>
			/// Gives "75001-0001" when _Zip4 is set, and otherwise _Zip alone.
			/// </summary>
			public string GetZip()
			{
				if(!string.IsNullOrEmpty(_Zip4))
				{
					return string.Format("{0}-{1}", _Zip, _Zip4);
				}
				return _Zip;
			}
			/// <summary>
			/// Empty unless _DPBC is set, which happens only after a successful reference check.
			/// Otherwise the parts are joined with no separator: "75001" + "0001" + "12" gives
			/// "75001000112".
			/// </summary>
			public string GetBarcode()
			{
				string bc = string.Empty;
				if(!string.IsNullOrEmpty(_DPBC))
				{
					bc = _Zip + _Zip4 + _DPBC;
				}
				return bc;
			}
		}

		internal static class Consts
		{
			public const int ColumnLen = C_LEN;

			public const string CheckReferenceDatabase = "CheckReferenceDatabase";
			public const string AddressQuality = "AddressQuality";
			public const string NoParseBehavior = "NoParseBehavior";
			public const string NewlineSeparate = "NewlineSeparate";

			public const string AddressInput = "Address Input";
			public const string ParseOutput = "Address Parse Output";
			public const string NoParseOutput = "Address No Parse Output";
			public const string ErrorOutput = "Address Error Output";

			public const string AddressInColumn = "AddressIn";
			/// <summary>
			/// Order matters: entry i is the column written through m_idxOutput[i] in ProcessInput.
			/// The last three are written only when the output holds more than 11 columns.
			/// </summary>
			public static string[] OutputColumns = new string[] { "Standardized"
				, "Address"
				, "Type"
				, "Leading"
				, "Street"
				, "Number"
				, "Suite"
				, "City"
				, "State"
				, "Zip"
				, "Barcode"
				, "Predirection"
				, "Suffix"
				, "Postdirection"
			};
			/// <summary>
			/// Compared with the parser's Address_Quality. Any value other than these two counts as
			/// good enough for both quality settings.
			/// </summary>
			public const string QualityLow = "Low";
			public const string QualityMedium = "Medium";
		}

		ComponentHelper m_helper;
		NetAddress.NetAddress m_parser;
		bool m_checkReferenceDB;
		AddressQuality m_addressQuality = AddressQuality.HighQuality;
		NoParseBehavior m_parseBehavior;
		int m_idxAddress = -1;
		/// <summary>
		/// Buffer indexes of the output columns in OutputColumns order, with up to 14 entries; set
		/// by PreExecute and cleared by PostExecute.
		/// </summary>
		int[] m_idxOutput;
		/// <summary>
		/// Shared by every instance in the process and created once in PreExecute under
		/// g_lockObject. g_lockObject also serializes each reference-database check together with
		/// its cache access.
		/// </summary>
		static CacheManager g_cacheManager = null;
		static object g_lockObject = new object();

		#endregion

		#region Constructors

		public AddressParse() : base()
		{
			m_helper = new ComponentHelper(this);
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Reports whether AddressDB initializes; any exception is treated as not installed.
		/// </summary>
		public static bool IsReferenceDatabaseInstalled()
		{
			bool ret = false;
			try
			{
				ret = AddressDB.Initialize();
			}
			catch {}
			return ret;
		}

		#endregion

		#region Overrides

		public override void Initialize()
		{
			base.Initialize();
			try
			{
				// An ApplicationException from the license check fails initialization after its
				// message is fired. Any other exception from this block is swallowed.
				m_helper.CheckLicense();

				// AddressQuality
				IDTSCustomProperty90 prop = null;
				prop = m_helper.GetProperty("AddressQuality");
				// Re-attaches the enum type converters, so persisted values are again shown and
				// edited as enum names.
				prop.TypeConverter = typeof(AddressParse.AddressQuality).AssemblyQualifiedName;
				
				prop = m_helper.GetProperty("NoParseBehavior");
				prop.TypeConverter = typeof(AddressParse.NoParseBehavior).AssemblyQualifiedName;
			}
			catch(ApplicationException ex)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(HR_ERROR_WITH_MESSAGE, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(HR_INITIALIZE_FAILED);
			}
			catch(Exception)
			{}
		}
			
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			try
			{
				// Outputs are addressed by position, in the order ProvideComponentProperties
				// created them: parse, no-parse, error.
				IDTSInput90		input	= ComponentMetaData.InputCollection[0];
				IDTSOutput90	output	= ComponentMetaData.OutputCollection[0];
				IDTSOutput90	output_np = ComponentMetaData.OutputCollection[1];
				IDTSOutput90	output_e = ComponentMetaData.OutputCollection[2];

				while(buffer.NextRow())
				{
					object oAddress = buffer[m_idxAddress];
					// A null address skips parsing and routing for that row.
					if(null != oAddress)
					{
						string address = oAddress.ToString();
						
						//parse address
						AddressData addrData = _Parse(address);

						ReferenceParseError referenceError = ReferenceParseError.NoInformation;
						string quality = m_parser.Address_Quality;
						// The reference check runs only when the parser did not already rate the
						// address Low and the check is enabled and available.
						if(quality != Consts.QualityLow && m_checkReferenceDB)
						{
							// The lock serializes AddressDB calls and cache reads and writes
							// across all instances.
							lock(g_lockObject)
							{
								// check in reference DB then
								addrData = _CheckAddressInReferenceDatabase(addrData);
							}

							// Codes 50–57 from the reference check downgrade the address to Low
							// and pick the error code for the error output. Codes 56 and 57 map to
							// NoInformation.
							if(addrData.ResultCode != 0)
							{
								quality = Consts.QualityLow;
								referenceError = _GetReferenceError(addrData.ResultCode);
							}
						}
						
						// check quality
						if(quality == Consts.QualityLow || (m_addressQuality == AddressQuality.HighQuality && quality == Consts.QualityMedium))
						{
							// address score less than needed
							if(m_parseBehavior == NoParseBehavior.DirectToNoParseOutput)
							{
								// Reached when quality is Low, or Medium while HighQuality is
								// required. With IncludeLowQuality, a Medium result skips this
								// block and goes to the parse output. Here the row goes to the
								// no-parse output with its parsed columns unwritten.
								buffer.DirectRow(output_np.ID);
								continue;
							}
							else
							{
								// With IgnoreFailure the row is skipped without values. With
								// RedirectRow it goes to the error output, blaming AddressIn.
								// FailComponent throws into the catch below. Any other
								// disposition, such as RD_NotUsed, breaks out and writes the row
								// as parsed.
								switch(output.ErrorRowDisposition)
								{
									case DTSRowDisposition.RD_IgnoreFailure:
										continue;
									case DTSRowDisposition.RD_RedirectRow:
										buffer.DirectErrorRow(output_e.ID, (int)referenceError, m_idxAddress);
										continue;
									case DTSRowDisposition.RD_FailComponent:
										throw new Exception(string.Format(Res.Address.ErrorNoParse_1P, address));
									default:
										break;
								}
							}
						}
				
						//set output parsed values
						buffer[m_idxOutput[0]] = addrData.GetStandardized();
						buffer[m_idxOutput[1]] = addrData.AddressStreet;
						buffer[m_idxOutput[2]] = addrData.GetAddressType();
						buffer[m_idxOutput[3]] = addrData.Leading;
						buffer[m_idxOutput[4]] = addrData.Street;
						buffer[m_idxOutput[5]] = addrData.Number;
						buffer[m_idxOutput[6]] = addrData.Suite;
						buffer[m_idxOutput[7]] = addrData.City;
						buffer[m_idxOutput[8]] = addrData.State;
						buffer[m_idxOutput[9]] = addrData.GetZip();
						buffer[m_idxOutput[10]] = addrData.GetBarcode();
						
						if(m_idxOutput.Length > 11)
						{
							buffer[m_idxOutput[11]] = addrData.Predir;
							buffer[m_idxOutput[12]] = addrData.Suffix;
							buffer[m_idxOutput[13]] = addrData.Postdir;
						}

						//pass row thru
						buffer.DirectRow(output.ID);
					}
				}
			} catch (Exception ex)
			{
				// Any failure, including a parser return code from _Parse, fires its message and
				// then fails the component with the same text.
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(HR_ERROR_WITH_MESSAGE, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(ex.Message, HR_ERROR_WITH_MESSAGE);
			}
		}

		public override void PreExecute()
		{
			base.PreExecute();

			// -----------------------------
			//  INITIALIZE ADDRESS PARSER
			// -----------------------------
			m_parser = new NetAddress.NetAddress();
			m_parser.Static_Key_Name	= "YOUR_NETADDRESS_KEY_NAME";
			m_parser.Static_Key			= "YOUR_NETADDRESS_KEY";
			m_parser.Address_CSZ_Combined = true;
			m_parser.Output_Case = "Mixed";
			// The reference file is NetAddress.ref in the folder read from the AddressFolder
			// registry value.
			string AddressFolder = (string)Utils.GetRegistryValue("AddressFolder");
			m_parser.Reference_File_Path = Path.Combine(AddressFolder, "NetAddress.ref");
			if(NewlineSeparate)
			{
				// Only set when NewlineSeparate is true; otherwise the parser's default
				// city/state/ZIP delimiter stays.
				m_parser.Address_CSZ_Delimiter = "\r\n";
			}
			// Init Cache
			lock(g_lockObject)
			{
				if(null == g_cacheManager)
				{
					// Created once per process and then reused by every instance.
					g_cacheManager = Utils.GetCacheManager(Res.Address.DisplayName, 10, 10000, 3000);
				}
			}

			m_addressQuality = AddressQualityP;
			m_checkReferenceDB = CheckReferenceDatabase;
			m_parseBehavior = NoParseBehaviorP;

			// Check if Reference DB Installed
			if(m_checkReferenceDB && !IsReferenceDatabaseInstalled())
			{
				// Without the reference database, this run continues with the check switched off.
				// A general error is fired, followed by a specific one when _GetErrorText knows
				// the AddressDB error code.
				m_checkReferenceDB = false;
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(HR_ERROR_WITH_MESSAGE, out cancel, new object[] { Res.Address.ErrorReferenceDB });
				string err = _GetErrorText(AddressDB.Error());
				if(!string.IsNullOrEmpty(err))
				{
					ErrorSupport.FireErrorWithArgs(HR_ERROR_WITH_MESSAGE, out cancel, new object[] { err });
				}
			}

			// Find Address column index by lineage
			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			IDTSInputColumn90 column = input.InputColumnCollection["AddressIn"];
			// The outputs are synchronous with the input, so their columns live in the input
			// buffer. That is why both lookups use input.Buffer.
			m_idxAddress = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);

			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			// Limited to the columns actually present, so an output holding fewer than 14 columns
			// still maps its first ones.
			int numColumns = Consts.OutputColumns.Length;
			if(output.OutputColumnCollection.Count < numColumns)
			{
				numColumns = output.OutputColumnCollection.Count;
			}
			m_idxOutput = new int[numColumns];
			for(int i=0; i<numColumns; i++)
			{
				IDTSOutputColumn90 o = output.OutputColumnCollection[Consts.OutputColumns[i]];
				m_idxOutput[i] = BufferManager.FindColumnByLineageID(input.Buffer, o.LineageID);
			}
		}

		public override void PostExecute()
		{
			base.PostExecute();

			// Drops the parser and indexes so a later PreExecute rebuilds them.
			m_parser = null;
			m_idxAddress = -1;
			m_idxOutput = null;
		}

		public override DTSValidationStatus Validate()
		{
			try
			{
				// Check for base state.
				DTSValidationStatus baseStatus = base.Validate();
				if(baseStatus == DTSValidationStatus.VS_ISCORRUPT)
				{
					return baseStatus;
				}

				bool fireAgain;

				// Check for exactly one input.
				if(ComponentMetaData.InputCollection.Count != 1)
				{
					ErrorSupport.FireErrorWithArgs(HR_INCORRECT_NUMBER_OF_INPUTS, out fireAgain, new object[] { 1 });
					return DTSValidationStatus.VS_ISCORRUPT;
				}

				// Check for exactly three outputs.
				if(ComponentMetaData.OutputCollection.Count != 3)
				{
					ErrorSupport.FireErrorWithArgs(HR_INCORRECT_NUMBER_OF_OUTPUTS, out fireAgain, new object[] { 3 });
					return DTSValidationStatus.VS_ISCORRUPT;
				}

				// Get the components error output information (if any)
				int errOutputID = -1;
				int errOutputIndex = -1;
				if(!GetErrorOutputInfo(ref errOutputID, ref errOutputIndex))
				{
					ErrorSupport.FireErrorWithArgs(HR_ERROR_OUTPUT_INFO, out fireAgain, new object[] { ComponentMetaData.InputCollection[0].ID });
					return DTSValidationStatus.VS_ISCORRUPT;
				}

				// Check if output contains attached columns
				IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
				int numColumns = Consts.OutputColumns.Length;
				if(output.OutputColumnCollection.Count < numColumns)
				{
					numColumns = output.OutputColumnCollection.Count;
				}
				int i;
				string colName;
				// A missing named column among the first min(14, count) positions asks the
				// designer to call ReinitializeMetaData.
				for(i=0; i<numColumns; i++)
				{
					try
					{
						colName = Consts.OutputColumns[i];
						IDTSOutputColumn90 outputColumn = output.OutputColumnCollection[colName];
					}
					catch (Exception)
					{
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
				}

				return baseStatus;
			}
			catch (Exception)
			{
				// Any exception during validation reports the component as broken instead of
				// throwing.
				return DTSValidationStatus.VS_ISBROKEN;
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			ComponentMetaData.ValidateExternalMetadata = false;
			ComponentMetaData.UsesDispositions = true;

			// Starts from an empty layout so repeated calls do not duplicate inputs, outputs or
			// properties.
			RemoveAllInputsOutputsAndCustomProperties();

			//component properties
			ComponentMetaData.Description = Res.Address.Description;
			ComponentMetaData.ContactInfo = ComponentMetaData.Description
				+ "; Example Vendor LLC; SSIS+; © 2006-2018 Example Vendor LLC; All Rights Reserved; http://www.vendor.example/;"
				+ 0.ToString();

			//custom properties
			IDTSCustomProperty90 prop = null;
			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = "AddressQuality";
			prop.Value = AddressQuality.HighQuality;
			prop.TypeConverter = typeof(AddressParse.AddressQuality).AssemblyQualifiedName;
			prop.Description = Res.Address.AddressQualityDesc;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = "CheckReferenceDatabase";
			prop.Value = false;
			prop.Description = Res.Address.CheckReferenceDatabaseDesc;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = "NoParseBehavior";
			prop.Value = NoParseBehavior.DirectToErrorOutput;
			prop.TypeConverter = typeof(AddressParse.NoParseBehavior).AssemblyQualifiedName;
			prop.Description = Res.Address.NoParseBehaviorDesc;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = "NewlineSeparate";
			prop.Value = false;
			prop.Description = Res.Address.NewlineSeparateDesc;

			// inputs/outputs
			IDTSInput90 input = ComponentMetaData.InputCollection.New();
			input.Name = "Address Input";

			// parse Address
			IDTSOutput90 output = ComponentMetaData.OutputCollection.New();
			output.Name = "Address Parse Output";
			// Both outputs share the input's buffer and exclusion group 1, as does the error
			// output added below, so DirectRow sends each row to exactly one of them.
			output.SynchronousInputID = input.ID;
			output.ExclusionGroup = 1;
			// Rows of insufficient quality fail the component until the user picks another
			// disposition or the no-parse behavior.
			output.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			output.ErrorOrTruncationOperation = "AddressIn";

			// unparsed Address
			IDTSOutput90 newOutput = ComponentMetaData.OutputCollection.New();
			newOutput.Name = "Address No Parse Output";
			newOutput.SynchronousInputID = input.ID;
			newOutput.ExclusionGroup = 1;
			newOutput.Description = Res.Address.NoParseOutputDesc;

			AddErrorOutput("Address Error Output", input.ID, 1);
			_SetupOutputColumns();
		}

		public override void ReinitializeMetaData()
		{
			// Rebuilds all 14 output columns from scratch, which clears the VS_NEEDSNEWMETADATA
			// state reported by Validate.
			base.ReinitializeMetaData();
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			output.OutputColumnCollection.RemoveAll();
			_SetupOutputColumns();
		}

		public override IDTSCustomProperty90 SetComponentProperty(string propertyName, object propertyValue)
		{
			IDTSCustomProperty90 ret = base.SetComponentProperty(propertyName, propertyValue);
			if(propertyName == "NoParseBehavior")
			{
				// The value is cast directly, so it must be a NoParseBehavior value. Choosing
				// DirectToNoParseOutput marks the parse output's disposition as not used; choosing
				// the other value leaves the disposition as it is.
				NoParseBehavior parseBehavior = (NoParseBehavior)propertyValue;
				if(parseBehavior == NoParseBehavior.DirectToNoParseOutput)
				{
					// Address Parse Output - shouldn't be redirected since unparsed rows go to the no parse output
					IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
					output.ErrorRowDisposition = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_NotUsed;
				}
			}
			return ret;
		}


		/// <summary>
		/// This and the following overrides fire an error and throw, which keeps the input, outputs
		/// and columns exactly as ProvideComponentProperties created them.
		/// </summary>
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(HR_CANT_INSERT_INPUT, out cancel);
			throw new PipelineComponentHResultException(HR_CANT_INSERT_INPUT);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(HR_CANT_DELETE_INPUT, out cancel);
			throw new PipelineComponentHResultException(HR_CANT_DELETE_INPUT);
		}

		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(HR_CANT_INSERT_OUTPUT, out cancel);
			throw new PipelineComponentHResultException(HR_CANT_INSERT_OUTPUT);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(HR_CANT_DELETE_OUTPUT, out cancel);
			throw new PipelineComponentHResultException(HR_CANT_DELETE_OUTPUT);
		}

		public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(HR_CANT_INSERT_OUTPUT_COLUMN, out cancel);
			throw new PipelineComponentHResultException(HR_CANT_INSERT_OUTPUT_COLUMN);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(HR_CANT_DELETE_OUTPUT_COLUMN, out cancel);
			throw new PipelineComponentHResultException(HR_CANT_DELETE_OUTPUT_COLUMN);
		}

		public override void SetOutputColumnDataTypeProperties(int iOutputID
			, int iOutputColumnID
			, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType
			, int iLength
			, int iPrecision
			, int iScale
			, int iCodePage)
		{
			bool cancel;
			ErrorSupport.FireErrorWithArgs(HR_CANT_CHANGE_DATA_TYPE
				, out cancel
				, new object[] { ComponentMetaData.IdentificationString });
			// Data types are fixed at DT_WSTR of length C_LEN, so every change request is
			// rejected.
			throw new COMException(string.Empty, HR_CANT_CHANGE_DATA_TYPE);
		}

		#endregion

		#region Utils

		void _SetupOutputColumns()
		{
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			int numColumns = Consts.OutputColumns.Length;
			int i;
			for(i = 0; i < numColumns; i++)
			{
				IDTSOutputColumn90 newColumn = output.OutputColumnCollection.New();
				newColumn.Name = Consts.OutputColumns[i];
				// Every column is a Unicode string of C_LEN characters with no code page.
				newColumn.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, Consts.ColumnLen, 0, 0, 0);
			}
		}

		/// <summary>
		/// Runs the parser on one address and copies its fields. Uses the shared m_parser, so
		/// PreExecute must have run.
		/// </summary>
		AddressData _Parse(string address)
		{
			AddressData addrData = new AddressData();
				
			// set input address
			m_parser.Address_In = address;

			// do the parsing
			m_parser.Parse();

			// Any non-empty return code throws with a localized message. ProcessInput's catch
			// turns this into a component failure.
			if(!string.IsNullOrEmpty(m_parser.Return_Code))
			{
				string errMsg = string.Empty;
				switch(m_parser.Return_Code)
				{
					case "R35":
						errMsg = Res.Address.ErrorReferenceFileNotFound;
						break;
					case "T00":
						errMsg = Res.Address.ErrorSuffixLimit;
						break;
					case "T01":
						errMsg = Res.Address.ErrorSuiteTypeLimit;
						break;
					case "T02":
						errMsg = Res.Address.ErrorFilterLimit;
						break;
					default:
						errMsg = string.Format(Res.Address.ErrorFailure_1P, m_parser.Return_Code);
						break;
				}
				throw new Exception(errMsg);
			}
			
			// For type "R", a leading value of "RURAL" in any case is dropped; other leading text
			// is kept.
			addrData.Leading = (m_parser.Address_Type == "R"
				&& m_parser.Address_Leading_Data.Equals("RURAL", StringComparison.OrdinalIgnoreCase)
				? string.Empty : m_parser.Address_Leading_Data);
			addrData.AddressStreet = m_parser.Address_Out_Street;
			addrData._AddressType = m_parser.Address_Type;
			// For type "P", the number is the box number; otherwise it is the street number.
			addrData.Number = (m_parser.Address_Type == "P" ? m_parser.Box_Type_Number : m_parser.Street_Number);
			addrData.Predir = m_parser.Street_Pre_Dir;
			addrData.Street = m_parser.Street_Name;
			addrData.Suffix = m_parser.Street_Suffix;
			addrData.Postdir = m_parser.Street_Post_Dir;
			addrData.Suite = m_parser.Address_Out_Suite;
			addrData.City = m_parser.City;
			addrData.State = m_parser.State;
			addrData._Zip = m_parser.Zip;
			addrData._Zip4 = m_parser.Zip4;

			return addrData;
		}
			
		AddressData _CheckAddressInReferenceDatabase(AddressData addrData)
		{
			// The cache key is the standardized text of the parsed address, so parses with
			// identical text share one reference result.
			string key = addrData.GetStandardized();
			AddressData addrDataZD = (AddressData)g_cacheManager.GetData(key);
			if(null == addrDataZD)
			{
				// The same object is updated in place and cached, so later cache hits also get its
				// ResultCode and reference fields.
				addrDataZD = addrData;

				// Do actual check with Reference DB
				addrDataZD.ResultCode = AddressDB.CheckAddress(string.Empty	// Attn
					, string.Empty	// Company
					, addrData.AddressStreet + " " + addrData.Suite
					, addrData.City + " " + addrData.State + " " + addrData.GetZip());
				if(addrDataZD.ResultCode != 0)
				{
					// Only 50–57 are kept as reference errors; any other non-zero code is treated
					// below like a success.
					if(addrDataZD.ResultCode >= 50 && addrDataZD.ResultCode <= 57)
					{
						// ok, proceed
					}
					else
					{
						addrDataZD.ResultCode = 0;	// fail - do nothing
					}
				}
				// On success the address takes the reference database's barcode part, type and
				// components. Leading and, unless a secondary unit comes back, Suite keep their
				// parsed values.
				if(addrDataZD.ResultCode == 0)
				{
					// if reference DB check is succeeded - full address parsing is returned
					addrDataZD._DPBC = AddressDB.GetDPBC();
					addrDataZD._AddressType = AddressDB.GetAddressType();
					// Out
					string vsupp = string.Empty;
					string _vsuppNo = string.Empty;
					string _number = string.Empty;
					string _boxNumber = string.Empty;
					string _contractNumber = string.Empty;
					AddressDB.GetAddrComp(ref addrDataZD.Number, ref addrDataZD.Predir
						, ref addrDataZD.Street, ref addrDataZD.Suffix, ref addrDataZD.Postdir
						, ref vsupp, ref _vsuppNo
						, ref _number, ref _boxNumber, ref _contractNumber
						, ref addrDataZD.City, ref addrDataZD.State, ref addrDataZD._Zip, ref addrDataZD._Zip4);
					// The first non-empty of the plain, box or contract number becomes Number, and
					// AddressStreet starts with the type text. A contract number forces type "C"
					// first. With none, AddressStreet starts empty and uses the Number filled
					// above.
					if(!string.IsNullOrEmpty(_number))
					{
						addrDataZD.Number = _number;
						addrDataZD.AddressStreet = addrDataZD.GetAddressType() + " ";
					}
					else if(!string.IsNullOrEmpty(_boxNumber))
					{
						addrDataZD.Number = _boxNumber;
						addrDataZD.AddressStreet = addrDataZD.GetAddressType() + " ";
					}
					else if(!string.IsNullOrEmpty(_contractNumber))
					{
						addrDataZD._AddressType = "C";
						addrDataZD.Number = _contractNumber;
						addrDataZD.AddressStreet = addrDataZD.GetAddressType() + " ";
					}
					else
					{
						addrDataZD.AddressStreet = string.Empty;
					}

					// Non-empty parts are appended with single spaces. For example, number "12",
					// predir "N", street "Oak" and suffix "Ave" give "<type text> 12 N Oak Ave".
					addrDataZD.AddressStreet += addrDataZD.Number;
					if(!string.IsNullOrEmpty(addrDataZD.Predir))
					{
						addrDataZD.AddressStreet += " " + addrDataZD.Predir;
					}
					if(!string.IsNullOrEmpty(addrDataZD.Street))
					{
						addrDataZD.AddressStreet += " " + addrDataZD.Street;
					}
					if(!string.IsNullOrEmpty(addrDataZD.Suffix))
					{
						addrDataZD.AddressStreet += " " +addrDataZD.Suffix;
					}
					if(!string.IsNullOrEmpty(addrDataZD.Postdir))
					{
						addrDataZD.AddressStreet += " " +addrDataZD.Postdir;
					}

					if(!string.IsNullOrEmpty(vsupp))
					{
						// Suite becomes the secondary unit type and number only when the reference
						// database returned a type.
						addrDataZD.Suite = vsupp + " " + _vsuppNo;
					}
				}

				// Failures (50–57) are cached too, so the same address is not checked again while
				// the entry remains.
				g_cacheManager.Add(key, addrDataZD);
			}
			return addrDataZD;
		}

		/// <summary>
		/// Codes 102–116 alternate between open and read messages for data files 1–8; for example,
		/// 106 gives "open file 3" and 107 gives "read file 3". Codes 101 and 119 report memory
		/// allocation with the code itself. Unlisted codes return string.Empty, and PreExecute then
		/// fires nothing extra.
		/// </summary>
		static string _GetErrorText(int errorCode)
		{
			string ret = string.Empty;
			switch(errorCode)
			{
				case 101:
					ret = string.Format(Res.Address.ErrorMemoryAllocation_1P, errorCode);
					break;
				case 102:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 1);
					break;
				case 103:
					ret = string.Format(Res.Address.ErrorReadDataFile_1P, 1);
					break;
				case 104:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 2);
					break;
				case 105:
					ret = string.Format(Res.Address.ErrorReadDataFile_1P, 2);
					break;
				case 106:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 3);
					break;
				case 107:
					ret = string.Format(Res.Address.ErrorReadDataFile_1P, 3);
					break;
				case 108:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 4);
					break;
				case 109:
					ret = string.Format(Res.Address.ErrorReadDataFile_1P, 4);
					break;
				case 110:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 5);
					break;
				case 111:
					ret = string.Format(Res.Address.ErrorReadDataFile_1P, 5);
					break;
				case 112:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 6);
					break;
				case 113:
					ret = string.Format(Res.Address.ErrorReadDataFile_1P, 6);
					break;
				case 114:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 7);
					break;
				case 115:
					ret = string.Format(Res.Address.ErrorReadDataFile_1P, 7);
					break;
				case 116:
					ret = string.Format(Res.Address.ErrorOpenDataFile_1P, 8);
					break;
				case 117:
					ret = Res.Address.ErrorVersionMismatchZ8;
					break;
				case 118:
					ret = Res.Address.ErrorInitReferenceDB;
					break;
				case 119:
					ret = string.Format(Res.Address.ErrorMemoryAllocation_1P, errorCode);
					break;
			}
			return ret;
		}

		ReferenceParseError _GetReferenceError(int resCode)
		{
			ReferenceParseError refErr = ReferenceParseError.NoInformation;
			switch(resCode)
			{
				case 50:
					refErr = ReferenceParseError.InvalidAddress;
					break;
				case 51:
					refErr = ReferenceParseError.InsufficientAddress;
					break;
				case 52:
					refErr = ReferenceParseError.StreetNotFound;
					break;
				case 53:
					refErr = ReferenceParseError.InvalidNumber;
					break;
				case 54:
					refErr = ReferenceParseError.NoStreets;
					break;
				case 55:
					refErr = ReferenceParseError.MultipleMatch;
					break;
			}
			return refErr;
		}

		#endregion

	}
}
