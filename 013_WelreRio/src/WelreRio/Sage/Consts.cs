namespace WelreRio.Sage
{
	/// <summary>
	/// The SData connection's connection-string parameter names (its property names) and the parts of the service URL:
	/// http://host/{virtual directory}/{application}[/{contract}[/{dataset}]].
	/// </summary>
	public static class Consts
	{
		public const string ParamNameServerHost = "ServerHost";
		public const string ParamNameAppName = "ApplicationName";
		public const string ParamNameContractName = "ContractName";
		public const string ParamNameDataset = "DataSet";
		public const string ParamNameServerUser = "ServerUser";
		public const string ParamNameServerPassword = "ServerPassword";
		public const string ParamNameServerTimeout = "ServerTimeout";
		public const string ParamNameRetainCaching = "RetainSameConnection";
		public const string ParamNameVirtDirectory = "VirtualDirectory";
		public const string ParamNameProxyHost = "ProxyHost";
		public const string ParamNameProxyPort = "ProxyPort";
		public const string ParamNameProxyUser = "ProxyUser";
		public const string ParamNameProxyPassword = "ProxyPassword";

		public const string ApiUrlTmpl = "/{0}/{1}";
		public const string ApiSubUrlTmpl = "/{0}";

		public const string UserAgent = "Microsoft SQL Server Integration Services";
	}
}
