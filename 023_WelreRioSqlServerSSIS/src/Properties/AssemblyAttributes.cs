using System.Reflection;
using System.Runtime.CompilerServices;

// Read by AssemblyInfo (product name and file version shown in the dialog).
[assembly: AssemblyTitle("WelreRio SSIS+ License Manager")]
[assembly: AssemblyDescription("Requests, deploys and removes WelreRio licenses")]
[assembly: AssemblyCompany("WelreRio")]
[assembly: AssemblyProduct("WelreRio SSIS+")]
[assembly: AssemblyCopyright("Copyright © WelreRio")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("WelreRio.SSISPlus.LicenseManager.Tests")]
