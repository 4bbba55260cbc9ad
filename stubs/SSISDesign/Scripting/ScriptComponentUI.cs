// Stand-in for the SSIS designer: the script component editor's host pieces with no script IDE (the script-language
// error, the exception box's help context, the pipeline's XML serializer that exports a component, an editor's design mode and
// design-time wrapper, the metadata a page edits) and the members of the SSIS script host's types that the editors call and
// stubs/SSIS does not hold yet (project storage copy, the variable's value in a context, the host's IDE close).
using System;
using System.Collections;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;


namespace Microsoft.SqlServer.VSTAHosting
{
    public static class VSTAScriptProjectStorageCopy
    {
        /// <summary>A copy of the project's files (each file copied), so changes to it leave the original as it is.</summary>
        public static VSTAScriptProjectStorage Clone(this VSTAScriptProjectStorage storage)
        {
            var copy = new VSTAScriptProjectStorage();
            foreach (DictionaryEntry e in storage.ScriptFiles)
            {
                var file = (VSTAScriptProjectStorage.VSTAScriptFile)e.Value;
                copy.ScriptFiles[e.Key] = new VSTAScriptProjectStorage.VSTAScriptFile(file.Encoding, file.Data);
            }
            return copy;
        }
    }
}

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
    public static class VariableEvaluation
    {
        /// <summary>The variable's value; a variable of this host holds its value (no expression is evaluated here).</summary>
        public static object GetValueWithContext(this IDTSVariable100 variable, IDTSEvaluatorContext100 context) => variable.Value;
    }
}

namespace Microsoft.SqlServer.Dts.Pipeline
{
    /// <summary>The editor was asked for a script language that has no code generator.</summary>
    public class ScriptingLanguageNotFoundException : Exception
    {
        public ScriptingLanguageNotFoundException() : base("The script language of the component has no code generator.") { }
    }

    public static class ScriptComponentHostIde
    {
        /// <summary>Closes the script's IDE: its engine lets go of the VSTA helper (none is open here).</summary>
        public static void CloseIDE(this ScriptComponentHost host) => host.CurrentScriptingEngine.DisposeVstaHelper();
    }
}

namespace Microsoft.SqlServer.Management.UI
{
    /// <summary>The exception box's help context: the help file and keyword of an exception, kept in its HelpLink.</summary>
    public static class SqlExceptionMessageBox
    {
        public static void SetHelpContext(Exception exception, string helpFile, string keyword) => exception.HelpLink = helpFile + "#" + keyword;
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    using Microsoft.DataTransformationServices.DataFlowUI;

    public abstract partial class DtsComponentUI
    {
        /// <summary>Whether the package is being designed (not run): the designer example never runs a package.</summary>
        protected bool DesignMode => true;

        /// <summary>The component's design-time interface, as the editors reach it by name.</summary>
        protected IDTSDesigntimeComponent100 DesigntimeObjectWrapper => DesigntimeComponent;

        /// <summary>The columns the input uses.</summary>
        protected DataFlowObject[] GetInputColumnInfos(IDTSInput100 input)
        {
            var columns = new System.Collections.Generic.List<DataFlowObject>();
            foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                columns.Add(new DataFlowObject(column.Name, column));
            return columns.ToArray();
        }
    }
}

namespace Microsoft.DataTransformationServices
{
    public partial class PipelineDesignTimeObject
    {
        IDTSComponentMetaData100 _componentMetadata;

        /// <summary>The metadata the designer's pages edit: the component's own, unless an editor put another in its place (_componentMetadata).</summary>
        [System.ComponentModel.Browsable(false)]
        public IDTSComponentMetaData100 ComponentMetaData => _componentMetadata ?? Component;
    }
}

namespace Microsoft.SqlServer.Dts.Pipeline.XmlParser
{
    /// <summary>Writes components as the package file's pipeline XML: properties, connections, inputs and outputs with their columns.</summary>
    public class IDTSSerializerImpl100
    {
        public void SerializeComponents(ArrayList components, ref XmlDocument document)
        {
            XmlElement root = document.CreateElement("components");
            document.AppendChild(root);
            foreach (IDTSComponentMetaData100 c in components)
            {
                XmlElement e = Add(root, "component", c.ID, c.Name);
                e.SetAttribute("componentClassID", c.ComponentClassID);
                e.SetAttribute("version", c.Version.ToString());
                e.SetAttribute("description", c.Description);
                AddProperties(e, c.CustomPropertyCollection);
                XmlElement connections = Add(e, "connections", 0, null);
                foreach (IDTSRuntimeConnection100 rc in c.RuntimeConnectionCollection)
                    Add(connections, "connection", rc.ID, rc.Name).SetAttribute("connectionManagerID", rc.ConnectionManagerID);
                XmlElement inputs = Add(e, "inputs", 0, null);
                foreach (IDTSInput100 input in c.InputCollection)
                {
                    XmlElement i = Add(inputs, "input", input.ID, input.Name);
                    XmlElement columns = Add(i, "inputColumns", 0, null);
                    foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                    {
                        XmlElement col = Add(columns, "inputColumn", column.ID, column.Name);
                        col.SetAttribute("lineageId", column.LineageID.ToString());
                        col.SetAttribute("usageType", column.UsageType.ToString());
                    }
                }
                XmlElement outputs = Add(e, "outputs", 0, null);
                foreach (IDTSOutput100 output in c.OutputCollection)
                {
                    XmlElement o = Add(outputs, "output", output.ID, output.Name);
                    o.SetAttribute("synchronousInputId", output.SynchronousInputID.ToString());
                    o.SetAttribute("exclusionGroup", output.ExclusionGroup.ToString());
                    o.SetAttribute("isErrorOut", output.IsErrorOut.ToString());
                    XmlElement columns = Add(o, "outputColumns", 0, null);
                    foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
                    {
                        XmlElement col = Add(columns, "outputColumn", column.ID, column.Name);
                        col.SetAttribute("dataType", column.DataType.ToString());
                        col.SetAttribute("length", column.Length.ToString());
                    }
                }
            }
        }

        static XmlElement Add(XmlElement parent, string name, int id, string objectName)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(name);
            if (objectName != null)
            {
                e.SetAttribute("refId", id.ToString());
                e.SetAttribute("name", objectName);
            }
            parent.AppendChild(e);
            return e;
        }

        static void AddProperties(XmlElement parent, IDTSCustomPropertyCollection100 properties)
        {
            XmlElement e = Add(parent, "properties", 0, null);
            foreach (IDTSCustomProperty100 p in properties)
            {
                XmlElement property = Add(e, "property", p.ID, p.Name);
                property.SetAttribute("id", p.ID.ToString());
                property.InnerText = p.Value is string[] a ? string.Join("\n", a) : Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
