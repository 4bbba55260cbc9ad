namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Chooses which values an expression (Flee) dialog offers.
	/// </summary>
	public enum FleeFilterContext
	{
		Filter,
		Raw,
		Boolean,
		Numeric,
		Local,
		Remote,
		FileSystem,
		FileManager,
		MailStore,
	}
}
