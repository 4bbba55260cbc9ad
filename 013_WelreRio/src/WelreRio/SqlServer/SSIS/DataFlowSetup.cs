/*
 * Writes the values of properties marked with DataFlowSettingAttribute onto items of a data flow
 * pipeline. Set reads each marked property of an object and passes its value and setting paths to
 * SetSettings. SetSettings splits each path on dots, resolves the component and then a custom
 * property, runtime connection or column through Get, and assigns the value. Connections and
 * DataFlow must be set before Set is called. When DataFlowDesigner is also set, each change is
 * reported to the designer.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DataFlowSetup
    {
        public Connections Connections;
        public IDTSPipeline100 DataFlow;
        public object DataFlowDesigner;

        public void Set(object obj)
        {
            var propertyDescriptorCollection = TypeDescriptor.GetProperties(obj, false);

            foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection)
            {
                // Properties without the attribute are skipped; a property that has it can feed
                // several settings through its List.
                if (!(propertyDescriptor.Attributes[typeof (DataFlowSettingAttribute)] is DataFlowSettingAttribute
                    dataFlowSettingAttribute))
                    continue;

                var objValue = propertyDescriptor.GetValue(obj);
                SetSettings(propertyDescriptor.Name, dataFlowSettingAttribute.List, objValue);
            }
        }

        private void SetSettings(string name, string[] settings, object value)
        {
            for (int length = settings.Length, index1 = 0; index1 < length; ++index1)
            {
                // The second segment picks the kind. Comp.property.Name sets a custom property,
                // Comp.connection.Name sets a runtime connection, and Comp.column.output.0.2
                // renames column 2 of output 0. Each segment is resolved through Get, so a number
                // is an index and anything else is a name.
                var strArray = settings[index1].Split('.');

                var runtimeItem = (IDTSComponentMetaData100)Get(DataFlow.ComponentMetaDataCollection, strArray[0], "Component");

                switch (strArray[1].ToLower())
                {
                    case "property":
                        if (strArray.Length != 3)
                            throw new ApplicationException(Res.DataFlowTaskPlus.InvalidPropertySetting);
                        ((IDTSCustomProperty100)Get(runtimeItem.CustomPropertyCollection, strArray[2], "property")).Value = value;
                        break;
                    case "connection":
                        if (strArray.Length != 3)
                            throw new ApplicationException(Res.DataFlowTaskPlus.InvalidConnectionSetting);
                        var runtimeConnection =
                            (IDTSRuntimeConnection100) Get(runtimeItem.RuntimeConnectionCollection, strArray[2],
                                "connection");

                        // A non-null value is looked up in Connections and its manager ID is
                        // assigned; null clears the link by setting an empty ID.
                        if (value != null)
                        {
                            using (var connectionManager = Connections[value]) //throws an exception if connection manager doesn't exist
                            {
                                runtimeConnection.ConnectionManagerID = connectionManager.ID;
                            }
                            break;
                        }
                        runtimeConnection.ConnectionManagerID = string.Empty;
                        break;
                    case "column":
                        if (strArray.Length != 5)
                            throw new ApplicationException(Res.DataFlowTaskPlus.InvalidColumnSetting);
                        // Column settings rename a column, so the value must be a non-empty
                        // string; name identifies the source property in the error.
                        if (value == null || string.IsNullOrEmpty((string) value))
                            throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidPropertyValue_1P, name));
                        SetColumn(runtimeItem, strArray[2], strArray[3], strArray[4], value);
                        break;
                    default:
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidSettingType_1P, strArray[1]));
                }

                //Force design refresh
                if (DataFlowDesigner == null)
                    continue;

                // Reports the change through the IComponentChangeService of the task host's site.
                // It then uses reflection to have the designer build a wrapper for the component
                // and recalculate its dirty state.
                var changeService = (IComponentChangeService)((TaskHost) Utils.GetProperty(DataFlowDesigner, "DtsContainer")).Site.GetService(
                    typeof (IComponentChangeService));
                changeService.OnComponentChanged(runtimeItem, null, null, null);
                var componentWrapper = DataFlowDesigner.GetType().InvokeMember(
                    "CreateComponentWrapper",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                    null,
                    DataFlowDesigner,
                    new object[] {runtimeItem});

                componentWrapper.GetType().InvokeMember("RecalculateIsDirty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, componentWrapper, new object[0]);
            }
        }

        /// <summary>
        /// type picks the collection: input columns of an input, output columns of an output, or
        /// external metadata columns of an output. item and column are resolved by Get, and the
        /// column is renamed to the value's string form.
        /// </summary>
        private void SetColumn(IDTSComponentMetaData100 component,
            string type, string item, string column, object value)
        {
            switch (type.ToLower())
            {
                case "input":
                    var runtimeInput = (IDTSInput100) Get(component.InputCollection, item, "input");
                    var inputColumn = (IDTSInputColumn100) Get(runtimeInput.InputColumnCollection, column, "column");
                    inputColumn.Name = value.ToString();
                    break;
                case "output":
                    var runtimeOutput = (IDTSOutput100) Get(component.OutputCollection, item, "output");
                    var outputColumn = (IDTSOutputColumn100) Get(runtimeOutput.OutputColumnCollection, column, "column");
                    outputColumn.Name = value.ToString();
                    break;
                case "external":
                    var runtimeOutput1 = (IDTSOutput100) Get(component.OutputCollection, item, "output");
                    var externalOutputColumn =
                        (IDTSExternalMetadataColumn100)
                        Get(runtimeOutput1.ExternalMetadataColumnCollection, column, "ExterlnalMetadataColumn");
                    externalOutputColumn.Name = value.ToString();
                    break;
                default:
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidColumnType_1P, type));
            }
        }

        /// <summary>
        /// Resolves index against a collection by reflection. Text that parses as an int calls the
        /// indexer get_Item, and anything else calls the GetObjectByName accessor, so a component
        /// named "12" is taken as index 12. Any failure becomes an ApplicationException naming type
        /// and index.
        /// </summary>
        private object Get(object comp, string index, string type)
        {
            object obj = null;
            try
            {
                if (int.TryParse(index, out var result))
                {
                    obj = comp.GetType().InvokeMember("get_Item", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, comp,
                        new object[] {result});
                }
                else
                {
                    obj = comp.GetType().InvokeMember("get_GetObjectByName", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, comp,
                        new object[] { index });
                }
            }
            catch (Exception)
            {
                throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidDataFlowItem_2P, type, index));
            }
            return obj;
        }
    }
}
