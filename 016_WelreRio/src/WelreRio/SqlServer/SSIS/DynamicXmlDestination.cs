/*
 * Builds an XSD from the mapped columns of every attached input, converts it into a schema model,
 * stores that model in a custom property and then runs the base composite destination setup.
 * GetMappedName resolves the name an input column maps to, with special handling for array
 * elements and for columns that come from source outputs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using WelreRio.SqlServer.SSIS.XsdProvider;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed class DynamicXmlDestination : DataFlowTaskPlus.DynamicCompositeDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.XmlDestination";

            HashSet<string> uniqueMappings = new HashSet<string>();

            public DynamicXmlDestination(
                MainPipe component, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log,
                DataFlowTaskPlus.DynamicComponentProperties properties)
                    : base(component, connections, variableDispenser, events, log, properties)
            {
            }

            /// <summary>
            /// Setup
            /// </summary>
            public override void Setup()
            {
                // Build schema definition
                SchemaNode schemaRoot = new SchemaNode
                {
                    name = XmlFileHelper.Consts.XmlRootNodeName,
                    fields = new List<SchemaNode>()
                };

                // Find IN proxies
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    // Detached inputs have no virtual columns to map and are skipped.
                    if (!input.IsAttached) continue;

                    DataFlowTaskPlus.DynamicComponent.SourceInfoEventArgs args = new DataFlowTaskPlus.DynamicComponent.SourceInfoEventArgs(input.ID);
                    // Raised once per input, before that input's virtual columns are read.
                    OnSourceInfo(args);
                    foreach (IDTSVirtualInputColumn100 col in input.GetVirtualInput().VirtualInputColumnCollection)
                    {
                        string mappedName = GetMappedColumn(col.Name);

                        // Columns without a mapping are left out of the schema.
                        if (string.IsNullOrWhiteSpace(mappedName))
                            continue;

                        BaseFileHelper.AddColumnToSchema(schemaRoot, false, mappedName, col.DataType.ToString(), col.Length, col.Precision, col.Scale);
                    }
                }

                List<SchemaNode> fields = schemaRoot.fields;

                // Transform XsdSchema to non attribute xml notation
                XmlFileHelper.TransformNodes(fields);

                SchemaNode schemaToUse = null;
                // One top-level field with child fields becomes the root itself; anything else,
                // such as two top-level fields or a single plain field, is wrapped in a node named
                // XmlFragment.
                if (fields.Count == 1 && fields[0].fields != null)
                    schemaToUse = fields[0]; // single element
                else
                {
                    schemaToUse = new SchemaNode();
                    schemaToUse.name = "XmlFragment";
                    schemaToUse.fields = fields;
                }

                var convertor = new ComponentSchemaToXsd();
                XmlSchema xmlSchema = convertor.Convert(schemaToUse);

                XsdSchemaImporter processor = new XsdSchemaImporter(false);
                processor.LocaleId = ComponentMetaData.LocaleID;
                processor.Mode = ComponentMode.Destination;
                processor.ImportXsdSchema(xmlSchema, string.Empty);

                // The imported model is stored in the SchemaModel custom property before
                // base.Setup runs.
                ExtensionMethods.FindByName(ComponentMetaData.CustomPropertyCollection, XmlFileHelper.Consts.SchemaModel).Value = processor.Model;

                base.Setup();
            }

            protected override string GetMappedName(IDTSInput100 input, string colName)
            {
                IDTSExternalMetadataColumnCollection100 eCols = input.ExternalMetadataColumnCollection;

                // When the input's only external column is the well-known array element, a name
                // matching the last virtual input column maps to that element.
                if (eCols.Count == 1
                    && eCols[0].Name == DynamicXmlSource.Consts.WellKnownArrayElementName)
                {
                    var virtualInput = input.GetVirtualInput();
                    var col = virtualInput.VirtualInputColumnCollection[virtualInput.VirtualInputColumnCollection.Count - 1];

                    if (col.Name == colName)
                        return DynamicXmlSource.Consts.WellKnownArrayElementName;
                }

                // Support usage of source results as output
                string mappedCol = ComponentHelper.GetLastTwoColumnNameParts(GetMappedColumn(colName));
                // Example: for input "Orders" and last two name parts "Items_Id", the lookup key
                // is "Output_Orders_OutputOrders_Items_Id", since {0} fills in the input name
                // twice.
                if (mappedCol != null)
                {
                    return GetMappedColumn(
                        string.Format("Output_{0}_Output{0}_{1}", input.Name, mappedCol));
                }

                // Reached when neither the array-element case nor the source-output case applies.
                return base.GetMappedName(input, colName);
            }
        }
    }
}
