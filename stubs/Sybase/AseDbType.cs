// Stand-in for the SAP ASE client's AseDbType (Sybase.Data.AseClient, not served), which AseBulkCopy casts the client's
// type lookup to; no member is named by the code, so none is written.
namespace WelreRio.SqlServer.SSIS
{
    public enum AseDbType
    {
    }
}
