// The editors' documentation page names (in no part), written from their callers: the Avro destination's help button.
namespace WelreRio.SqlServer.SSIS.Properties
{
	internal static class Constants
	{
		/// <summary>The Avro destination's documentation page.</summary>
		public const string DOCS_AvroDestination = "Avro-Destination";
	}
}
