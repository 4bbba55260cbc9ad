using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// ICacheConnection interface: the cache connection the CACHE+ connection manager hands out (its COM contract, as
	/// 011's Definitions.cs names it beside interfaces this part holds in files of their own).
	/// </summary>
	[ComVisible(true), Guid("5BFD4F02-1CD0-4193-9F29-24A222C2914A")]
	public interface ICacheConnection
	{
		object Connect();

		void Close();

		bool IsConnected();

		string Configuration { get; set; }

		string Cache { get; set; }

		string Region { get; set; }

		bool RetainSameConnection { get; set; }
	}
}
