using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design.Host;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class DatabaseDestinationEditorTests
    {
        /// <summary>
        /// The editor opens its form over the runtime's mappings; its general page then stops where it asks the designer
        /// for the services whose types it names by hidden strings (ErrorEditingServices), and Cancel leaves the package as it was.
        /// </summary>
        [Fact]
        public void DatabaseDestinationEditorOpensItsFormAndStopsAtTheHiddenServiceTypes()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-dbdest-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\">" +
                "<Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"pg\" Type=\"ADO.NET:Npgsql.NpgsqlConnection, Npgsql\" ConnectionString=\"Host=127.0.0.1;Port=5432;Username=postgres;Database=postgres\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"dst\" Type=\"WelreRio.SqlServer.SSIS.DatabaseDestination, WelreRio.SSISPlus.2014\"><Connection Manager=\"pg\" /></Component></DataFlow>" +
                "</Package>");
            EditorHost host = EditorHost.Load(file, "dst");
            string boxText = null, formType = null;

            // The editor is modal, as the designer opens it: a timer closes the error box, then cancels the form.
            var timer = new Timer { Interval = 200 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    // Mono's message box draws its text itself: it is one of the box's own fields
                    boxText = string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(box)));
                    box.Close();
                    return;
                }
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DatabaseDestinationForm");
                if (form == null && ++ticks < 50)
                    return;
                timer.Stop();
                formType = form?.GetType().Name;
                form?.Close();
            };
            timer.Start();
            bool edited = host.Edit(null);
            timer.Dispose();
            File.Delete(file);

            Assert.False(edited);
            Assert.Equal("DatabaseDestinationForm", formType);
            Assert.Contains("ErrorEditingServices", boxText);
        }
    }
}
