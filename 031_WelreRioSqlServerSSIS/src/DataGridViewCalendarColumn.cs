/*
 * Column whose cell template is a DataGridViewCalendarCell built from the given format and
 * culture, so new cells share both.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class DataGridViewCalendarColumn : DataGridViewColumn
    {
        public DataGridViewCalendarColumn(string format, CultureInfo cultureInfo)
            : base(new DataGridViewCalendarCell(format, cultureInfo))
        {}

        public override DataGridViewCell CellTemplate
        {
            // A null template passes; any other value must pass the type check, or
            // InvalidCastException is thrown before the base setter runs.
            set
            {
                // Ensure that the cell used for the template is a CalendarCell.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(DataGridViewCalendarCell)))
                {
                    throw new InvalidCastException("Must be a DataGridViewCalendarCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
