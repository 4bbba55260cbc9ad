using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Resources;
using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle (
	Res.TaskUIName + " for SQL Server 2012" )]
[assembly: AssemblyDescription (
	Res.TaskUIName +
	" UI Configuration for SQL Server Integration Services." + "\n" +
	Res.LicenseKind )]
[assembly: AssemblyCompany ( Res.Company )]
[assembly: AssemblyProduct (
	Res.TaskUIName + " for SQL Server Integration Services." )]
[assembly: AssemblyCopyright ( Res.CopyrightNoticeShortest )]
[assembly: AssemblyTrademark ( "" )]
[assembly: AssemblyCulture ( "" )]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible ( false )]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid ( "BAC71014-C068-4CE9-B5F8-4E9B00BC8818" )]

[assembly: AssemblyVersion ( Res.VersionWith4Components )]
[assembly: AssemblyFileVersion ( Res.VersionWith4Components )]
[assembly: AssemblyInformationalVersion ( Res.Version )]

[assembly: NeutralResourcesLanguageAttribute ( "en" )]
