/*
 * COM-visible connection contract: open, close and check the connection, list tables, read a
 * table's fields or id, and set the server, proxy, company, language and configuration values used
 * to connect.
 */
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.AX
{
	/// <summary>
	/// The fixed Guid becomes the COM interface id, so changing it breaks existing COM clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("35F7EBB9-79EC-4FC8-BC9B-FA47105E07B3")]
	public interface IConnection
	{
		object Connect();

		void Close();

		bool IsConnected();

		string[] GetTables(int accessType);

		ITableField[] GetTableFields(string name);

		int GetTableId(string name);

		string ServerUser { get; set; }

		string ServerDomain { get; set; }

		bool RetainSameConnection { get; set; }

		string ConnectorAssembly { get; set; }

		string ProxyUser { get; set; }

		string ProxyPassword { get; set; }

		string ProxyDomain { get; set; }

		string Company { get; set; }

		string Language { get; set; }

		string ObjectServer { get; set; }

		string Configuration { get; set; }
	}
}
