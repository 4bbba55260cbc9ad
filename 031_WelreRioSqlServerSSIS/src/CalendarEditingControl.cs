/*
 * A DateTimePicker that serves as a DataGridView cell editor. The grid supplies the owner, row
 * index and cell style through IDataGridViewEditingControl, and cell text moves in and out through
 * EditingControlFormattedValue using an optional format string and culture. Any value change sets
 * the dirty flag and tells the owning grid that the current cell is dirty.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Date picker used to edit date cells in a DataGridView.
    /// </summary>
    internal sealed class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
    {
        #region Fields

        private DataGridView owner;
        private bool valueChanged = false;
        private int editingControlRowIndex;
        /// <summary>
        /// When null, output uses the short date string and input is parsed free-form; otherwise
        /// this exact format is used both ways.
        /// </summary>
        private string format;
        /// <summary>
        /// Passed as the format provider; if null, DateTime parsing and formatting fall back to the
        /// current culture.
        /// </summary>
        private CultureInfo cultureInfo;

        #endregion

        #region Constructors

        public CalendarEditingControl()
        {
            Format = DateTimePickerFormat.Short;
        }

        #endregion

        #region Properties

        public string StringFormat
        {
            get { return format; }
            set { format = value; }
        }


        public CultureInfo CultureInfo
        {
            get { return cultureInfo; }
            set { cultureInfo = value; }
        }
        #endregion

        #region IDataGridViewEditingControl Members

        public object EditingControlFormattedValue
        {
            get
            {
                // With no format the text is Value.ToShortDateString, which uses the current
                // culture rather than cultureInfo.
                if (format == null)
                    return Value.ToShortDateString();
                else
                    return Value.ToString(format, cultureInfo);
            }
            set
            {
                // Values that are not strings are ignored and leave Value unchanged.
                if (value is String)
                {
                    try
                    {
                        if (format == null)
                            Value = DateTime.Parse((string)value, cultureInfo);
                        else
                            Value = DateTime.ParseExact((string)value, format, cultureInfo);
                    }
                    catch
                    {
                        // Any parse failure sets Value to the current date and time instead of
                        // throwing, which can raise OnValueChanged and mark the cell dirty.
                        Value = DateTime.Now;
                    }
                }
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        /// <summary>
        /// Only the font and the calendar colors are taken from the cell style.
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            CalendarForeColor = dataGridViewCellStyle.ForeColor;
            CalendarMonthBackground = dataGridViewCellStyle.BackColor;
        }

        public int EditingControlRowIndex
        {
            get
            {
                return editingControlRowIndex;
            }
            set
            {
                editingControlRowIndex = value;
            }
        }

        /// <summary>
        /// Arrow, Home, End and page keys always stay with the picker; any other key goes to the
        /// picker only when the grid does not want it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Let the DateTimePicker handle the keys listed.

            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // No preparation needs to be done.
        }

        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        #endregion

        #region Protected Method Overrides

        /// <summary>
        /// The flag is set before the grid is notified, so the grid sees this control as changed.
        /// </summary>
        protected override void OnValueChanged(EventArgs eventargs)
        {
            // Notify the DataGridView that the contents of the cell have changed.
            valueChanged = true;
            // Requires EditingControlDataGridView to be set before Value changes, since the owner
            // is dereferenced here.
            EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnValueChanged(eventargs);
        }

        #endregion

    }
}
