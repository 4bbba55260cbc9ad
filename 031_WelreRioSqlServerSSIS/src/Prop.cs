namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Custom property names of the XML source as its ProvideComponentProperties creates them (the runtime names
	/// them through hidden strings; each name here is the same hidden-string call with the same key).
	/// </summary>
	internal static class Prop
	{
		public static readonly string DataSourceType = i.S.A.ha(-516203302);
		public static readonly string DataVariable = i.S.A.ha(-516221573);
		public static readonly string DataModel = i.S.A.ha(-516229297);
	}
}
