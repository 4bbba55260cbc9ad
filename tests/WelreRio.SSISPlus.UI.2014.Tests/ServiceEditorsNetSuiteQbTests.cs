using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class ServiceEditorsNetSuiteQbTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static EditorHost Load(string connection, string component)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-nsqb-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" + connection +
                "<DataFlow Name=\"df\"><Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS." + component + ", WelreRio.SSISPlus.2014\"><Connection Manager=\"cm\" /></Component></DataFlow></Package>");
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
            public string Record { get; set; }
            public string SearchXML { get; set; }
            public string Table { get; set; }
            public string Statement { get; set; }
            public int InputType { get; set; }
        }

        /// <summary>
        /// The property-window designers the source names (its hidden DtsComponentDesigner property for NetSuite) show
        /// the property of the chosen input type only, and ask for a full refresh when the input type changes.
        /// </summary>
        [Theory]
        [InlineData("NetSuiteSource", "NetSuiteSourceDesigner", "Record", "SearchXML")]
        [InlineData("TeradataSource", "TdSourceDesigner", "Table", "Statement")]
        public void SourceDesignerShowsThePropertyOfTheChosenInputType(string component, string designerName, string first, string second)
        {
            EditorHost host = Load("<Connection Name=\"cm\" Type=\"FILE\" ConnectionString=\"/tmp\" />", component);
            var md = (IDTSComponentMetaData100)host.Target;
            var designer = Activator.CreateInstance(typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS." + designerName, true), true);
            designer.GetType().GetMethod("Initialize", Private, null, new[] { typeof(IDTSComponentMetaData100) }, null).Invoke(designer, new object[] { md });
            if (component == "NetSuiteSource")
                Assert.Equal(designerName, md.CustomPropertyCollection["DtsComponentDesigner"].Value);

            Func<IDictionary> filtered = () =>
            {
                var properties = new Hashtable();
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(typeof(Shown)))
                    properties[pd.Name] = pd;
                designer.GetType().GetMethod("PreFilterProperties", Private).Invoke(designer, new object[] { properties });
                return properties;
            };
            IDictionary shown = filtered();
            Assert.True(((PropertyDescriptor)shown[first]).IsBrowsable);
            Assert.False(((PropertyDescriptor)shown[second]).IsBrowsable);
            Assert.Equal(RefreshProperties.All, ((PropertyDescriptor)shown["InputType"]).Attributes.OfType<RefreshPropertiesAttribute>().Single().RefreshProperties);

            md.CustomPropertyCollection["InputType"].Value = 1;
            shown = filtered();
            Assert.False(((PropertyDescriptor)shown[first]).IsBrowsable);
            Assert.True(((PropertyDescriptor)shown[second]).IsBrowsable);
        }

        /// <summary>The Teradata destination's designer asks for a full refresh when the operator type changes, and hides none.</summary>
        [Fact]
        public void TeradataDestinationDesignerRefreshesAllPropertiesOnTheOperatorType()
        {
            var md = (IDTSComponentMetaData100)Load("<Connection Name=\"cm\" Type=\"FILE\" ConnectionString=\"/tmp\" />", "TeradataDestination").Target;
            var designer = Activator.CreateInstance(typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.TeradataDestinationDesigner", true), true);
            designer.GetType().GetMethod("Initialize", Private, null, new[] { typeof(IDTSComponentMetaData100) }, null).Invoke(designer, new object[] { md });
            var properties = new Hashtable();
            foreach (IDTSCustomProperty100 property in md.CustomPropertyCollection)
                properties[property.Name] = TypeDescriptor.GetProperties(typeof(Shown))["InputType"];
            designer.GetType().GetMethod("PreFilterProperties", Private).Invoke(designer, new object[] { properties });
            Assert.Equal(new[] { "OperatorType" }, properties.Keys.Cast<string>().Where(name => ((PropertyDescriptor)properties[name]).Attributes.Contains(RefreshPropertiesAttribute.All)));
            Assert.All(properties.Values.Cast<PropertyDescriptor>(), shown => Assert.True(shown.IsBrowsable));
        }

        /// <summary>
        /// The NetSuite search editor acquires its connection first, which the licence check refuses; behind the check its
        /// dialog, over a connection to the loopback SuiteTalk stand-in, adds a field to the search from the add box's list (the runtime's SuiteTalk client holds one search type) and
        /// hands back the new search on OK, serialized as the editor stores it.
        /// </summary>
        [Fact]
        public void NetSuiteSearchDialogChangesTheSearchTypeBehindTheLicenceCheck()
        {
            using (var server = new NetSuiteServer.NetSuiteServer("TSTDRV1", "ck1", "tok1"))
            {
                var manager = new NetSuiteConnectionManager { ServerUrl = server.Url, AccountId = "TSTDRV1", ConsumerKey = "ck1", ConsumerSecret = "cs1", TokenId = "tok1", TokenSecret = "ts1" };
                Assert.Throws<WelreRio.SqlServer.SSIS.LicenseException>(() => manager.AcquireConnection(null));
                object connection = typeof(NetSuiteConnectionManager).GetField("m_connection", Private).GetValue(manager);
                connection.GetType().GetMethod("Connect").Invoke(connection, null);

                Type dialogType = typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.NetSuiteSearchDlg", true);
                using (var dialog = (Form)Activator.CreateInstance(dialogType, true))
                {
                    dialogType.GetProperty("Connection").SetValue(dialog, connection);
                    dialogType.GetProperty("Search").SetValue(dialog, null);
                    string error = null;
                    var timer = new Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        try
                        {
                            var designer = (Control)dialogType.GetField("searchDesigner", Private).GetValue(dialog);
                            designer.Refresh();
                            object add = ((IList)designer.GetType().GetField("searchDatas", Private).GetValue(designer))[1];
                            var box = (System.Drawing.Rectangle)add.GetType().GetField("Rectangle").GetValue(add);
                            designer.GetType().GetMethod("OnMouseClick", Private).Invoke(designer, new object[] { new MouseEventArgs(MouseButtons.Left, 1, box.X + 2, box.Y + 2, 0) });
                            object popUp = designer.GetType().GetField("popUp", Private).GetValue(designer);
                            var list = (ListBox)popUp.GetType().GetProperty("Content", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popUp);
                            list.SelectedIndex = list.Items.IndexOf("recType");
                            ((Button)dialog.AcceptButton).PerformClick();
                        }
                        catch (Exception ex)
                        {
                            error = ex.ToString();
                            dialog.Close();
                        }
                    };
                    timer.Start();
                    DialogResult result = dialog.ShowDialog();
                    timer.Dispose();

                    Assert.Null(error);
                    Assert.Equal(DialogResult.OK, result);
                    object search = dialogType.GetProperty("Search").GetValue(dialog);
                    Assert.Equal("CustomRecordSearchBasic", search.GetType().Name);
                    Assert.NotNull(search.GetType().GetProperty("recType").GetValue(search));
                    var xml = new StringBuilder();
                    new XmlSerializer(search.GetType()).Serialize(System.Xml.XmlWriter.Create(xml), search);
                    Assert.Contains("<recType", xml.ToString());
                }
                ((IDisposable)connection).Dispose();
            }
        }

        /// <summary>
        /// A box of the search designer: picking the search type already chosen in the top box keeps the search, and a
        /// number typed into an element of a numeric array is stored in it.
        /// </summary>
        [Fact]
        public void NetSuiteSearchDesignerKeepsTheChosenTypeAndStoresATypedArrayElement()
        {
            Type boxType = typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.NetSuiteSearchDesigner+SearchData", true);
            var search = new WelreRio.NetSuite.Service.CustomRecordSearchBasic();
            object top = Activator.CreateInstance(boxType);
            boxType.GetField("Search").SetValue(top, search);
            boxType.GetField("IsTop").SetValue(top, true);
            boxType.GetMethod("SetSearch").Invoke(top, new object[] { search.GetType().Name });
            Assert.Same(search, boxType.GetField("Search").GetValue(top));

            var values = new long[] { 1, 2 };
            object element = Activator.CreateInstance(boxType);
            boxType.GetField("Search").SetValue(element, values);
            boxType.GetField("SearchIndex").SetValue(element, 1);
            boxType.GetMethod("SetSearch").Invoke(element, new object[] { "7" });
            Assert.Equal(new long[] { 1, 7 }, values);
        }
    }
}
