/*
 * Declares the COM-visible contract for a connection, with settable server, proxy and behaviour
 * options and calls to connect, close, check state and read a session identifier.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;

	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("00B09DF1-4EB8-4FA4-A8A9-A6591FFA6D36")]
	public interface ISugarCrmConnection
	{
		/// <summary>
		/// Returns Object, so the caller must cast whatever the implementation supplies.
		/// </summary>
		Object Connect();
		void Close();
		Boolean IsConnected();
		String GetSessionId();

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
			get;
			set;
		}

		Boolean Compression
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
}
