namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Values shared by the tasks, components and connection managers.
	/// </summary>
	internal static partial class Constants
	{
		public const int ZERO = 0;
		public const int ONE = 1;
		public const string SPACES_3 = "   ";
		public const string SEMICOLON = ";";

		/// <summary>The task editors' parameter names (the Excel task's editor names them in its argument checks).</summary>
		public const string vTaskHost = "taskHost";
		public const string vServiceProvider = "serviceProvider";
		/// <summary>The names under which the Excel task's editor finds its frame's tree of views.</summary>
		public const string vGeneral = "general";
		public const string vTreeView = "treeView";

		/// <summary>Separates the file specifications of one source, as in "C:\in\*.txt;C:\more\*.csv".</summary>
		public static readonly string[] FILES_SEPARATOR = { ";" };

		/// <summary>Characters that end the folder part of a file specification.</summary>
		public const string DIRECTORY_SEPARATOR = @":/\";

		/// <summary>Name of the runtime connection of a data-file source that reads one file.</summary>
		public const string FileConnection = "FileConnection";

		/// <summary>Creation names of the connection managers the parallel loop clones specially.</summary>
		public const string ConnMgr_EmbeddedPackage = "PACKAGE";
		public const string ConnMgr_Flat = "FLATFILE";
		public const string ConnMgr_Flat_RowDelimiter = "RowDelimiter";

		/// <summary>Boolean connection manager property: the manager is cloned for each parallel iteration.</summary>
		public const string ParallelExecutionProperty = "ParallelExecution";

		/// <summary>Persisted node and attribute names of the Dynamics GP connection manager.</summary>
		public const string GpConnectionManager = "GpConnectionManager";
		public const string CONNECTION_STRING_ATTRIBUTE = "ConnectionString";
		public const string ServerPassword = "ServerPassword";
		public const string ProxyPassword = "ProxyPassword";

		/// <summary>Persisted node and attribute names of the FTPS connection manager (with the two passwords above).</summary>
		public const string FtpsConnectionManager = "FtpsConnectionManager";
		public const string FtpsConnectionManagerId = "BE84CEC7-D9AA-49F3-829E-AEA950D47246";
		public const string DTSID = "DTSID";
		public const string CertificatePassword = "CertificatePassword";

		/// <summary>Separator of the parts of a remote (FTP/SFTP) path.</summary>
		public const string PathSeparator = "/";
	}
}
