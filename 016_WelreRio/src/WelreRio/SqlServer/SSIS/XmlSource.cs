/*
 * Defines an SSIS data-flow source adapter whose settings live as custom properties on the
 * component metadata. ProvideComponentProperties creates them plus an extra error output,
 * Initialize reattaches their type converters, and SetComponentProperty keeps the runtime
 * connections in step with the chosen source type. ReinitializeMetaData rebuilds the outputs from
 * the JSON held in the hidden Model property: it prefixes each output's columns with its MapPath,
 * shares columns between related outputs, then passes per-output column lists and a distinct union
 * for the error output to m_outputMapper and helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using WelreRio.SqlServer.SSIS.Attributes;
using LitJson;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using IDTSOutput100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100;
using DTSPersistState = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState;
using static WelreRio.SqlServer.SSIS.Utils;
using JsonReader = LitJson.JsonReader;
using Type = System.Type;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    [ComVisible(false)]
    [DataFlowDynamic]
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter,
        IconResource = "Xml.Source.Icon.ico", 
        LocalizationType = typeof(XmlSource),
        UITypeName = "WelreRio.SqlServer.SSIS.XmlSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XmlSource : DataFileSource
    {
        /// <summary>
        /// Created in the constructor; every property getter below reads through it, and the same
        /// instance is handed to XmlFileHelper.
        /// </summary>
        private ComponentHelper helper;

        #region SSIS Constructors

        public XmlSource() : base()
        {
            helper = new ComponentHelper(this);
            DataFileHelper = new XmlFileHelper(helper);
            // The namespace constant given here is the same one FillArrayPaths strips, and
            // "MapPath" is the property name GetMapPath reads.
            m_outputMapper = new cg(af.S.A.bme(1616486060), WelreRio.SqlServer.SSIS.Xml.DataReader.XmlSource.Consts.XmlNS, string.Empty, string.Empty, "MapPath", af.S.A.bme(1616481596), 250);
        }

        /// <summary>
        /// ModelProperty and ArrayXPathPropertyName hold the same text as nameof(Model) and the
        /// "ArrayXPath" literal used inline further down.
        /// </summary>
        public static class Consts
        {
            public const string FileExtension = ".xml";

            public const string ModelProperty = "Model";

            public const string ArrayXPathPropertyName = "ArrayXPath";
        }

        [Browsable(false)]
        public static string ComponentDescription => Res.XmlSource.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.XmlSource.DisplayName;

        #endregion

        #region Component Properties

        /// <summary>
        /// Each getter reads the current custom-property value on every access; the second argument
        /// is the default handed to GetPropertyValue (File here, 1 for MaxConcurrentReaders).
        /// </summary>
        internal DataFileSourceType SourceType =>
            helper.GetPropertyValue(nameof(SourceType), DataFileSourceType.File);

        internal string SourceVariable =>
            helper.GetPropertyAsString(nameof(SourceVariable));

        internal int MaxConcurrentReaders =>
            helper.GetPropertyValue(nameof(MaxConcurrentReaders), 1);

        internal string Model =>
            helper.GetPropertyAsString(nameof(Model));

        #endregion

        #region SSIS Events

        /// <summary>
        /// With no custom properties there is nothing to reattach, so only base.Initialize runs in
        /// that case.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            //return if component has no properties
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                //set a object reference to the current component
                helper.SetComponentObjectReference();

                //set the SourceType TypeConverter
                helper.GetProperty(nameof(SourceType)).TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

                //set the SourceVariable TypeConverter
                helper.GetProperty(nameof(SourceVariable)).TypeConverter = GetVariableEditor();

                //hide the Model property from the Properties window
                helper.GetProperty(nameof(Model)).Hide();

                // MaxConcurrentReaders is created here, with default 1, when GetProperty returns
                // null, so a collection that lacks it still gets it; the other three properties
                // are used without such a check.
                if (helper.GetProperty(nameof(MaxConcurrentReaders)) == null)
                    ComponentMetaData.CustomPropertyCollection.New(nameof(MaxConcurrentReaders), Res.DataFileSource.MaxConcurrentReadersDescription, 1);
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                // An ApplicationException is first reported as an error event with its message,
                // then surfaced to SSIS as an HRESULT exception.
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Model is hidden and marked CPET_NOTIFY, SourceVariable is marked CPET_NONE, and the
        /// extra output created at the end becomes the error output.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            ComponentMetaData.CustomPropertyCollection.New(nameof(SourceType), Res.XmlSource.SourceTypeDescription, DataFileSourceType.File)
                .TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(nameof(Model), Res.XmlSource.ModelDescription, "", DTSCustomPropertyExpressionType.CPET_NOTIFY).Hide();

            ComponentMetaData.CustomPropertyCollection.New(nameof(SourceVariable), Res.XmlSource.SourceVariableDescription, "", DTSCustomPropertyExpressionType.CPET_NONE)
                .TypeConverter = GetVariableEditor();

            //MaxConcurrentReaders
            ComponentMetaData.CustomPropertyCollection.New(nameof(MaxConcurrentReaders), Res.DataFileSource.MaxConcurrentReadersDescription, 1);

            // Create Error Output
            IDTSOutput100 inputDefinitionErrorOutput = ComponentMetaData.OutputCollection.New();
            inputDefinitionErrorOutput.Name = ErrorOutput.Name;
            // The name set above is the key ReinitializeMetaData uses for the union of all
            // columns.
            inputDefinitionErrorOutput.ExternalMetadataColumnCollection.IsUsed = true;
        }

        /// <summary>
        /// For SourceType, the side effects run before the base call at the end stores the new
        /// value; every other property goes straight to the base.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                case nameof(SourceType):
                    switch ((DataFileSourceType)propertyValue)
                    {
                        // File keeps or creates a single runtime connection and clears
                        // SourceVariable, while Variable removes every runtime connection.
                        case DataFileSourceType.File:
                            //set the first RuntimeConnection and set the ConnectionManagerID if not already set
                            if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                                helper.SetRuntimeConnection(RuntimeConnection.Name, Res.Connections.FileConnectionDescription);

                            // Calls the base directly, so this override is not re-entered for
                            // SourceVariable.
                            base.SetComponentProperty(nameof(SourceVariable), "");
                            break;

                        case DataFileSourceType.Variable:
                            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                            break;
                    }
                    break;

                default:
                    break;
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Extra checks run only when the base result is VS_ISVALID and the source type is
        /// Variable; both checks can fail together, each firing its own error.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus ret = base.Validate();
            if (ret != DTSValidationStatus.VS_ISVALID)
                return ret;

            switch (SourceType)
            {
                case DataFileSourceType.Variable:
                    //validate SourceVariable
                    if (string.IsNullOrWhiteSpace(SourceVariable))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.XmlSource.SourceVariableNotSelected);
                        ret = DTSValidationStatus.VS_ERROR;
                    }

                    //validate MaxConcurrentReaders
                    if (MaxConcurrentReaders < 1)
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.DataFileSource.InvalidMaxConcurentReaders_1P, 1));
                        ret = DTSValidationStatus.VS_ERROR;
                    }

                    break;

                default:
                    break;
            }

            return ret;
        }

        public override void ReinitializeMetaData()
        {
            #region # Enhance Outputs

            // GetModel parses the Model JSON again on each call, and the lists it returns are
            // changed in place below.
            List<XmlInputOutput> refreshInput = GetModel().Outputs;

            foreach (var input in refreshInput)
            {
                // A column "id" in an output whose MapPath is "root/item/" becomes "root/item/id".
                foreach (var column in input.Columns)
                    column.Name = GetMapPath(input.Properties) + column.Name;
            }

            // If given input row path is sub-path of other input row common path - attach its columns.
            for (int ct = refreshInput.Count - 1; ct >= 0; ct--)
            {
                var currentOutput = refreshInput[ct];
                // Takes columns from every other output that has no or an empty ArrayXPath, or
                // whose MapPath is a plain substring of this output's MapPath. With A (MapPath
                // "r/", no ArrayXPath) and B (MapPath "r/x/", with ArrayXPath), B gets A's columns
                // but A gets none of B's. Because outputs change in place from the last index
                // down, a lower-index output also picks up columns already appended to
                // higher-index outputs it matches.
                var otherColumns =
                    from a in refreshInput
                    where refreshInput.IndexOf(a) != ct
                    && ((GetArrayXPathProperty(a.Properties)?.Value?.ToString() ?? "") == "" || GetMapPath(currentOutput.Properties).Contains(GetMapPath(a.Properties)))
                    from a2 in a.Columns
                    select a2;
                currentOutput.Columns.AddRange(otherColumns);
            }

            // Outputs are sorted by ArrayXPath, a missing one counting as "", which fixes the
            // order in which they enter arrayColumns.
            var outputDefintions = refreshInput.Select(a => new InputDefinition()
            {
                Name = a.Name,
                Columns = a.Columns,
                Properties = a.Properties,
                HasSideEffects = true
            }).OrderBy(a => a.Properties.SingleOrDefault(b => b.Name == "ArrayXPath")?.Value ?? "")
              .ToList();

            #endregion

            #region # Refresh

            Dictionary<string, string> arrayPath = new Dictionary<string, string>();

            // OrderedDictionary keeps insertion order, so outputs stay in the sorted order with
            // the error output added last.
            OrderedDictionary arrayColumns = new OrderedDictionary();
            ArrayList unionColumns = new ArrayList();

            foreach (var o in outputDefintions)
            {
                var columns = new ArrayList();

                foreach (var c in o.Columns)
                    columns.Add(c);

                arrayColumns[o.Name] = columns;
                unionColumns.AddRange(columns);
            }

            // Distinct compares the column objects themselves, so a column shared through AddRange
            // above is the same instance and appears once in the error output's list.
            unionColumns = new ArrayList(unionColumns.ToArray().Distinct().ToList());

            // Runs before the error output is added, so that output gets no arrayPath entry.
            FillArrayPaths(arrayColumns, arrayPath);

            //add error output
            arrayColumns[ErrorOutput.Name] = unionColumns;

            // The map returned here is stored in helper.RenamedOutputs before RefreshOutputColumns
            // is called with the same column lists.
            Dictionary<string, string> oldValueAndNewOutputMap = m_outputMapper.RenameOrCreateMissingArrayOutputs(arrayColumns.Keys.Cast<string>().ToList(), ComponentMetaData.OutputCollection);

            //store original arrayPaths a.k.a. names in newly created properties on outputs
            m_outputMapper.StoreOriginalArrayPathsAsCustomOutputProperty(arrayPath, ComponentMetaData.OutputCollection);

            helper.RenamedOutputs = oldValueAndNewOutputMap;
            helper.RefreshOutputColumns(arrayColumns);

            #endregion
        }

        /// <summary>
        /// Returns null when absent; the caller treats null and empty values alike as no array
        /// path.
        /// </summary>
        PropertyDefinition GetArrayXPathProperty(List<PropertyDefinition> a)
        {
            return a.FirstOrDefault(b => b.Name == "ArrayXPath");
        }

        string GetMapPath(List<PropertyDefinition> a)
        {
            // Throws when an output has no MapPath property or its value is null.
            return a.FirstOrDefault(b => b.Name == "MapPath").Value.ToString();
        }

        void FillArrayPaths(OrderedDictionary arrayColumns, Dictionary<string, string> arrayPaths)
        {
            foreach (DictionaryEntry entry in arrayColumns)
            {
                string arrayPath = (string)entry.Key;

                // Each output name is kept as the key; characters matching ValidXPath and the
                // namespace text are both replaced by the string also given to m_outputMapper.
                arrayPaths[arrayPath] = System.Text.RegularExpressions.Regex
                    .Replace(arrayPath, WelreRio.SqlServer.SSIS.Xml.DataReader.XmlSource.Consts.ValidXPath, af.S.A.bme(1616486060))
                    .Replace(WelreRio.SqlServer.SSIS.Xml.DataReader.XmlSource.Consts.XmlNS, af.S.A.bme(1616486060));

            }
        }

        #endregion

        #region Model

        private cg m_outputMapper;

        internal sealed class XmlReaderModel
        {
            public List<XmlInputOutput> Outputs { get; set; }
            public string Xsd { get; set; }

            public static XmlReaderModel Parse(string json)
            {
                // SkipNonMembers lets JSON carrying extra fields still parse; GetModel makes the
                // same call on the Model property.
                return JsonMapper.ToObject<XmlReaderModel>(new JsonReader(json) { SkipNonMembers = true });
            }
        }

        private XmlReaderModel GetModel()
        {
            return JsonMapper.ToObject<XmlReaderModel>(new JsonReader(Model) { SkipNonMembers = true });
        }

        #endregion

    }
}
