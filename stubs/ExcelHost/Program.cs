// Stand-in for Excel hosting the SAS add-in: it loads the add-in into an in-memory workbook, presses its
// buttons (Options, Save, Load, Query, About) and answers their dialogs as a user would, printing each step.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using WelreRio.Sas.Excel;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;

namespace ExcelHost
{
    static class Program
    {
        static string folder;
        static Microsoft.Office.Interop.Excel.Application excel;

        [STAThread]
        static int Main(string[] args)
        {
            folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "sas-excel-host");
            Directory.CreateDirectory(folder);

            excel = new Microsoft.Office.Interop.Excel.Application();
            excel.Workbooks.Add();
            Worksheet sheet = (Worksheet)excel.ActiveSheet;
            object[,] rows = { { "name", "age", "height" }, { "Ann", 34d, 1.68d }, { "Bob", 27d, 1.82d }, { "Cleo", 45d, 1.75d } };
            for (int r = 0; r < rows.GetLength(0); r++)
                for (int c = 0; c < rows.GetLength(1); c++)
                    ((Range)sheet.Cells[r + 1, c + 1]).Value2 = rows[r, c];
            Print("sheet to save", sheet);

            AddinModule addin = new AddinModule();
            addin.Connect(excel);

            Timer answer = new Timer { Interval = 200 };
            answer.Tick += (sender, e) => AnswerDialog();
            answer.Start();

            Form host = new Form { Text = "Excel", ShowInTaskbar = false, Opacity = 0 };
            host.Shown += (sender, e) =>
            {
                Press("Options", addin.btnOptions);
                Press("Save", addin.btnSave);
                Press("Load", addin.btnLoad);
                Print("sheet after Load", (Worksheet)excel.ActiveSheet);
                excel.Worksheets.Add();
                Press("Query", addin.btnQuery);
                Print("sheet after Query", (Worksheet)excel.ActiveSheet);
                Console.WriteLine("menu About");
                addin.menuAbout.Press();
                addin.Disconnect();
                host.Close();
            };
            Application.Run(host);
            return 0;
        }

        static void Press(string name, AddinExpress.MSO.ADXRibbonButton button)
        {
            Console.WriteLine("button " + name);
            button.Press();
        }

        static void Print(string title, Worksheet sheet)
        {
            Console.WriteLine(title + " (" + sheet.Name + "):");
            Range used = sheet.UsedRange;
            for (int r = 1; r <= used.Rows.Count; r++)
            {
                string line = "  ";
                for (int c = 1; c <= used.Columns.Count; c++)
                    line += Convert.ToString(((Range)used.Cells[r, c]).Value2).Trim() + "\t";
                Console.WriteLine(line);
            }
        }

        // Answers the dialog that is open, as a user would.
        static void AnswerDialog()
        {
            if (Application.OpenForms.Count < 2)
                return;
            Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
            string kind = dialog.GetType().Name;
            if (kind == "Query")
            {
                Console.WriteLine("  dialog \"Query\": " + folder + ": select * from people where age > 30");
                Find<TextBox>(dialog, "library").Text = folder;
                Find<TextBox>(dialog, "query").Text = "select * from people where age > 30";
                Accept(dialog);
            }
            else if (kind == "MessageBoxForm")
            {
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Console.WriteLine("  message \"" + dialog.Text + "\": " + (text == null ? "" : Convert.ToString(text.GetValue(dialog)).Replace(Environment.NewLine, " ")));
                Accept(dialog);
            }
            else if (Find<ComboBox>(dialog, null) != null)
                AnswerFileDialog(dialog, Path.Combine(folder, "people.sas7bdat"));
            else
            {
                Console.WriteLine("  dialog \"" + dialog.Text + "\": OK");
                Accept(dialog);
            }
        }

        static void AnswerFileDialog(Form dialog, string file)
        {
            Console.WriteLine("  file dialog \"" + dialog.Text + "\": " + file);
            foreach (Control control in All(dialog))
                if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                    control.Text = file;
            foreach (Control control in All(dialog))
            {
                string text = control.Text.Replace("&", "");
                if (control is Button && (text == "Open" || text == "Save"))
                {
                    // Pressed once this tick has returned, so that the timer answers a box the press opens
                    // (Mono's "already exists" question when the file is there).
                    dialog.BeginInvoke((MethodInvoker)((Button)control).PerformClick);
                    return;
                }
            }
        }

        static void Accept(Form dialog)
        {
            if (dialog.AcceptButton != null)
                dialog.AcceptButton.PerformClick();
            else
                foreach (Control control in All(dialog))
                    if (control is Button && control.Text.Replace("&", "") == "OK")
                    {
                        ((Button)control).PerformClick();
                        return;
                    }
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            foreach (Control control in All(parent))
                if (control is T && (name == null || control.Name == name))
                    return (T)control;
            return null;
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in All(control))
                    yield return child;
            }
        }
    }
}
