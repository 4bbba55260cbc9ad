/*
 * Declares a COM-visible connection contract: open, close and status calls, table and field
 * lookups, and read-write connection settings.
 */
namespace WelreRio.Dynamics.AX
{
    /// <summary>
    /// The fixed GUID and the member order form the COM contract, so changing either breaks already
    /// compiled COM clients.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B05C21F3-3680-4189-A86A-3AC76E36E2EE")]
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
