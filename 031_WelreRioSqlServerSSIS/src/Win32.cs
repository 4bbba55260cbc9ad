namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Window messages the editors' key handling tests for.
	/// </summary>
	internal static class Win32
	{
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_SYSKEYDOWN = 0x0104;
	}
}
