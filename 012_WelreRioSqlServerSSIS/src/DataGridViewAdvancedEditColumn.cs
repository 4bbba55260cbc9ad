/*
 * Provides a grid column built on the button-bearing edit cell; Buttons reads and writes the
 * template cell's array, so cells cloned from the template get the same captions.
 */
using System.Windows.Forms;
using System.ComponentModel;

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
