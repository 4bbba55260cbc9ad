/*
 * Copies settings from an object onto components of an SSIS pipeline. Each property marked with
 * DataFlowSettingAttribute lists dot-separated targets of the form component.kind.rest, where kind
 * is property, connection or column. The value is written to a custom property, a runtime
 * connection's manager ID, or a column name, and every malformed target or failed lookup ends in
 * an ApplicationException. When DataFlowDesigner is set, each change is also reported to the
 * designer so it refreshes its display.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DataFlowSetup
    {
        /// <summary>
        /// Looked up by the setting value to turn a connection reference into a connection manager
        /// ID.
        /// </summary>
        public Connections Connections;
        public IDTSPipeline100 DataFlow;
        /// <summary>
        /// Optional; when not null, it is accessed by reflection for its TaskHost property and its
        /// GetComponentEditor method.
        /// </summary>
        public object DataFlowDesigner;

        public DataFlowSetup()
        {
        }

        /// <summary>
        /// Only properties with DataFlowSettingAttribute are applied, and each of them may target
        /// several components through its List.
        /// </summary>
        public void Set(object item)
        {
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(item, false))
            {
                DataFlowSettingAttribute attribute =
                    (DataFlowSettingAttribute)descriptor.Attributes[typeof(DataFlowSettingAttribute)];
                if (attribute != null)
                {
                    object propertyValue = descriptor.GetValue(item);
                    Set(descriptor.Name, attribute.List, propertyValue);
                }
            }
        }

        /// <summary>
        /// Handles each target in turn. For example, "0.property.BatchSize" sets the custom
        /// property BatchSize on the component at index 0. Because the split is on '.', no part of
        /// a target can itself contain a dot.
        /// </summary>
        private void Set(string propertyName, string[] dataflowValues, object value)
        {
            for (int index = 0, count = dataflowValues.Length; index < count; index++)
            {
                string[] settingParts = dataflowValues[index].Split(new char[] { '.' });
                IDTSComponentMetaData100 metaData = (IDTSComponentMetaData100)GetItem(DataFlow.ComponentMetaDataCollection, settingParts[0], "DataFlowComponent");
                // The kind is compared in lower case, so "Property" and "property" are treated
                // alike.
                switch (settingParts[1].ToLower())
                {
                    case "property":
                        if (settingParts.Length != 3)
                        {
                            throw new ApplicationException(Res.DataFlowTaskPlus.InvalidPropertySetting);
                        }
                        ((IDTSCustomProperty100)GetItem(metaData.CustomPropertyCollection, settingParts[2], "property")).Value = value;
                        break;

                    case "connection":
                        if (settingParts.Length != 3)
                        {
                            throw new ApplicationException(Res.DataFlowTaskPlus.InvalidConnectionSetting);
                        }
                        IDTSRuntimeConnection100 connection = (IDTSRuntimeConnection100)GetItem(metaData.RuntimeConnectionCollection, settingParts[2], "connection");
                        // A null value clears the connection's manager ID instead of looking up a
                        // manager.
                        if (value != null)
                        {
                            // Only the manager's ID is copied onto the runtime connection before
                            // the manager is disposed.
                            using (ConnectionManager manager = this.Connections[value])
                            {
                                connection.ConnectionManagerID = manager.ID;
                            }
                        }
                        else
                        {
                            connection.ConnectionManagerID = string.Empty;
                        }
                        break;

                    case "column":
                        // Column targets need five parts: component, "column",
                        // input/output/output_ex, the input or output reference, and the column
                        // reference.
                        if (settingParts.Length != 5)
                        {
                            throw new ApplicationException(Res.DataFlowTaskPlus.InvalidColumnSetting);
                        }
                        // A column can only be renamed to a non-empty string.
                        if ((value == null) || string.IsNullOrEmpty((string)value))
                        {
                            throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidPropertyValue_1P, propertyName));
                        }
                        this.SetColumn(metaData, settingParts[2], settingParts[3], settingParts[4], value);
                        break;

                    default:
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidSettingType_1P, settingParts[1]));
                }

                // Runs after each target, so the designer is notified once for every component
                // changed.
                if (this.DataFlowDesigner != null)
                {
                    ((IComponentChangeService)((TaskHost)Utils.GetProperty(this.DataFlowDesigner, "TaskHost")).Site.GetService(typeof(IComponentChangeService))).OnComponentChanged(metaData, null, null, null);
                    object editor = this.DataFlowDesigner.GetType().InvokeMember("GetComponentEditor", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, this.DataFlowDesigner, new object[] { metaData });
                    editor.GetType().InvokeMember("SyncPropertiesToDisplay", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, editor, new object[0]);
                }
            }
        }

        /// <summary>
        /// Renames the column found by itemRef and columnName; output_ex reaches the output's
        /// external metadata columns instead of its output columns.
        /// </summary>
        private void SetColumn(IDTSComponentMetaData100 metadata, string itemType, string itemRef, string columnName, object columnValue)
        {
            switch (itemType.ToLower())
            {
                case "input":
                    IDTSInput100 input = (IDTSInput100)GetItem(metadata.InputCollection, itemRef, "input");
                    ((IDTSInputColumn100)GetItem(input.InputColumnCollection, columnName, "column")).Name = columnValue.ToString();
                    return;

                case "output":
                    IDTSOutput100 output = (IDTSOutput100)GetItem(metadata.OutputCollection, itemRef, "output");
                    ((IDTSOutputColumn100)GetItem(output.OutputColumnCollection, columnName, "column")).Name = columnValue.ToString();
                    return;

                case "output_ex":
                    IDTSOutput100 externalOutput = (IDTSOutput100)GetItem(metadata.OutputCollection, itemRef, "output");
                    ((IDTSExternalMetadataColumn100)GetItem(externalOutput.ExternalMetadataColumnCollection, columnName, "ExternalColumn")).Name = columnValue.ToString();
                    return;

                default:
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidColumnType_1P, itemType));
            }
        }

        /// <summary>
        /// A reference that parses as an integer is always used as a collection index, never as an
        /// ID; any other text is passed to GetObjectByID. Any failure in either lookup becomes an
        /// ApplicationException naming propertyName and the reference.
        /// </summary>
        private object GetItem(object collection, string itemIndexOrID, string propertyName)
        {
            object item = null;
            try
            {
                int index = -1;
                if (int.TryParse(itemIndexOrID, out index))
                {
                    item = collection.GetType().InvokeMember("Item", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, collection, new object[] { index });
                }
                else
                {
                    item = collection.GetType().InvokeMember("GetObjectByID", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, collection, new object[] { itemIndexOrID });
                }
            }
            catch (Exception)
            {
                throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidDataFlowItem_2P, propertyName, itemIndexOrID));
            }
            return item;
        }
    }
}
