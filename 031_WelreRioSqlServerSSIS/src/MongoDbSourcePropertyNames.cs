namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Custom property names of the MongoDB source as its ProvideComponentProperties creates them (the runtime names
	/// them through hidden strings; each name here is the same hidden-string call with the same key).
	/// </summary>
	internal static class MongoDbSourcePropertyNames
	{
		public static readonly string TableName = i.S.A.ha(-516271879);
		public static readonly string Filter = i.S.A.ha(-516202157);
		public static readonly string PipelineTemplatePath = i.S.A.ha(-516271665);
		public static readonly string CursorBatchSize = i.S.A.ha(-516183706);
		public static readonly string TimezoneProcessingMode = i.S.A.ha(-516271896);
	}
}
