using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class ServiceEditorsTests
    {
        static Control FindControl(Control parent, string name) =>
            parent.Controls.Cast<Control>().FirstOrDefault(c => c.Name == name) ?? parent.Controls.Cast<Control>().Select(c => FindControl(c, name)).FirstOrDefault(c => c != null);

        // The connection editors that no part holds: each opens on its manager's settings, stores the one changed and the designer writes it back.
        [Theory]
        [InlineData("AMQP", "Username", "Host=127.0.0.1")]
        [InlineData("MQTT", "Host", "Host=127.0.0.1")]
        [InlineData("AMAZON.S3", "ServerHost", "")]
        [InlineData("EXCEL+", "ExcelFilePath", "")]
        [InlineData("QUICKBOOKS", "ServerHost", "")]
        [InlineData("SUGARCRM", "ServerHost", "")]
        [InlineData("CACHE+", "Region", "")]
        public void ConnectionEditorStoresTheChangedSettingAndDesignerWritesItBack(string connectionType, string property, string connectionString)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-service-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\">" +
                "<Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"C\" Type=\"" + connectionType + "\" ConnectionString=\"" + connectionString + "\" />" +
                "</Package>");
            EditorHost host = EditorHost.Load(file, "C");
            var before = host.Snapshot();
            string error = null;

            // The editor is modal, as the designer opens it: a timer plays the user once it shows.
            var timer = new Timer { Interval = 200 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && FindControl(f, "fld" + property) != null);
                if (form == null && ++ticks < 50)
                    return;
                timer.Stop();
                try
                {
                    FindControl(form, "fld" + property).Text = "changed.local";
                    ((Button)form.AcceptButton).PerformClick();
                }
                catch (System.Exception ex)
                {
                    error = ex.ToString();
                }
                if (form != null && form.Visible)
                    form.Close();
            };
            timer.Start();
            bool edited = host.Edit(null);
            timer.Dispose();

            Assert.Null(error);
            Assert.True(edited);
            var cm = (ConnectionManager)host.Target;
            Assert.Equal("changed.local", cm.Properties[property].GetValue(cm));

            host.SaveChanges(file, before);
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("changed.local", ((XmlElement)doc.SelectSingleNode("//Connection[@Name='C']/Property[@Name='" + property + "']")).GetAttribute("Value"));
            File.Delete(file);
        }

        // Behind the licence check: the Dynamics GP editor gets the connection that AcquireConnection hands its
        // ConnectionManagerUI, built here directly.
        [Fact]
        public void GpConnectionEditorStoresTheChangedSettingIntoItsConnection()
        {
            Type connectionType = typeof(WelreRio.SqlServer.SSIS.GpConnectionManager).Assembly.GetType("WelreRio.Dynamics.Gp.Connection", true);
            object connection = Activator.CreateInstance(connectionType, true);
            connectionType.GetProperty("ServerHost").SetValue(connection, "gp.local");
            connectionType.GetProperty("CompanyName").SetValue(connection, "Fabrikam");
            PropertyInfo currency = connectionType.GetProperty("CurrencyType");
            currency.SetValue(connection, Enum.Parse(currency.PropertyType, "Functional"));

            string file = Path.Combine(Path.GetTempPath(), "ui-gp-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Connection Name=\"GP\" Type=\"DYNAMICS-GP\" ConnectionString=\"\" /></Package>");
            EditorHost host = EditorHost.Load(file, "GP");
            File.Delete(file);
            Type formType = typeof(WelreRio.SqlServer.SSIS.GpConnectionManagerUI).Assembly.GetType("WelreRio.SqlServer.SSIS.GpConnectionManagerForm", true);
            using (Form form = (Form)Activator.CreateInstance(formType, new object[] { host.Target, host }))
            {
                formType.GetProperty("Connection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, connection);
                form.Show();
                Application.DoEvents();

                FindControl(form, "txtRole").Text = "clerk";
                ((Button)FindControl(form, "btnOK")).PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            Assert.Equal("clerk", connectionType.GetProperty("RoleId").GetValue(connection));
            Assert.Equal("Fabrikam", connectionType.GetProperty("CompanyName").GetValue(connection));
        }

        public sealed class KeyCriteria
        {
            public Guid? Key { get; set; }
        }

        // A value box of the Dynamics GP criteria designer: text that is not a Guid is dropped and the value stays.
        [Fact]
        public void GpCriteriaDesignerKeepsAGuidValueWhenTheTypedTextIsNoGuid()
        {
            Type boxType = typeof(WelreRio.SqlServer.SSIS.GpConnectionManagerUI).Assembly.GetType("WelreRio.SqlServer.SSIS.GpCriteriaDesigner+CriteriaData", true);
            var criteria = new KeyCriteria { Key = Guid.NewGuid() };
            Guid key = criteria.Key.Value;
            object box = Activator.CreateInstance(boxType);
            boxType.GetField("Criteria").SetValue(box, criteria);
            boxType.GetField("PropertyInfo").SetValue(box, typeof(KeyCriteria).GetProperty("Key"));

            boxType.GetMethod("SetCriteria").Invoke(box, new object[] { "12-34" });

            Assert.Equal(key, criteria.Key);
        }

        // Behind the licence check: the MongoDB and OFTP editors (their forms in no part) get the connection that
        // AcquireConnection hands their ConnectionManagerUI, built here directly; OK stores the changed setting into it.
        [Theory]
        [InlineData("MONGODB", "WelreRio.MongoDb.Connection", "MongoDbConnectionManagerForm", "Host", "mongo.local")]
        [InlineData("OFTP", "WelreRio.SqlServer.SSIS.OftpConnection", "OftpConnectionManagerForm", "ServerHost", "127.0.0.2")]
        public void ConnectionFormStoresTheChangedSettingIntoItsConnection(string connectionType, string connectionClass, string formClass, string property, string typed)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-service-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Connection Name=\"C\" Type=\"" + connectionType + "\" ConnectionString=\"\" /></Package>");
            EditorHost host = EditorHost.Load(file, "C");
            File.Delete(file);
            Type type = typeof(WelreRio.SqlServer.SSIS.GpConnectionManager).Assembly.GetType(connectionClass, true);
            object connection = Activator.CreateInstance(type, true);

            Type formType = typeof(WelreRio.SqlServer.SSIS.GpConnectionManagerUI).Assembly.GetType("WelreRio.SqlServer.SSIS." + formClass, true);
            using (Form form = (Form)Activator.CreateInstance(formType, new object[] { host.Target, host }))
            {
                formType.GetProperty("Connection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, connection);
                form.Show();
                Application.DoEvents();

                FindControl(form, "fld" + property).Text = typed;
                ((Button)FindControl(form, "btnOK")).PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            Assert.Equal(typed, type.GetProperty(property).GetValue(connection).ToString());
        }
    }
}
