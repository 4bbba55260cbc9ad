using System;
using System.Linq;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;
using Xunit;
using Application = System.Windows.Forms.Application;
using AuthMode = WelreRio.SqlServer.SSIS.PostgresConnectionManager.PostgresAuthMode;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class ConnectionEditorTests
    {
        static Control FindControl(Control parent, string name) =>
            parent.Controls.Cast<Control>().FirstOrDefault(c => c.Name == name) ?? parent.Controls.Cast<Control>().Select(c => FindControl(c, name)).FirstOrDefault(c => c != null);

        // Behind the licence check: the editor gets the connection that AcquireConnection hands its
        // ConnectionManagerUI, built here directly.
        [Fact]
        public void PostgreSqlEditorKeepsTheModeAndItsFieldsAndStoresTheChangedField()
        {
            Type connectionType = typeof(PostgresConnectionManager).Assembly.GetType("WelreRio.PostgreSQL.Connection", true);
            object connection = Activator.CreateInstance(connectionType, true);
            void Set(string name, object value) => connectionType.GetProperty(name).SetValue(connection, value);
            object Get(string name) => connectionType.GetProperty(name).GetValue(connection);
            Set("AuthMode", AuthMode.AzureEntra);
            Set("Host", "db.local");
            Set("Database", "sales");
            Set("Username", "reader");
            Set("Password", "client-secret");
            Set("ClientID", "client");
            Set("TenantID", "tenant");

            Type formType = typeof(PostgreSQLConnectionManagerUI).Assembly.GetType("WelreRio.SqlServer.SSIS.PostgreSQLConnectionManagerForm", true);
            using (Form form = (Form)Activator.CreateInstance(formType, new object[] { null }))
            {
                formType.GetProperty("Connection").SetValue(form, connection);
                form.Show();
                Application.DoEvents();

                FindControl(form, "textBoxDatabase").Text = "sales2";
                ((Button)FindControl(form, "btnOK")).PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            Assert.Equal("sales2", Get("Database"));
            Assert.Equal(AuthMode.AzureEntra, Get("AuthMode"));
            Assert.Equal("client", Get("ClientID"));
            Assert.Equal("tenant", Get("TenantID"));
            Assert.Equal("client-secret", Get("Password"));
        }
    }
}
