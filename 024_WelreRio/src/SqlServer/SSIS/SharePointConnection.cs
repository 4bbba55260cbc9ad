/*
 * Declares a COM-visible connection contract, with settable server and proxy options and calls to
 * connect, close, check state and look up services, plus an enum hidden from editor listings.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;

	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("1A438AD8-8025-4D63-83E9-C3AF0879DC3E")]
	public interface ISharePointConnection
	{
		void Connect();

		void Close();
		Boolean IsConnected();
		/// <summary>
		/// The service is chosen by an integer code and returned as Object, which the caller must
		/// cast.
		/// </summary>
		Object GetService(Int32 service);

		Int32 DeploymentType
		{
			set;
			get;
		}

		String ServerHost
		{
			set;
			get;
		}

		String ServerUser
		{
			set;
			get;
		}

		String ServerPassword
		{
			set;
			get;
		}

		Int32 ServerTimeout
		{
			set;
			get;
		}

		Boolean RetainSameConnection
		{
			set;
			get;
		}

		Boolean Compression
		{
			set;
			get;
		}

		Boolean ConnectionSharing
		{
			set;
			get;
		}

		String ProxyHost
		{
			set;
			get;
		}

		Int32 ProxyPort
		{
			set;
			get;
		}

		String ProxyUser
		{
			set;
			get;
		}

		String ProxyPassword
		{
			set;
			get;
		}
	}

	/// <summary>
	/// Members take implicit values from Online 0 to AU 4, so reordering them changes their
	/// numbers.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public enum QbApplicationTypes
	{
		Online,
		US,
		CA,
		UK,
		AU
	}
}
