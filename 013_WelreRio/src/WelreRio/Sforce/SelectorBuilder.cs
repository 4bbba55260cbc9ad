namespace WelreRio.Sforce
{
	/// <summary>
	/// The builder of Salesforce source statements (SOQL selects): its name is the format that the
	/// statement's text dialog edits them in.
	/// </summary>
	public static class SelectorBuilder
	{
		public const string BuilderName = "SQL";
	}
}
