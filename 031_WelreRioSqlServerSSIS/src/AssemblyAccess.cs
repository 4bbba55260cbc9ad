// The Visual Studio add-in (019) and the package's adapter assembly (032) reach the editors' internal helpers.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("WelreRio.SSISPlus.VS.AddIn")]
[assembly: InternalsVisibleTo("Microsoft.DataTransformationServices.Design.Adapters")]
