/*
 * Date cell that edits through CalendarEditingControl, with an optional fixed format and a culture
 * for parsing. InitializeEditingControl turns the cell value into the control's date. Null or
 * blank text gives the current time, other text is parsed, and a failed parse also falls back to
 * the current time.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class DataGridViewCalendarCell : DataGridViewTextBoxCell
    {
        string m_format;
        CultureInfo m_cultureInfo;

        public DataGridViewCalendarCell(string format, CultureInfo cultureInfo)
            : base()
        {
            m_format = format;
            m_cultureInfo = cultureInfo;

            if (m_format != null)
                this.Style.Format = m_format;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Set the value of the editing control to the current cell value.
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            CalendarEditingControl ctl = this.DataGridView.EditingControl as CalendarEditingControl;

            if (this.Value == null)
            {
                ctl.Value = (DateTime)this.DefaultNewRowValue;
                return;
            }

            string cellValue = this.Value as string;
            // Values that are neither null nor strings keep whatever the base initialization gave
            // the control.
            if (cellValue != null)
            {
                if (string.IsNullOrWhiteSpace(cellValue))
                    ctl.Value = (DateTime)this.DefaultNewRowValue;
                else
                {
                    // With a format, the text must match it exactly under the culture, and the
                    // cell keeps its string.
                    try
                    {
                        // With no format, the parsed date is written back into the cell and shown
                        // in the control.
                        if (m_format == null)
                        {
                            // Free parsing with the culture; the result replaces the cell's
                            // string, so the cell holds a DateTime afterwards.
                            DateTime parsed = DateTime.Parse(cellValue, m_cultureInfo);
                            this.Value = parsed;
                            ctl.Value = parsed;
                        }
                        else
                            ctl.Value = DateTime.ParseExact(cellValue, m_format, m_cultureInfo);
                    }
                    catch
                    {
                        // Any parse failure shows the current time and leaves the cell value
                        // unchanged.
                        ctl.Value = DateTime.Now;
                    }
                }
            }
        }

        // Return the type of the editing control that DataGridViewCalendarCell uses.
        public override Type EditType
        {
            get { return typeof(CalendarEditingControl); }
        }

        // Return the default value of DataGridViewCalendarCell.
        public override object DefaultNewRowValue
        {
            // Evaluated on every read, so each use gets the time of that moment.
            get { return DateTime.Now; }
        }
    }
}
