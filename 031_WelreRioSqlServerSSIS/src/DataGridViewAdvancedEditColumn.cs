/*
 * Grid column built on DataGridViewAdvancedEditCell; Buttons reads and writes the template's
 * captions, so cells cloned afterwards carry them.
 */
#region USING DIRECTIVES
using System.ComponentModel;
using System.Windows.Forms;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataGridViewAdvancedEditColumn : DataGridViewColumn
    {
        public DataGridViewAdvancedEditColumn()
            : base(new DataGridViewAdvancedEditCell())
        { }
        public string[] Buttons
        {
            get { return ((DataGridViewAdvancedEditCell)CellTemplate).Buttons; }
            set { ((DataGridViewAdvancedEditCell)CellTemplate).Buttons = value; }
        }
    }
}
