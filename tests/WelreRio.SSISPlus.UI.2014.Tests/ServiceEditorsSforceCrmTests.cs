using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    // The Salesforce, SharePoint and Dynamics CRM component editors. Their general pages derive from
    // BaseDataFlowComponentPage, which asks the designer for four services under hidden-string type names: in the
    // designer example each editor ends at ErrorEditingServices (opened here for the Salesforce source; under Mono one
    // process showing several of these editors in turn hung). Behind that point the page is made as the editor makes
    // it, a control is changed, and the setting reaches the component and the package file.
    public class ServiceEditorsSforceCrmTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly Assembly UI = typeof(WelreRio.SqlServer.SSIS.GpConnectionManagerUI).Assembly;

        static string Package(string connectionType, string connectionString, string component)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-sfcrm-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"c\" Type=\"" + connectionType + "\" ConnectionString=\"" + connectionString + "\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"x\" Type=\"WelreRio.SqlServer.SSIS." + component + ", WelreRio.SSISPlus.2014\"><Connection Manager=\"c\" /></Component></DataFlow></Package>");
            return file;
        }

        /// <summary>Opens the editor as the designer does; returns the text of the error box it ends with.</summary>
        static string EditorStop(EditorHost host)
        {
            Assert.False(global::WelreRio.SSISPlus.UI.Tests.EditorStop.Open(host, "BaseComponentForm", out string boxText, out _));
            return boxText;
        }

        /// <summary>The editor's general page, initialized as its editor does: that ends at the hidden service types.</summary>
        static Control Page(string typeName, EditorHost host)
        {
            var md = (IDTSComponentMetaData100)host.Target;
            var page = (Control)Activator.CreateInstance(UI.GetType("WelreRio.SqlServer.SSIS." + typeName, true), true);
            var init = page.GetType().GetMethod("Initialize", new[] { typeof(Microsoft.SqlServer.Dts.Runtime.TaskHost), typeof(IDTSComponentMetaData100), typeof(IDTSDesigntimeComponent100), typeof(IServiceProvider) });
            var stop = Assert.Throws<TargetInvocationException>(() => init.Invoke(page, new object[] { host.Container, md, md.Instantiate(), host }));
            Assert.Equal("ErrorEditingServices", stop.InnerException.Message);
            return page;
        }

        static string Saved(string file, string property)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return ((XmlElement)doc.SelectSingleNode("//Component[@Name='x']/Property[@Name='" + property + "']"))?.GetAttribute("Value");
        }

        static bool Hidden(Hashtable attributes, string property) => ((ArrayList)attributes[property]).Contains(BrowsableAttribute.No);

        static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Private).GetValue(owner);

        [Fact]
        public void SforceSourceEditorStopsAtTheHiddenServicesAndItsDesignerShowsTheStatementOnlyForStatementInput()
        {
            string file = Package("SFORCE", "URL=http://127.0.0.1:1/Soap/u/59.0;User=ann@example.com;", "SforceSource");
            EditorHost host = EditorHost.Load(file, "x");
            Assert.Contains("ErrorEditingServices", EditorStop(host));

            var md = (IDTSComponentMetaData100)host.Target;
            md.CustomPropertyCollection["InputType"].Value = 1;
            var designer = Activator.CreateInstance(UI.GetType("WelreRio.SqlServer.SSIS.SforceSourceDesigner", true), true);
            designer.GetType().GetMethod("Initialize", Private, null, new[] { typeof(IDTSComponentMetaData100) }, null).Invoke(designer, new object[] { md });
            designer.GetType().GetMethod("PreFilterProperties", Private).Invoke(designer, new object[] { new Hashtable() });
            var attributes = (Hashtable)designer.GetType().GetProperty("CustomAttributes", Private).GetValue(designer);
            Assert.True(Hidden(attributes, "Object"));
            Assert.True(Hidden(attributes, "ObjectFilter"));
            Assert.False(Hidden(attributes, "Statement"));
            File.Delete(file);
        }

        [Fact]
        public void SforceDestinationEditorStopsAtTheHiddenServicesAndItsPageWritesTheActionBack()
        {
            string file = Package("SFORCE", "URL=http://127.0.0.1:1/Soap/u/59.0;User=ann@example.com;", "SforceDestination");
            EditorHost host = EditorHost.Load(file, "x");
            var before = host.Snapshot();

            // the page then lists the new action's objects through the designer's connection service, which it never got
            using (Control page = Page("SforceDestinationGeneralPage", host))
            Assert.ThrowsAny<Exception>(() => Field<ComboBox>(page, "cmbAction").SelectedItem = "Upsert");

            Assert.Equal(3, Convert.ToInt32(((IDTSComponentMetaData100)host.Target).CustomPropertyCollection["Action"].Value));
            host.SaveChanges(file, before);
            Assert.Contains(Saved(file, "Action"), new[] { "3", "Upsert" });
            File.Delete(file);
        }

        [Theory]
        [InlineData("SharePointSource", "numPageSize", 250)]
        [InlineData("SharePointDestination", "numericUpDownBatchSize", 40)]
        public void SharePointEditorStopsAtTheHiddenServicesAndItsPageWritesTheBatchSizeBack(string component, string control, int size)
        {
            string file = Package("SHAREPOINT", "deploymentType=Premise;serverHost=http://127.0.0.1:1/;", component);
            EditorHost host = EditorHost.Load(file, "x");
            var before = host.Snapshot();

            using (Control page = Page(component + "GeneralPage", host))
            Field<NumericUpDown>(page, control).Value = size;

            host.SaveChanges(file, before);
            Assert.Equal(size.ToString(), Saved(file, "BatchSize"));
            File.Delete(file);
        }

        // The CRM pages name every property by hidden strings, so behind the stop they have nothing to write.
        [Fact]
        public void CrmSourceEditorIsTheRuntimesAndStopsAtTheHiddenServices()
        {
            string file = Package("DYNAMICS-CRM", "ServerType=Crm3;ServerHost=127.0.0.1:1;", "CrmSource");
            EditorHost host = EditorHost.Load(file, "x");
            File.Delete(file);
            Assert.Equal("CrmSourceUI", host.CreateEditor().GetType().Name);
            Page("CrmSourceGeneralPage", host).Dispose();
        }

        // Hidden for each action and upsert match: RemoveLookupForMatchedField (R), OverrideCreatedOnDateOnly (O),
        // RollbackOnError (B), UpsertMatch (M), UpsertAlternateKeys (K).
        [Theory]
        [InlineData(0, 0, "OBMK")]
        [InlineData(1, 0, "OMK")]
        [InlineData(3, 0, "ROK")]
        [InlineData(3, 1, "R")]
        public void CrmDestinationEditorStopsAtTheHiddenServicesAndItsDesignerShowsThePropertiesOfTheAction(int action, int match, string hidden)
        {
            string file = Package("DYNAMICS-CRM", "ServerType=Crm3;ServerHost=127.0.0.1:1;", "CrmDestination");
            EditorHost host = EditorHost.Load(file, "x");
            File.Delete(file);
            Page("CrmDestinationGeneralPage", host).Dispose();

            var md = (IDTSComponentMetaData100)host.Target;
            md.CustomPropertyCollection["Action"].Value = action;
            md.CustomPropertyCollection["UpsertMatch"].Value = match;
            var designer = Activator.CreateInstance(UI.GetType("WelreRio.SqlServer.SSIS.CrmDestinationDesigner", true), true);
            designer.GetType().GetMethod("Initialize", Private, null, new[] { typeof(IDTSComponentMetaData100) }, null).Invoke(designer, new object[] { md });
            designer.GetType().GetMethod("PreFilterProperties", Private).Invoke(designer, new object[] { new Hashtable() });
            var attributes = (Hashtable)designer.GetType().GetProperty("CustomAttributes", Private).GetValue(designer);
            Assert.Equal(hidden, string.Concat(new[] { "RemoveLookupForMatchedField", "OverrideCreatedOnDateOnly", "RollbackOnError", "UpsertMatch", "UpsertAlternateKeys" }
                .Select((p, i) => Hidden(attributes, p) ? "ROBMK".Substring(i, 1) : "")));
        }
        // The property window's side of a property editor: its context (the designer host, the selected object) and the dialog service.
        sealed class PropertyWindow : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public IDesignerHost Host;
            public object Instance { get; set; }
            public IContainer Container => Host as IContainer;
            public PropertyDescriptor PropertyDescriptor => null;
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : Host.GetService(serviceType);
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();
        }

        // The FetchXML statement editor: it binds the source's connection (acquired only by the dialog's builder) and
        // shows its dialog; the statement typed there is what it hands the property window, which stores it.
        [Fact]
        public void CrmStatementEditorHandsTheTypedFetchBackAndTheDesignerWritesIt()
        {
            string file = Package("DYNAMICS-CRM", "ServerType=Crm3;ServerHost=127.0.0.1:1;", "CrmSource");
            EditorHost host = EditorHost.Load(file, "x");
            var before = host.Snapshot();
            var md = (IDTSComponentMetaData100)host.Target;
            // the designer host hands on the designer's services (the connections among them)
            var surface = new DesignSurface(host);
            var window = new PropertyWindow { Host = (IDesignerHost)surface.GetService(typeof(IDesignerHost)) };
            const string fetch = "<fetch mapping='logical'><entity name='account'><all-attributes/></entity></fetch>";
            string boxText = null;

            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    boxText = boxText ?? string.Join(" ", box.GetType().GetFields(Private).Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(box)));
                    box.Close();
                    return;
                }
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "FetchXmlDlg");
                if (dialog != null)
                {
                    dialog.GetType().GetProperty("Statement").SetValue(dialog, fetch);
                    Field<Button>(dialog, "btnOK").PerformClick();
                }
            };
            timer.Start();
            // the designer's node of the component reads its task host under a hidden-string property name: that error is shown, and it goes on
            var node = Activator.CreateInstance(UI.GetType("WelreRio.SqlServer.SSIS.UtilsEditor+PipelineComponentNode", true), window, new Microsoft.DataTransformationServices.PipelineComponentMetadata(md, host.Container));
            window.Instance = new Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor(node, null);
            var editor = (System.Drawing.Design.UITypeEditor)Activator.CreateInstance(UI.GetType("WelreRio.SqlServer.SSIS.CrmStatementEditor", true), true);
            object value = editor.EditValue(window, window, "");
            timer.Dispose();

            Assert.Contains("FailedGetProperty", boxText);
            Assert.Equal(fetch, value);
            md.CustomPropertyCollection["FetchXML"].Value = value;
            host.SaveChanges(file, before);
            Assert.Equal(fetch, Saved(file, "FetchXML"));
            File.Delete(file);
        }
        // The SharePoint source's views editor (its InputView property) and the Salesforce destination's external-id editor
        // list the views / fields over the connection they acquire: that ends at the licence refusal, shown in a box, with none.
        [Theory]
        [InlineData("SHAREPOINT", "deploymentType=Premise;serverHost=http://127.0.0.1:1/;", "SharePointSource", "InputList", "Tasks", "SharePointViewsEditor")]
        [InlineData("SFORCE", "URL=http://127.0.0.1:1/Soap/u/59.0;User=ann@example.com;", "SforceDestination", "DestinationObject", "Account", "ExternalIdEditor")]
        public void PropertyListEditorsEndAtTheLicenceRefusal(string type, string connection, string component, string property, string value, string editorName)
        {
            string file = Package(type, connection, component);
            EditorHost host = EditorHost.Load(file, "x");
            File.Delete(file);
            var md = (IDTSComponentMetaData100)host.Target;
            md.CustomPropertyCollection[property].Value = value;
            var window = new PropertyWindow { Host = (IDesignerHost)new DesignSurface(host).GetService(typeof(IDesignerHost)) };
            var boxes = new System.Collections.Generic.List<string>();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                boxes.Add(string.Join(" ", box?.GetType().GetFields(Private).Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(box)) ?? new object[0]));
                box?.Close();
            };
            timer.Start();
            var node = Activator.CreateInstance(UI.GetType("WelreRio.SqlServer.SSIS.UtilsEditor+PipelineComponentNode", true), window, new Microsoft.DataTransformationServices.PipelineComponentMetadata(md, host.Container));
            window.Instance = new Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor(node, null);
            var editor = (TypeConverter)Activator.CreateInstance(UI.GetType("WelreRio.SqlServer.SSIS." + editorName, true), true);
            var views = editor.GetStandardValues(window);
            timer.Dispose();

            Assert.True(views == null || views.Count == 0);
            Assert.Contains(boxes, b => b.Contains("License.dat"));
        }
    }
}
