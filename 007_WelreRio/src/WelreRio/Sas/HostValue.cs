namespace WelreRio.Sas
{
	/// <summary>
	/// Defines host related data. This is useful when performing export and you want
	/// to specify some rare host data.
	/// </summary>
	public enum HostValue
	{
		/// <summary>
		/// W64_PRO
		/// </summary>
		W64_PRO,
		/// <summary>
		/// W64_ASRV
		/// </summary>
		W64_ASRV,
		/// <summary>
		/// W64_DSRV
		/// </summary>
		W64_DSRV,
		/// <summary>
		/// W32_VSPR
		/// </summary>
		W32_VSPR,
		/// <summary>
		/// WIN_NT
		/// </summary>
		WIN_NT,
		/// <summary>
		/// WIN_NTSV
		/// </summary>
		WIN_NTSV,
		/// <summary>
		/// WIN_PRO
		/// </summary>
		WIN_PRO,
		/// <summary>
		/// WIN_SRV
		/// </summary>
		WIN_SRV,
		/// <summary>
		/// WIN_ASRV
		/// </summary>
		WIN_ASRV,
		/// <summary>
		/// WIN_DSRV
		/// </summary>
		WIN_DSRV,
		/// <summary>
		/// XP_HOME
		/// </summary>
		XP_HOME,
		/// <summary>
		/// XP_PRO
		/// </summary>
		XP_PRO,
		/// <summary>
		/// Linux
		/// </summary>
		Linux,
	}
}
