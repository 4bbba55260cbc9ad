using System.Runtime.CompilerServices;

// The designer editors (WelreRio.SSISPlus.UI.2014) use internal runtime types.
[assembly: InternalsVisibleTo("WelreRio.SSISPlus.UI.2014")]
