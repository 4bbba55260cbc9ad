using System.Runtime.CompilerServices;

// The runtime's tests call its internal classes.
[assembly: InternalsVisibleTo("WelreRio.SSISPlus.2014.Tests")]
