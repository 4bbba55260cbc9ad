using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    /// <summary>The OpenAir source's property-window designer and its filter editor (the source names both).</summary>
    public class OpenAirEditorsTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static EditorHost Load(string server)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-openair-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"oa\" Type=\"OPENAIR\" ConnectionString=\"server=" + server + ";user=jo;organization=acme;namespace=default;\"><Property Name=\"ServerPassword\" Value=\"pw\"/><Property Name=\"APIKey\" Value=\"key\"/></Connection>" +
                "<DataFlow Name=\"df\"><Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS.OpenAirSource, WelreRio.SSISPlus.2014\"><Property Name=\"InputType\" Value=\"Customer\"/><Connection Manager=\"oa\" /></Component></DataFlow></Package>");
            try
            {
                return EditorHost.Load(file, "c");
            }
            finally
            {
                File.Delete(file);
            }
        }

        sealed class Shown
        {
            public string Filter { get; set; }
            public string MethodCriteria { get; set; }
            public int Method { get; set; }
        }

        /// <summary>The designer the source names shows the criteria only for a lookup method, and asks for a full refresh when the method changes.</summary>
        [Fact]
        public void SourceDesignerShowsTheCriteriaOnlyForALookupMethod()
        {
            var md = (IDTSComponentMetaData100)Load("127.0.0.1:1").Target;
            Assert.Equal("OpenAirSourceDesigner", md.CustomPropertyCollection["DtsComponentDesigner"].Value);
            var designer = Activator.CreateInstance(typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.OpenAirSourceDesigner", true), true);
            designer.GetType().GetMethod("Initialize", Private, null, new[] { typeof(IDTSComponentMetaData100) }, null).Invoke(designer, new object[] { md });
            Func<IDictionary> filtered = () =>
            {
                var properties = new Hashtable();
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(typeof(Shown)))
                    properties[pd.Name] = pd;
                designer.GetType().GetMethod("PreFilterProperties", Private).Invoke(designer, new object[] { properties });
                return properties;
            };
            IDictionary shown = filtered();
            Assert.False(((PropertyDescriptor)shown["MethodCriteria"]).IsBrowsable);
            Assert.Equal(RefreshProperties.All, ((PropertyDescriptor)shown["Method"]).Attributes.OfType<RefreshPropertiesAttribute>().Single().RefreshProperties);

            md.CustomPropertyCollection["Method"].Value = 2; // NotEqualTo
            Assert.True(((PropertyDescriptor)filtered()["MethodCriteria"]).IsBrowsable);
        }

        /// <summary>
        /// The filter editor the source's Filter names acquires its connection first, which the licence check refuses; behind the
        /// check, its dialog gets the type's fields from the loopback OpenAir stand-in and hands back the filter typed in on OK.
        /// </summary>
        [Fact]
        public void FilterDialogHandsBackTheTypedFilterBehindTheLicenceCheck()
        {
            var trusted = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true; // the loopback server's self-signed certificate
            try
            {
                using (var server = new OpenAirServer.OpenAirServer("acme", "jo", "pw", https: true))
                {
                    EditorHost host = Load(server.Host);
                    var md = (IDTSComponentMetaData100)host.Target;
                    Assert.StartsWith("WelreRio.SqlServer.SSIS.OpenAirFilterEditor,", md.CustomPropertyCollection["Filter"].UITypeEditor);
                    Assert.Throws<WelreRio.SqlServer.SSIS.LicenseException>(() => host.Package.Connections["oa"].AcquireConnection(null));
                    object manager = host.Package.Connections["oa"].InnerObject;
                    object connection = manager.GetType().GetField("in_con", Private).GetValue(manager);
                    connection.GetType().GetMethod("Connect").Invoke(connection, null);

                    Type dialogType = typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.OpenAirFilterDlg", true);
                    using (var dialog = (Form)Activator.CreateInstance(dialogType, true))
                    {
                        var fields = (string[])connection.GetType().GetMethod("GetTypeFields", Private).Invoke(connection, new object[] { "Customer" });
                        Assert.Contains("name", fields);
                        dialogType.GetField("FieldsList").SetValue(dialog, fields);
                        dialogType.GetProperty("Filter").SetValue(dialog, "<,2020-01-31");
                        string before = null;
                        var timer = new Timer { Interval = 200 };
                        timer.Tick += (s, e) =>
                        {
                            timer.Stop();
                            var box = (Control)dialogType.GetField("editBoxFormula", Private).GetValue(dialog);
                            before = box.Text;
                            box.Text = ">=,2021-06-01";
                            ((Button)dialog.AcceptButton).PerformClick();
                        };
                        timer.Start();
                        DialogResult result = dialog.ShowDialog();
                        timer.Dispose();

                        Assert.Equal(DialogResult.OK, result);
                        Assert.Equal("<,2020-01-31", before);
                        Assert.Equal(">=,2021-06-01", dialogType.GetProperty("Filter").GetValue(dialog));
                    }
                    connection.GetType().GetMethod("Close").Invoke(connection, null);
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = trusted;
            }
        }
    }
}
