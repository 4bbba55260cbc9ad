using System;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Avro;
using Avro.File;
using Avro.Generic;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Xunit;
using Application = Microsoft.SqlServer.Dts.Runtime.Application;

namespace WelreRio.SSISPlus.UI.Tests
{
    // The script component's editor rests on its code generators: they write the script project's code from the component's columns.
    public class ScriptComponentEditorTests
    {
        // A package whose Avro source (columns id and name) feeds the runtime's script component.
        static string PackageWithScriptComponent()
        {
            string avro = Path.Combine(Path.GetTempPath(), "ui-script-" + Path.GetRandomFileName() + ".avro");
            var schema = (RecordSchema)Schema.Parse("{\"type\":\"record\",\"name\":\"person\",\"fields\":[{\"name\":\"id\",\"type\":\"int\"},{\"name\":\"full_name\",\"type\":\"string\"}]}");
            using (var writer = DataFileWriter<GenericRecord>.OpenWriter(new GenericDatumWriter<GenericRecord>(schema), avro))
            {
                var record = new GenericRecord(schema);
                record.Add("id", 1);
                record.Add("full_name", "Ann");
                writer.Append(record);
            }
            string file = Path.ChangeExtension(avro, ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Connection Name=\"f\" Type=\"FILE\" ConnectionString=\"" + avro + "\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"src\" Type=\"WelreRio.SqlServer.SSIS.AvroSource, WelreRio.SSISPlus.2014\"><Connection Manager=\"f\" /></Component>" +
                "<Component Name=\"sc\" Type=\"WelreRio.SqlServer.SSIS.ScriptComponentHostPlus, WelreRio.SSISPlus.2014\"><Input><Column Name=\"id\" /><Column Name=\"full_name\" Usage=\"ReadWrite\" /></Input></Component><Path From=\"src\" To=\"sc\" /></DataFlow></Package>");
            return file;
        }

        // The runtime's script component as the runner loads it (the source reads its columns, the component uses them),
        // given to the editor's code generator: gives the generated modules' names and code.
        static (string[] files, string[] codes, IDTSInput100 input) Generate(string generator)
        {
            Package package = new Application().LoadPackage(PackageWithScriptComponent(), null);
            var pipe = (IDTSPipeline100)((TaskHost)package.Executables[0]).InnerObject;
            IDTSComponentMetaData100 md = pipe.ComponentMetaDataCollection.Cast<IDTSComponentMetaData100>().First(c => c.Name == "sc");

            // The generators are internal to the editors' assembly, as the editor creates them.
            Type type = Type.GetType("WelreRio.SqlServer.SSIS." + generator + ", WelreRio.SSISPlus.UI.2014", true);
            object instance = Activator.CreateInstance(type, true);
            type.GetMethod("InitializeCodeGenerator").Invoke(instance, new object[] { md, null });
            var modules = new object[2];
            type.GetMethod("GenerateCodeModules").Invoke(instance, modules);
            return ((string[])modules[0], (string[])modules[1], md.InputCollection[0]);
        }

        [Fact]
        public void CSharpCodeGeneratorWritesTheInputColumnsIntoTheBufferWrapper()
        {
            var (files, codes, input) = Generate("CSCodeGenerator");

            Assert.Equal(new[] { "BufferWrapper", "ComponentWrapper" }, files);
            Assert.Contains("_inputObjects[row].id = (Int32)row[0];", codes[0]);
            Assert.Contains("if (buffer.IsNull(1))", codes[0]);
            Assert.Contains("_inputObjects[row].fullname = (String)row[1];", codes[0]);
            Assert.Contains("NotifyAddedRow(\"id\", \"full_name\");", codes[0]);
            Assert.Contains("public override void " + input.Name.Replace(" ", "") + "_ProcessInput(", codes[1]);
        }

        [Fact]
        public void VisualBasicCodeGeneratorWritesTheInputColumnsIntoTheBufferWrapper()
        {
            var (files, codes, input) = Generate("VBCodeGenerator");

            Assert.Equal(new[] { "ScriptBufferWrapper", "ScriptComponentWrapper" }, files);
            Assert.Contains("Public fullname as String1:Get:Return 1;", codes[0]);
            Assert.Contains("Public ReadOnly Property HasNulls As Boolean:Get:For EachM in (new List<string>{\"id\",\"full_name\"})", codes[0]);
            string symbol = input.Name.Replace(" ", "");
            Assert.Contains("Public Function Get_" + symbol + "_Buffer(buffer As PipelineBuffer) As " + symbol + "_Buffer", codes[1]);
        }

        // The editor as the designer opens it: in its Access Mode tab (which reloads the connections and inputs, with no
        // error box) the script page's property grid sets a custom property, OK (shown within the window, where a click
        // reaches it, as Cancel) writes it back.
        [Fact]
        public void EditorWritesAChangedScriptPropertyBack()
        {
            string file = PackageWithScriptComponent();
            EditorHost host = EditorHost.Load(file, "sc");
            var before = host.Snapshot();

            bool edited = DataFlowEditorsTests.Edit(host, "ScriptComponentForm", form =>
            {
                TabControl tabs = All(form).OfType<TabControl>().First();
                string box = null;
                using (var timer = new Timer { Interval = 200, Enabled = true })
                {
                    timer.Tick += (s, e) => System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f =>
                    {
                        box += EditorStop.BoxText(f);
                        f.Close();
                    });
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Last();
                }
                Assert.True(box == null, box);
                TreeView tree = All(form).OfType<TreeView>().First(t => t.Visible && t.Nodes.Count > 2);
                tree.SelectedNode = tree.Nodes[2];
                PropertyGrid grid = All(form).OfType<PropertyGrid>().First(g => g.SelectedObject != null);
                TypeDescriptor.GetProperties(grid.SelectedObject)["ReadWriteVariables"].SetValue(grid.SelectedObject, "Var1");
                foreach (Control button in new[] { (Control)form.AcceptButton, (Control)form.CancelButton })
                {
                    Assert.True(button.Visible && form.ClientRectangle.Contains(button.Bounds), button.Name + " at " + button.Bounds + " outside " + form.ClientRectangle);
                    Assert.Same(button, form.GetChildAtPoint(new System.Drawing.Point(button.Left + button.Width / 2, button.Top + button.Height / 2), GetChildAtPointSkip.Invisible));
                }
            }, out string error);

            Assert.Null(error);
            Assert.True(edited);
            Assert.Equal(1, host.SaveChanges(file, before));
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("Var1", ((XmlElement)doc.SelectSingleNode("//Component[@Name='sc']/Property[@Name='ReadWriteVariables']")).GetAttribute("Value"));
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
