/*
 * Wraps an XML source adapter and an XML destination so a dynamic data flow can build their
 * columns and schema at run time. The source creates the adapter by reflection and writes this
 * wrapper's metadata, variable dispenser and error support into its private fields. Its Setup runs
 * the adapter's PreExecute to load a DataSet, then builds regular and error output columns for
 * each output from the DataTable with the same table name. The destination's Setup turns its
 * mapped input columns into a schema tree, converts it to XSD and stores the imported model in the
 * XSDModel property before calling base.Setup. GetMappedName resolves an input column to its
 * destination name.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Runtime = Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ComponentMetaData = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100;
using System.Data;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo
    {
        #region Support classes

        internal static class Consts
        {
            public const string TaskCategoryGuid = "43AB3286-A5A7-4115-B091-C3127AA23AB3";
        }
        #endregion
        #region Shared code for source

        internal sealed class DynamicXmlSource : DynamicDbSource
        {
            /// <summary>
            /// Holds the same type name that the constructor loads.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.XmlSourceAdapter, Microsoft.SqlServer.XmlSrc";

            // Source 
            private PipelineComponent sourceComponent;

            public DynamicXmlSource(MainPipe pipeWrapper, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties componentProperties)
                : base(pipeWrapper, connections, dispenser, events, log, componentProperties)
            {
                // Only a public parameterless instance constructor is looked up.
                ConstructorInfo ctor = Utils.GetSsisType("Microsoft.SqlServer.Dts.Pipeline.XmlSourceAdapter, Microsoft.SqlServer.XmlSrc").GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);
                sourceComponent = (PipelineComponent)ctor.Invoke(new object[] { });

                // The adapter's private fields are written directly, so later reflective calls
                // such as PreExecute and InferMetaData run against this wrapper's metadata,
                // dispenser and error support.
                Utils.SetField(sourceComponent, "m_metaData", ComponentMetaData);
                Utils.SetField(sourceComponent, "m_tm", dispenser);
                Utils.SetField(sourceComponent, "m_errorSupport", ErrorSupport);
            }

            public override void Setup()
            {
                RemoveThunk();

                DataSet xmlData = ExtractXmlData();

                // Each pass handles one output together with the error output that shares its
                // table name, so both get the same columns from one DataTable.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // Find corresponding DataTable
                    string xmlNodeName = (string)output.CustomPropertyCollection[XmlFileHelper.TableName].Value;

                    // Find the error out of our dataset
                    IDTSOutput100 errorOut = null;
                    foreach (IDTSOutput100 eo in ComponentMetaData.OutputCollection)
                    {
                        // The match needs both the same table name and the error flag, so the
                        // regular output with that name is passed over.
                        if ((string)eo.CustomPropertyCollection[XmlFileHelper.TableName].Value == xmlNodeName
                            && eo.IsErrorOut)
                        {
                            errorOut = eo;
                            break;
                        }
                    }

                    // Find xml source table
                    DataTable xmlDataTable = null;
                    foreach (DataTable xmlDataTable1 in xmlData.Tables)
                    {
                        // Tables are matched on the TableName extended property, not on
                        // DataTable.TableName.
                        if ((string)xmlDataTable1.ExtendedProperties[XmlFileHelper.TableName] == xmlNodeName)
                        {
                            xmlDataTable = xmlDataTable1;
                            break;
                        }
                    }

                    // If xml source table does not exist, something went terrible wrong. This is internal
                    // error as validation task should be checking for such anomalies.
                    if (xmlDataTable == null)
                        throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, xmlNodeName));

                    // Only the regular output's list of new column names is kept; the error
                    // output's list is dropped.
                    ArrayList outputFields = CreateOutput(output, false, xmlDataTable);
                    CreateOutput(errorOut, true, xmlDataTable);
                    // The source columns are registered under the regular output's ID, after
                    // FilterSource has been applied to the new names.
                    SetSourceColumns(output.ID, FilterSource(outputFields.ToArray()));
                }
            }

            private DataSet ExtractXmlData()
            {
                // PreExecute is non-public, so it is called through reflection; the DataSet it
                // loads is then read from the adapter's private m_xmlDataSet field.
                sourceComponent.GetType().InvokeMember("PreExecute", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, sourceComponent, new object[] { });
                return (DataSet)Utils.GetField(sourceComponent, "m_xmlDataSet");
            }

            /// <summary>
            /// Adds an output column and a matching external metadata column for each DataTable
            /// column not yet present, and returns the names it added.
            /// </summary>
            private ArrayList CreateOutput(IDTSOutput100 output, bool isError, DataTable outputMetadata)
            {
                ArrayList result = new ArrayList();

                if (isError)
                {
                    // The error flag is cleared while columns are added and set again at the end,
                    // so the output comes back flagged as an error output.
                    output.IsErrorOut = false;
                }

                // Lookups use column names, so a column that already exists is skipped and running
                // Setup again adds no duplicates.
                Hashtable existingColumns = GetExistingColumns(output.OutputColumnCollection);

                // For each column in metadata, create corresponding output column
                foreach (DataColumn column in outputMetadata.Columns)
                {
                    // Skip existing columns
                    if (existingColumns.Contains(column.ColumnName))
                        continue;

                    // Skip classification column
                    if (column.ColumnName.Equals("Classification", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // The output column and its external metadata column both take the DataTable
                    // column's name, keeping the two in step.
                    IDTSOutputColumn100 newOutputColumn = output.OutputColumnCollection.New();
                    newOutputColumn.Name = column.ColumnName;

                    // Create corresponding external metadata column.
                    IDTSExternalMetadataColumn100 exm = output.ExternalMetadataColumnCollection.New();
                    exm.Name = column.ColumnName;
                    if (isError)
                    {
                        // On the error output, external metadata columns are DT_NTEXT instead of
                        // having their properties generated from the DataTable column.
                        exm.DataType = DataType.DT_NTEXT;
                    }
                    else
                    {
                        // IDTSExternalMetadataColumn100 override XmlSourceAdapter.GenerateExternalMetadataProperties
                        sourceComponent.GetType().InvokeMember("GenerateExternalMetadataProperties", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, sourceComponent, new object[] { column, exm, newOutputColumn });
                    }
                    // IDTSOutputColumn100 override XmlSourceAdapter.InferMetaData
                    sourceComponent.GetType().InvokeMember("InferMetaData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, sourceComponent, new object[] { exm, newOutputColumn });
                    // Extended output columns with error rows disposition
                    if (!isError)
                    {
                        // On regular outputs, a conversion error or a truncation fails the
                        // component.
                        newOutputColumn.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                        newOutputColumn.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                        newOutputColumn.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                    }

                    // Called for each new column right after its properties are set.
                    OnColumnAdded(output.Name, newOutputColumn);

                    result.Add(column.ColumnName);
                }

                if (isError)
                {
                    output.IsErrorOut = true;
                }

                return result;
            }
        }
        #endregion
        #region Shared code for destination

        internal sealed partial class DynamicXmlDestination : DynamicCompositeDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.XmlDestination";

            private HashSet<string> mappedColumns = new HashSet<string>();

            public DynamicXmlDestination(MainPipe pipeWrapper, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties componentProperties)
                        : base(pipeWrapper, connections, dispenser, events, log, componentProperties)
            {
            }

            public override void Setup()
            {
                // Collects one schema node per mapped input column under a temporary
                // RelationalData node; its children are used below.
                SchemaNode sn = new SchemaNode() { name = "RelationalData", fields = new List<SchemaNode>() };

                // Track column types
                foreach (IDTSInput100 inputFieldCollection in ComponentMetaData.InputCollection)
                {
                    // Detached inputs add nothing to the schema.
                    if (!inputFieldCollection.IsAttached)
                        continue;

                    // The event args carry the input's ID, and handlers are expected to fill
                    // SourceClsid, which is read right after.
                    SourceInfoEventArgs e = new SourceInfoEventArgs(inputFieldCollection.ID);
                    OnSourceInfo(e);
                    bool isXmlDocument = e.SourceClsid.StartsWith("{2C189B2A-52FB-60A5-AAA0-FEDFBAB341A5}");

                    foreach (IDTSVirtualInputColumn100 input in inputFieldCollection.GetVirtualInput().VirtualInputColumnCollection)
                    {
                        string column = GetMappedColumn(input.Name);

                        // Columns with a blank mapping are left out of the schema; the others pass
                        // their SSIS type name, length, precision and scale.
                        if (!string.IsNullOrWhiteSpace(column))
                        {
                            BaseFileHelper.AddColumnToSchema(sn, false, column, input.DataType.ToString(),
                                input.Length, input.Precision, input.Scale);
                        }
                    }
                }

                List<SchemaNode> records = sn.fields;
                // records is read after this call, so any reshaping has to happen on this same
                // list.
                XmlFileHelper.TransformNodes(records);

                // Wrap in root node if we have more than one node
                SchemaNode root = null;
                // A single node that has children becomes the root itself; two record nodes, or
                // one node with no children, are wrapped under a new RelationalData root.
                if (records.Count == 1 && records[0].fields != null)
                {
                    root = records[0];
                }
                else
                {
                    root = new SchemaNode();

                    root.name = "RelationalData";
                    root.fields = records;
                }

                ComponentSchemaToXsd componentSchemaToXsd = new ComponentSchemaToXsd();

                XmlSchema schema = componentSchemaToXsd.Convert(root);
                // The importer runs in destination mode with the component's locale, and the
                // schema is imported with an empty string as the second argument.
                XsdSchemaImporter schemaImporter = new XsdSchemaImporter(false);
                schemaImporter.LocaleId = ComponentMetaData.LocaleID;
                schemaImporter.Mode = ComponentMode.Destination;
                schemaImporter.ImportXsdSchema(schema, string.Empty);

                // The model is stored before base.Setup runs, so the base class sees it.
                ComponentMetaData.CustomPropertyCollection.FindByName("XSDModel").Value = schemaImporter.Model;

                base.Setup();
            }

            /// <summary>
            /// Maps an input column name (df) to its destination name, trying the whole-document
            /// case first, then a name built from the input's name, then the base mapping.
            /// </summary>
            protected override string GetMappedName(IDTSInput100 input, string df)
            {
                IDTSExternalMetadataColumnCollection100 emc = input.ExternalMetadataColumnCollection;

                // When the only external column is the document column, the input's last virtual
                // column maps to it; any other column falls through to the rules below.
                if (emc.Count == 1 && emc[0].Name == XmlCommon.DocumentColumnName)
                {
                    IDTSVirtualInputColumnCollection100 vicc = input.GetVirtualInput().VirtualInputColumnCollection;
                    if (vicc[vicc.Count - 1].Name == df)
                    {
                        return XmlCommon.DocumentColumnName;
                    }
                }

                // If the mapped name yields two final parts, a second lookup is done with a key
                // built from the input name, the separator and those parts; if it yields null, the
                // base mapping is used.
                string gl = ComponentHelper.GetLastTwoColumnNameParts(GetMappedColumn(df));

                if (gl != null)
                {
                    return GetMappedColumn(string.Format("{0}" + DynamicComponentProperties.ColumnNameSeparator + "{1}",
                        input.Name, gl));
                }

                return base.GetMappedName(input, df);
            }
        }
        #endregion
    }
}
