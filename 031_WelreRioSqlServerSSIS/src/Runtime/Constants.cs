// The editors' names for the runtime's values (in no part), written from their callers: the flat file destination's
// General page compares its connections as this text to know when to set its metadata up again.
namespace WelreRio.SqlServer.SSIS.Runtime
{
	internal static class Constants
	{
		/// <summary>The page's connections as one text: the destination's one connection name.</summary>
		public const string Format_Connections = "{0}";
	}
}
