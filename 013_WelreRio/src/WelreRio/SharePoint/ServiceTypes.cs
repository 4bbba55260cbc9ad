namespace WelreRio.SharePoint
{
	/// <summary>The service codes Connection.GetService takes: 0 the Lists service, 1 the Views service.</summary>
	public static class ServiceTypes
	{
		public const int List = 0;
		public const int View = 1;
	}
}
