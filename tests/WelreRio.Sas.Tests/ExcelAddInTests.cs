using System;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using WelreRio.Sas.Excel;
using Xunit;

namespace WelreRio.Sas.Tests
{
    public class ExcelAddInTests
    {
        // Saving a sheet types its columns from the rows under the header row: numbers stay numeric, and a
        // column of date-formatted cells is taken as a date.
        [Fact]
        public void SaveTypesNumberAndDateColumnsFromTheRowsUnderTheHeader()
        {
            Application excel = new Application();
            excel.Workbooks.Add();
            Worksheet sheet = (Worksheet)excel.ActiveSheet;
            object[,] rows = { { "name", "age", "hired" }, { "Ann", 34d, new DateTime(2020, 1, 2) }, { "Bob", 27d, new DateTime(2021, 3, 4) } };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    ((Range)sheet.Cells[r + 1, c + 1]).Value2 = rows[r, c];
            for (int r = 2; r <= 3; r++)
                ((Range)sheet.Cells[r, 3]).NumberFormat = "yyyy-mm-dd";

            object main = Activator.CreateInstance(typeof(AddinModule).Assembly.GetType("WelreRio.Sas.Excel.Main"), true);
            Array columns = (Array)main.GetType().GetMethod("DetermineColumnCharacteristics", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { sheet.UsedRange });
            Func<object, string, object> get = (o, name) => o.GetType().GetProperty(name).GetValue(o);
            Assert.Equal(new[] { "Character ", "Numeric ", "Numeric DATE." }, columns.Cast<object>().Select(o => get(o, "SasVariableType") + " " + get(o, "Format")).ToArray());
        }
    }
}
