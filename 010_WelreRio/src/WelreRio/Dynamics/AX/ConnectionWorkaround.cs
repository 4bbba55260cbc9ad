/*
 * ConnectionLegacy and TableFieldLegacy add the IAxConnection and IAxTableField interfaces to the
 * connection and field classes. The explicit GetTableFields converts the field array element by
 * element. This succeeds because _GetTableFields creates every field as a TableFieldLegacy.
 */
using System.Collections;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.AX
{
    internal class ConnectionLegacy : Connection, IConnection, WelreRio.SqlServer.SSIS.IAxConnection
    {
        public ConnectionLegacy()
        {
        }

        IAxTableField[] IAxConnection.GetTableFields(string table)
        {
            ITableField[] fields = GetTableFields(table);
            return (IAxTableField[])(new ArrayList(fields).ToArray(typeof(IAxTableField)));
        }
    }

    internal class TableFieldLegacy : TableField, ITableField, WelreRio.SqlServer.SSIS.IAxTableField
    {
        public TableFieldLegacy(AxaptaObject axField)
            : base(axField)
        {
        }
    }
}
