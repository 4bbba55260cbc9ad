namespace WelreRio.SqlServer.SSIS
{
	/// <summary>The Kafka log's scope values shared by the connection editor.</summary>
	internal static class CSVLogViewer
	{
		/// <summary>The client's debug scope that turns on every log category.</summary>
		internal const string sAllChecksFlag = "all";
	}
}
