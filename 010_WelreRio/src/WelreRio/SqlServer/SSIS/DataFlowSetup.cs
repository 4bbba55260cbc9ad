/*
 * Applies the values of a script object's properties to the components of an SSIS data flow
 * pipeline. Set reads each property marked with DataFlowSettingAttribute and hands its value and
 * target paths to _SetupComponent. _SetupComponent parses each dot-separated path, finds the
 * component, and sets a custom property, a runtime connection's manager ID or a column name.
 * _GetItem resolves every path segment by numeric ID or by name through reflection. DataFlow, and
 * Connections for connection paths, must be assigned before Set is called; if DataFlowDesigner is
 * also set, the designer is told of each change and the component is revalidated.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Reflection;

    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;

    using WelreRio.SqlServer.SSIS.Attributes;

    class DataFlowSetup
    {
        #region Public Fields

        public IDTSPipeline90 DataFlow;
        public Connections Connections;
        /// <summary>
        /// Optional designer object reached only through reflection; when null, changes go to the
        /// metadata without designer notification or validation.
        /// </summary>
        public object DataFlowDesigner;

        #endregion

        #region Public Methods

        public void Set(
            object scriptObject)
        {
            // Passing false lets a custom type descriptor on the script object supply or alter the
            // property list.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(scriptObject, false);

            foreach (PropertyDescriptor pd in pdc)
            {
                DataFlowSettingAttribute attribute =
                   (DataFlowSettingAttribute)pd.Attributes[typeof(DataFlowSettingAttribute)];

                if (attribute != null)
                {
                    object value = pd.GetValue(scriptObject);
                    // One property can target several paths, and the same value is written to each
                    // of them.
                    _SetupComponent(pd.Name, attribute.List, value);
                }
            }
        }

        #endregion

        #region Private Methods

        private void _SetupComponent(
            string propName,
            string[] path, 
            object value)
        {
            for (int i = 0, len = path.Length; i < len; i++)
            {
                // Paths take the forms "Component.property.Name", "Component.connection.Name" or
                // "Component.column.Type.Parent.Column". For example, "12.property.Timeout" splits
                // into three parts: component ID 12, then custom property Timeout. Because the
                // path is split on dots, segment names cannot contain dots.
                string[] item = path[i].Split('.');

                // parse component ID if present
                int componentId = -1;
                if (!int.TryParse(item[0], out componentId))
                    componentId = -1;
                    
                IDTSComponentMetaData90 metaData =
                    (IDTSComponentMetaData90)_GetItem(DataFlow.ComponentMetaDataCollection, item[0], "component");

                // Lowering the case makes the setting kind keyword case-insensitive, so "Property"
                // and "property" match alike.
                switch (item[1].ToLower())
                {
                    case "property":
                        {
                            if (item.Length != 3)
                                throw new ApplicationException(Res.DataFlowTaskPlus.InvalidPropertySetting);

                            IDTSCustomProperty90 property =
                                (IDTSCustomProperty90)_GetItem(metaData.CustomPropertyCollection, item[2], "property");

                            property.Value = value;
                        }
                        break;
                    case "connection":
                        {
                            if (item.Length != 3)
                                throw new ApplicationException(Res.DataFlowTaskPlus.InvalidConnectionSetting);

                            IDTSRuntimeConnection90 metaConnection =
                                (IDTSRuntimeConnection90)_GetItem(metaData.RuntimeConnectionCollection, item[2], "connection");

                            // A null value detaches the runtime connection by clearing its manager
                            // ID; otherwise the value is used to look up a manager in Connections,
                            // and that manager's ID is stored.
                            if (value != null)
                            {
                                // The using block disposes the ConnectionManager wrapper as soon
                                // as its ID has been copied.
                                using (ConnectionManager connection = Connections[value])
                                    metaConnection.ConnectionManagerID = connection.ID;
                            }
                            else
                                metaConnection.ConnectionManagerID = string.Empty;
                        }
                        break;
                    case "column":
                        {
                            if (item.Length != 5)
                                throw new ApplicationException(Res.DataFlowTaskPlus.InvalidColumnSetting);
                            // Column settings rename columns, so an empty or null value is refused
                            // and the error names the script property.
                            if (value == null 
                                || string.IsNullOrEmpty((string)value))
                                throw new ApplicationException(
                                    string.Format(Res.DataFlowTaskPlus.InvalidPropertyValue_1P, propName));

                            _SetupColumn(metaData, item[2], item[3], item[4], value);
                        }
                        break;
                    default:
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidSettingType_1P, item[1]));
                }

                // The designer is notified once per path, right after that path's change, so a
                // property with several paths triggers several notifications and validations.
                if (DataFlowDesigner != null)
                {
                    var th = (TaskHost)WelreRio.SqlServer.SSIS.Utils.GetProperty(DataFlowDesigner, "PipelineTaskHost");
                    var changeService = (IComponentChangeService)((IServiceProvider)th.Site).GetService(typeof(IComponentChangeService));
                    // Passing null for the member and both values reports a general change to the
                    // component's metadata, not to one member.
                    changeService.OnComponentChanged(metaData, null, null, null);

                    // The designer wrapper for this component is fetched and validated by
                    // reflection, so a missing method shows up only at run time.
                    object dataFlowComponentUIWrapper =
                        DataFlowDesigner.GetType().InvokeMember(
                            "GetDesignerForComponent",
                            System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public,
                            null,
                            DataFlowDesigner,
                            new object[] { metaData }
                            );

                    dataFlowComponentUIWrapper.GetType().InvokeMember(
                        "ValidateComponent",
                        System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public,
                        null,
                        dataFlowComponentUIWrapper,
                        new object[] {}
                        );
                }
            }
        }

        private void _SetupColumn(
            IDTSComponentMetaData90 component,
            string columnType,
            string columnParent,
            string columnName,
            object columnValue)
        {
            // Only the column's name is changed; the type keyword is matched without regard to
            // case.
            switch (columnType.ToLower())
            {
                case "input":
                    {
                        IDTSInput90 input =
                            (IDTSInput90)_GetItem(component.InputCollection, columnParent, "input");

                        IDTSInputColumn90 column =
                            (IDTSInputColumn90)_GetItem(input.InputColumnCollection, columnName, "column");

                        column.Name = columnValue.ToString();
                    }
                    break;
                case "output":
                    {
                        IDTSOutput90 output =
                            (IDTSOutput90)_GetItem(component.OutputCollection, columnParent, "output");

                        IDTSOutputColumn90 column =
                            (IDTSOutputColumn90)_GetItem(output.OutputColumnCollection, columnName, "column");

                        column.Name = columnValue.ToString();
                    }
                    break;
                // This case renames the external metadata column of an output, which is separate
                // from the output's own columns.
                case "outputexternal":
                    {
                        IDTSOutput90 output =
                            (IDTSOutput90)_GetItem(component.OutputCollection, columnParent, "output");

                        IDTSExternalMetadataColumn90 column =
                            (IDTSExternalMetadataColumn90)_GetItem(output.ExternalMetadataColumnCollection, columnName, "external column");

                        column.Name = columnValue.ToString();
                    }
                    break;
                default:
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidColumnType_1P, columnType));
            }
        }

        private object _GetItem(
            object coll,
            string name,
            string description)
        {
            object item = null;

            try
            {
                int id = -1;
                // A name made only of digits is always treated as an ID. For example, "5" calls
                // GetObjectByID(5), while "Sort" reads Item["Sort"]. An object whose name is all
                // digits can therefore be reached only by its ID.
                if (int.TryParse(name, out id))
                    item = coll.GetType().InvokeMember(
                        "GetObjectByID", 
                        BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                        null,
                        coll, 
                        new object[] { id }
                        );
                else
                    item = coll.GetType().InvokeMember(
                        "Item", 
                        BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                        null,
                        coll, 
                        new object[] { name }
                        );
            }
            catch (Exception)
            {
                // Any failure in the lookup, including a reflection error, reaches the caller only
                // as this message built from the description and the name.
                throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidDataFlowItem_2P, description, name));
            }

            return item;
        }
        #endregion
    }
}
