/*
 * Turns rows from one or more SSIS inputs into a single XML document whose shape comes from an XSD
 * carried in a JSON model. PreExecute expands the XSD into a template document, opens a writer on
 * a file or on a stream behind a variable, builds one InputProcessor for each indexed input, and
 * starts a background thread that walks the template. ProcessInput only queues buffers. The
 * walking thread pulls rows from the processors: a child processor writes the element it owns once
 * per row, and leaf values and attributes come from mapped columns or from value bindings. Errors
 * raised on that thread are kept in a shared field and rethrown on the pipeline thread.
 * PostExecute finishes the document and, when the XML was buffered in memory, copies it into a
 * string variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Threading;
using System.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using RuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using PipelineWrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Task = System.Threading.Tasks.Task;
using Microsoft.Xml.XMLGen;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Destination adapter whose design-time editor is the XmlDestinationUI type named here. Most
    /// of the state below (writer, processors, root processor, error) lives for one execution, from
    /// PreExecute to PostExecute.
    /// </summary>
    [DtsPipelineComponent(
        LocalizationType = typeof(XmlDestination),
        ComponentType = ComponentType.DestinationAdapter,
        UITypeName = "WelreRio.SqlServer.SSIS.XmlDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        IconResource = "Xml.Destination.Icon.ico")]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XmlDestination : PipelineComponentEx
    {
        /// <summary>
        /// Names of custom properties, the root input, the runtime connection and XML markers.
        /// Design-time and run-time code both use these, so they read and write the same keys.
        /// </summary>
        public static class Consts
        {
            /// <summary>
            /// Name of the input that ProvideComponentProperties creates. PreExecute also looks for
            /// an unattached input with this name, and Validate accepts it even when it has no
            /// columns.
            /// </summary>
            public const string RootInputName = "Root";

            /// <summary>
            /// Name of the runtime connection. AcquireConnections reads the file path from the
            /// connection manager attached under this name.
            /// </summary>
            public const string FileConnection = "FILE";

            /// <summary>
            /// Per-input property holding the path within the model. PreExecute turns it into the
            /// CompositePath that decides which processor is parent and which is child.
            /// </summary>
            public const string ArrayPathPropertyName = "ArrayPath";
            public const string ArrayPathPropertyDescription = "The path to the array element within the model";

            /// <summary>
            /// Per-input property holding the schema XPath of the repeated element. A processor
            /// takes over the template element whose XPath equals this value, and
            /// ReinitializeMetaData sorts inputs by it.
            /// </summary>
            public const string ArrayXPathPropertyName = "ArrayXPath";
            public const string ArrayXPathPropertyDescription = "The path to the array element within the XML document";

            /// <summary>
            /// Boolean per-input property. When it is true, the element at the input's ArrayXPath
            /// is written without its own start and end tags, but its children are still written.
            /// </summary>
            public const string ArrayGroupPropertyName = "ArrayGroup";
            public const string ArrayGroupPropertyDescription = "Specify that the corresponding element is group";

            /// <summary>
            /// Property on each external metadata column that names the element or attribute the
            /// column fills.
            /// </summary>
            public const string XPathPropertyName = "XPath";
            public const string XPathPropertyDescription = "XPath of corresponding XML element";

            /// <summary>
            /// Placeholder and replacement passed together to CompositePath.GetArrayElementPath
            /// when PreExecute reads ArrayPath.
            /// </summary>
            public const string ArrayPlaceholder = ".{}.";
            public const string ArrayPlaceholderReplacement = "_{}_";

            public const string DestinationTypeProperty = "DestinationType";
            public const string DestinationVariableProperty = "DestinationVariable";
            public const string ModelProperty = "Model";
            public const string FileEncodingProperty = "FileEncoding";
            public const string DateTimeFormatProperty = "DateTimeFormat";
            public const string NamespacesProperty = "Namespaces";
            /// <summary>
            /// Property name that Initialize replaces with IndentedProperty, carrying its value
            /// over.
            /// </summary>
            public const string IdentPropertyWrong = "Ident";
            public const string IndentedProperty = "Indented";
            public const string NoNullsProperty = "NoNulls";
            public const string NoXmlDeclarationProperty = "NoDeclaration";
            /// <summary>
            /// Local name of the XML Schema instance nil attribute that CreateNode adds to null
            /// elements when NoNulls is on.
            /// </summary>
            public const string XmlNullValue = "nil";
            public const string MaxOccursUnbounded = "unbounded";
        }

        /// <summary>
        /// Where the XML goes. File uses the FILE runtime connection; Variable writes to a stream
        /// tied to the package variable named in DestinationVariable.
        /// </summary>
        public enum XmlDestinationType
        {
            File,
            Variable,
        }

        /// <summary>
        /// Destination column metadata plus the XPath read from the column's XPath property. The
        /// XPath is null when that property is absent.
        /// </summary>
        internal sealed class DestinationColumnInfoMapped : WelreRio.MongoDb.DestinationColumnInfo
        {
            public DestinationColumnInfoMapped()
            {
            }

            public string XPath { get; set; }
        }

        /// <summary>
        /// Writes the part of the template owned by one input. All processors share the same
        /// template, writer and group map. A processor whose XPath matches a template element
        /// writes that element once per row of its input, and recursion hands nested elements on to
        /// its own child processors.
        /// </summary>
        internal sealed class InputProcessor : CompositeInputProcessor
        {
            /// <summary>
            /// Holds only the input columns bound to external metadata columns; they are matched to
            /// template elements and attributes by XPath.
            /// </summary>
            private readonly List<DestinationColumnInfoMapped> m_destColsMapped;
            private readonly string m_dataTimeFormat;
            private readonly XDocument m_templateDocument;
            private readonly XmlWriter m_writer;
            private readonly IFormatProvider m_provider;
            /// <summary>
            /// Schema XPath of the template element this processor repeats. It is empty for the
            /// root processor that PreExecute creates when no input has an empty path.
            /// </summary>
            private readonly string m_xpath;
            /// <summary>
            /// Model path of the input. An empty path marks the root, and the immediate-predecessor
            /// relation between two paths decides parent and child.
            /// </summary>
            private readonly CompositePath m_path;

            /// <summary>
            /// Caches keyed by template element instance. The template does not change during a
            /// run, so each lookup is computed once per element and reused for every row.
            /// </summary>
            private Dictionary<XElement, string> m_textsCache = new Dictionary<XElement, string>();
            private Dictionary<XElement, List<DestinationColumnInfoMapped>> m_colListCache = new Dictionary<XElement, List<DestinationColumnInfoMapped>>();
            private Dictionary<XElement, DestinationColumnInfoMapped> m_colSingleCache = new Dictionary<XElement, DestinationColumnInfoMapped>();
            private Dictionary<XElement, List<DestinationColumnInfoMapped>> m_colAttributeListCache = new Dictionary<XElement, List<DestinationColumnInfoMapped>>();
            /// <summary>
            /// When true, a null value gives the empty element an xsi:nil attribute.
            /// </summary>
            private readonly bool m_noNulls;
            private readonly ValueBindingContainer m_valueBindingContainer;
            /// <summary>
            /// Whether the input has a data path. Only attached processors go into the processors
            /// map and receive buffers.
            /// </summary>
            private readonly bool m_isAttached;
            /// <summary>
            /// Set after construction. PreExecute hands one shared dictionary, keyed by the
            /// ArrayXPath of group inputs, to the root and to every processor in the map.
            /// </summary>
            private Dictionary<string, bool> m_groupElements;

            /// <summary>
            /// Stores the shared template, writer and settings. GroupElements must be assigned
            /// before any write, because WriteTransforRecords reads its Count.
            /// </summary>
            public InputProcessor(
                string xpath,
                CompositePath path,
                List<DestinationColumnInfoMapped> destColsMapped,
                string dataTimeFormat,
                XDocument templateDocument,
                XmlWriter writer,
                IFormatProvider provider,
                bool noNulls,
                ValueBindingContainer valueBindingContainer,
                bool isAttached)
            {
                m_destColsMapped = destColsMapped;
                m_dataTimeFormat = dataTimeFormat;
                m_templateDocument = templateDocument;
                m_writer = writer;
                m_provider = provider;
                m_xpath = xpath;
                m_path = path;
                m_noNulls = noNulls;
                m_valueBindingContainer = valueBindingContainer;
                m_isAttached = isAttached;
            }

            /// <summary>
            /// A processor is the parent of another when its model path is the immediate
            /// predecessor of the other's path; the composite base uses this to link nested inputs.
            /// The cast throws if it is given a processor of another type.
            /// </summary>
            protected override bool IsParentOf(CompositeProcessor p)
            {
                var other = (InputProcessor)p;
                return m_path.IsImmediatePredecessorOf(other.m_path);
            }

            public XDocument TemplateDocument { get { return m_templateDocument; } }

            /// <summary>
            /// True when the model path has no items; PreExecute makes such a processor the root.
            /// </summary>
            public bool IsRoot { get { return !m_path.Items.Any(); } }

            public string XPath { get { return m_xpath; } }

            public bool IsAttached { get { return m_isAttached; } }

            public Dictionary<string, bool> GroupElements { get { return m_groupElements; } set { m_groupElements = value; } }

            protected override object BuildRecord(PipelineBuffer row)
            {
                // not used
                return null;
            }

            /// <summary>
            /// Entry point used by WriteDocument. It takes the input's current buffer, or null when
            /// there is no input. A null element means the template root.
            /// </summary>
            public void WriteRecord(XElement element)
            {
                WriteRecord(Input?.Buffer, element);
            }

            private void WriteRecord(PipelineBuffer boundRow, XElement element)
            {
                // Writing starts at the template root when no element is given; a template with no
                // root writes nothing.
                var cur = element ?? m_templateDocument.Root;
                if (cur != null)
                    WriteTransforRecords(boundRow, cur);
            }

            /// <summary>
            /// Recursive walk over the template that writes one element and its subtree in document
            /// order. Example: a child processor owns /Order and its input yields three rows, so
            /// the template's single Order element is written three times, each with its own row.
            /// When NextInput gives no row, no Order appears at all.
            /// </summary>
            private void WriteTransforRecords(PipelineBuffer boundRow, XElement element)
            {
                var xPath = GetXPath(element);

                // Delegation is checked first. This processor does not write the element at all;
                // each matching child writes it once per row. Returning stops this processor from
                // also descending into that element.
                if (m_children.Any(c => ((InputProcessor)c).XPath == xPath))
                {
                    foreach (InputProcessor child in m_children)
                        if (child.XPath == xPath)
                            child.WriteCompositeRecords(element);
                    return;
                }

                // True only for mixed content, meaning a non-whitespace text node together with a
                // child element.
                bool isText = hasText(element);

                // Builds a detached copy filled with the row's values. The template element itself
                // is never changed, so the next row starts from the same sample.
                var node = CreateNode(boundRow, xPath, element, isText);

                // A group element's own tags are left out but its children are still walked, so
                // they appear directly inside the group's parent.
                bool skipElement = GroupElements.Count > 0 && GroupElements.ContainsKey(xPath);
                if (!skipElement)
                {
                    // GetPrefixOfNamespace runs on the detached copy, so only declarations on this
                    // element itself are found. When none is found the prefix is null and the
                    // writer resolves it from its own scope.
                    m_writer.WriteStartElement(node.GetPrefixOfNamespace(node.Name.Namespace), node.Name.LocalName, node.Name.NamespaceName);
                    foreach (var attribute in node.Attributes())
                    {
                        // Attributes without a namespace are written by local name only.
                        // Namespaced ones pass their namespace URI so the writer can bind a
                        // prefix.
                        if (string.IsNullOrWhiteSpace(attribute.Name.NamespaceName))
                            m_writer.WriteAttributeString(attribute.Name.LocalName, attribute.Value);
                        else
                            m_writer.WriteAttributeString(attribute.Name.LocalName, attribute.Name.NamespaceName, attribute.Value);
                    }
                }

                if (!isText)
                {    // if element has TextNodes - no child element
                    // Children are walked from the template element, not from the copy, so every
                    // lookup keyed by template element hits the same cache entries.
                    foreach (var child in element.Elements())
                        WriteTransforRecords(boundRow, child);
                }

                if (!skipElement)
                {
                    // After CreateNode, a leaf or mixed element holds only text, so its value is
                    // written here. Elements with children write nothing of their own, because
                    // their content came from the recursion above.
                    if (!node.HasElements)
                    {
                        // Mixed-content text goes out through WriteRaw without escaping. Plain
                        // leaf values go through WriteValue, which escapes markup, so "a<b"
                        // becomes "a&lt;b".
                        if (isText)
                            m_writer.WriteRaw(node.Value);
                        else
                            m_writer.WriteValue(node.Value);
                    }
                    m_writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Returns true only when the element has both non-whitespace text and at least one
            /// child element, and stops scanning once both are seen. For example,
            /// &lt;a&gt;x&lt;b/&gt;&lt;/a&gt; gives true, while &lt;a&gt;x&lt;/a&gt; and
            /// &lt;a&gt;&lt;b/&gt;&lt;/a&gt; both give false.
            /// </summary>
            private bool hasText(XElement element)
            {
                bool hasElement = false;
                bool hasText = false;
                foreach (var node in element.Nodes())
                {
                    if (node is XText xText && !string.IsNullOrWhiteSpace(xText.Value))
                        hasText = true;
                    else if (node is XElement)
                        hasElement = true;
                    if (hasElement & hasText)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Maps a template element to the XPath of its schema declaration and caches the result
            /// per element. It needs the schema info that CreateTemplateDocument attaches by
            /// validating with addSchemaInfo set; GetSchemaInfo returns null for an element that
            /// lacks it.
            /// </summary>
            private string GetXPath(XElement e)
            {
                if (m_textsCache.TryGetValue(e, out string cachedValue))
                    return cachedValue;

                var path = XmlExtensions.GetXPath(e.GetSchemaInfo().SchemaElement);
                m_textsCache[e] = path;
                return path;
            }

            /// <summary>
            /// Returns the columns whose XPath has the given element XPath under
            /// XmlUtils.GetElementXpath. GetPathColumn then picks the one that names the element
            /// exactly.
            /// </summary>
            private List<DestinationColumnInfoMapped> GetPathColumns(XElement inputNode, string elementXPath)
            {
                if (m_colListCache.TryGetValue(inputNode, out List<DestinationColumnInfoMapped> cachedValue))
                    return cachedValue;

                var list = m_destColsMapped.Where(c => XmlUtils.GetElementXpath(c.XPath) == elementXPath).ToList();
                m_colListCache[inputNode] = list;
                return list;
            }

            /// <summary>
            /// Picks the column whose XPath equals the element XPath exactly. SingleOrDefault
            /// throws InvalidOperationException when two columns map to the same element. A null
            /// result is cached too, so that element's value comes from a binding on every row.
            /// </summary>
            private DestinationColumnInfoMapped GetPathColumn(XElement inputNode, List<DestinationColumnInfoMapped> pathColumns, string elementXPath)
            {
                if (m_colSingleCache.TryGetValue(inputNode, out DestinationColumnInfoMapped cachedValue))
                    return cachedValue;

                var column = pathColumns.SingleOrDefault(d => d.XPath == elementXPath);
                m_colSingleCache[inputNode] = column;
                return column;
            }

            /// <summary>
            /// Collects the element's attribute columns by searching all mapped columns, not only
            /// pathColumns.
            /// </summary>
            private List<DestinationColumnInfoMapped> GetAttributeColumns(XElement inputNode, string elementXPath)
            {
                if (m_colAttributeListCache.TryGetValue(inputNode, out List<DestinationColumnInfoMapped> cachedValue))
                    return cachedValue;

                var list = m_destColsMapped.Where(c => c.XPath.IsAttribute() && c.XPath.GetElementXpath() == elementXPath).ToList();
                m_colAttributeListCache[inputNode] = list;
                return list;
            }

            /// <summary>
            /// Returns a detached copy of the template element filled for the current row: first
            /// the element text for leaves and mixed content, then the attribute values. Text comes
            /// from the exactly matching column if one exists, otherwise from a value binding with
            /// the same XPath. A leaf with neither comes out empty rather than with the generated
            /// sample text.
            /// </summary>
            private XElement CreateNode(PipelineBuffer boundRow, string nodeXPath, XElement schemaNode, bool hasText)
            {
                var elementXPath = nodeXPath.GetElementXpath();
                var xmlNodeCopy = new XElement(schemaNode);
                var pathColumns = GetPathColumns(schemaNode, elementXPath);

                // This OR does not short-circuit. Text is set for leaf elements and for mixed
                // content, and setting Value on mixed content replaces its child elements with the
                // single text value.
                if (!xmlNodeCopy.HasElements | hasText)
                {
                    var pathColumn = GetPathColumn(schemaNode, pathColumns, elementXPath);
                    var value = pathColumn != null
                        ? GetRowValue(boundRow, pathColumn.BufferColumnIndex, pathColumn.ColumnName, pathColumn.DataType, m_dataTimeFormat, m_provider)
                        : m_valueBindingContainer.GetValue(elementXPath, m_dataTimeFormat, m_provider);
                    if (value == null)
                    {
                        // Null becomes an empty element. With NoNulls the element also gets an
                        // xsi:nil attribute, so it is still present rather than dropped.
                        xmlNodeCopy.Value = string.Empty;
                        if (m_noNulls)
                            xmlNodeCopy.SetAttributeValue(XName.Get(Consts.XmlNullValue, XmlSchema.InstanceNamespace), true);
                    }
                    else
                    {
                        xmlNodeCopy.Value = value;
                    }
                }

                // The template's attributes drive the loop below. An element whose template has
                // none gets no column or binding attributes, even if columns target it.
                if (!xmlNodeCopy.HasAttributes)
                    return xmlNodeCopy;

                var attributeColumns = GetAttributeColumns(schemaNode, elementXPath);
                var attributeColumnsValues = new Dictionary<string, string>();
                // Dictionary.Add throws ArgumentException when two attribute columns resolve to
                // the same attribute name. Null column values are kept here and remove the
                // attribute when applied below.
                foreach (var cm in attributeColumns)
                {
                    attributeColumnsValues.Add(cm.XPath.GetAttributeName(), GetRowValue(boundRow, cm.BufferColumnIndex, cm.ColumnName, cm.DataType, m_dataTimeFormat, m_provider));
                }

                // Binding values for this element's attributes. They are fetched again on every
                // row, so a variable binding is re-read each time.
                var newAttributeValues = m_valueBindingContainer.GetAttributesValues(elementXPath, m_dataTimeFormat, m_provider);
                // Enumerates a snapshot because SetAttributeValue with null removes the attribute,
                // which would disturb a live enumeration. Column values win over bindings, and
                // matching is by local name only. An attribute matched by neither keeps its
                // template sample value.
                foreach (var attr in xmlNodeCopy.Attributes().ToList())
                {
                    if (attributeColumnsValues.TryGetValue(attr.Name.LocalName, out string attrValue))
                        xmlNodeCopy.SetAttributeValue(attr.Name, attrValue);
                    else if (newAttributeValues.TryGetValue(attr.Name.LocalName, out attrValue))
                        xmlNodeCopy.SetAttributeValue(attr.Name, attrValue);
                }
                return xmlNodeCopy;
            }

            /// <summary>
            /// Writes the given template element once per row of this input. The loop continues
            /// while NextInput reports a row and either the buffer is null or the row has at least
            /// one non-null mapped column. The first all-null row ends the loop even if more rows
            /// follow.
            /// </summary>
            public void WriteCompositeRecords(XElement element)
            {
                while (NextInput() && (Input?.Buffer == null || !IsNull(Input?.Buffer)))
                    WriteRecord(Input?.Buffer, element);
            }

            /// <summary>
            /// True when every mapped column of the row is DBNull. It is also true when the map is
            /// empty, so an input with no mapped columns stops at its first row.
            /// </summary>
            private bool IsNull(PipelineBuffer boundRow)
            {
                var result = true;
                foreach (DictionaryEntry de in m_colsMap)
                {
                    var bufferIndex = (int)de.Value;
                    if (!boundRow.IsDbNull(bufferIndex))
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }

            /// <summary>
            /// Converts one buffer cell to the text written into XML. An empty buffer, DBNull and a
            /// null BLOB all give null, which CreateNode turns into an empty element. Any
            /// conversion failure is replaced by an Exception whose message names the column, and
            /// the original exception is not attached as its inner exception.
            /// </summary>
            private string GetRowValue(PipelineBuffer boundRow, int bufferIndex, string name, RuntimeWrapper.DataType type, string dataTimeFormat, IFormatProvider provider)
            {
                if (boundRow.ColumnCount == 0 || boundRow.IsDbNull(bufferIndex) || (boundRow[bufferIndex] is BlobColumn && ((BlobColumn)boundRow[bufferIndex]).IsNull))
                    return null;

                try
                {
                    switch (type)
                    {
                        case RuntimeWrapper.DataType.DT_WSTR:
                        case RuntimeWrapper.DataType.DT_STR:
                        case RuntimeWrapper.DataType.DT_TEXT:
                        case RuntimeWrapper.DataType.DT_NTEXT:
                            // Text passes through Utils.ReplaceInvalidXmlCharsWithSpace.
                            // GetBufferString reads BLOB-backed text types through the buffer's
                            // string accessor.
                            return Utils.ReplaceInvalidXmlCharsWithSpace(GetBufferString(boundRow, bufferIndex, provider));
                        case RuntimeWrapper.DataType.DT_GUID:
                            return boundRow.GetGuid(bufferIndex).ToString();
                        case RuntimeWrapper.DataType.DT_BYTES:
                            // Binary data becomes Base64; for example, the bytes 01 02 03 give
                            // "AQID".
                            return Convert.ToBase64String(boundRow.GetBytes(bufferIndex));
                        case RuntimeWrapper.DataType.DT_IMAGE:
                            // The whole BLOB is read from offset 0, with its length cast to int.
                            return Convert.ToBase64String(boundRow.GetBlobData(bufferIndex, 0, (int)boundRow.GetBlobLength(bufferIndex)));
                        case RuntimeWrapper.DataType.DT_DBDATE:
                            // Date values go through XmlConvert, using the DateTimeFormat property
                            // as the format string.
                            return XmlConvert.ToString(Convert.ToDateTime(boundRow[bufferIndex]), dataTimeFormat);
                        case RuntimeWrapper.DataType.DT_DATE:
                        case RuntimeWrapper.DataType.DT_FILETIME:
                        case RuntimeWrapper.DataType.DT_DBTIMESTAMP:
                        case RuntimeWrapper.DataType.DT_DBTIMESTAMP2:
                            return XmlConvert.ToString(Convert.ToDateTime(boundRow[bufferIndex]), dataTimeFormat);
                        case RuntimeWrapper.DataType.DT_DBTIMESTAMPOFFSET:
                            // The DateTimeOffset overload keeps the offset in the output.
                            return XmlConvert.ToString(boundRow.GetDateTimeOffset(bufferIndex), dataTimeFormat);
                        case RuntimeWrapper.DataType.DT_DBTIME:
                        case RuntimeWrapper.DataType.DT_DBTIME2:
                            // Times are written as XML durations and ignore DateTimeFormat; for
                            // example, 01:30:00 becomes PT1H30M.
                            return XmlConvert.ToString(boundRow.GetTime(bufferIndex));
                        case RuntimeWrapper.DataType.DT_EMPTY:
                        case RuntimeWrapper.DataType.DT_NULL:
                            return null;
                        case RuntimeWrapper.DataType.DT_CY:
                        case RuntimeWrapper.DataType.DT_DECIMAL:
                        case RuntimeWrapper.DataType.DT_NUMERIC:
                        case RuntimeWrapper.DataType.DT_R4:
                        case RuntimeWrapper.DataType.DT_R8:
                            // Money, decimal and floating-point types go through decimal and are
                            // formatted with the package locale, so 1.5 under de-DE gives "1,5".
                            // NaN, infinity and values outside the decimal range fail the
                            // conversion and surface as the column error.
                            return Convert.ToDecimal(boundRow[bufferIndex], provider).ToString(provider);
                        default:
                            // Everything else, such as integers and booleans, uses
                            // Convert.ToString with the locale; a boolean comes out as True or
                            // False.
                            return Convert.ToString(boundRow[bufferIndex], provider);
                    }
                }
                catch (Exception)
                {
                    throw new Exception(string.Format(Res.XmlDestination.CannotConvertInputColumnType_1P, name));
                }
            }
        }

        /// <summary>
        /// One fixed value from the model. XPath names the element or attribute. Value is the
        /// literal text, or the name of a package variable when IsVariable is set.
        /// </summary>
        internal sealed class ValueBinding
        {
            private string m_xPath;
            private bool m_isVariable;
            private string m_value;

            public ValueBinding()
            {
            }

            public string XPath
            {
                get
                {
                    return m_xPath;
                }
                set
                {
                    m_xPath = value;
                }
            }

            public bool IsVariable
            {
                get
                {
                    return m_isVariable;
                }
                set
                {
                    m_isVariable = value;
                }
            }

            public string Value
            {
                get
                {
                    return m_value;
                }
                set
                {
                    m_value = value;
                }
            }
        }

        /// <summary>
        /// Resolves bindings for elements and attributes. Every lookup scans the full binding list,
        /// and variable bindings are read under a lock each time they are requested.
        /// </summary>
        internal sealed class ValueBindingContainer
        {
            private readonly RuntimeWrapper.IDTSVariableDispenser100 m_variableDispenser;
            private readonly List<ValueBinding> m_valueBindings;

            public ValueBindingContainer(RuntimeWrapper.IDTSVariableDispenser100 variableDispenser, List<ValueBinding> valueBindings)
            {
                m_variableDispenser = variableDispenser;
                m_valueBindings = valueBindings;
            }

            /// <summary>
            /// Returns one element's attribute bindings keyed by attribute name. ToDictionary
            /// throws ArgumentException when two bindings give the same name.
            /// </summary>
            public Dictionary<string, string> GetAttributesValues(string elementXpath, string dataTimeFormat, IFormatProvider provider)
            {
                return ValueBindings
                    .Where(d => d.XPath.GetElementXpath() == elementXpath && d.XPath.IsAttribute())
                    .ToDictionary(e => e.XPath.GetAttributeName(), f => GetValue(f.XPath, dataTimeFormat, provider));
            }

            /// <summary>
            /// Exact-match lookup. It returns null when no binding has this XPath, the literal when
            /// IsVariable is false, and otherwise the variable's current value. SingleOrDefault
            /// throws when the same XPath is bound twice.
            /// </summary>
            public string GetValue(string xPath, string dataTimeFormat, IFormatProvider provider)
            {
                var valueBinding = ValueBindings.SingleOrDefault(d => d.XPath == xPath);
                if (valueBinding == null)
                    return null;

                if (!valueBinding.IsVariable)
                    return valueBinding.Value;

                return GetVariableValue(valueBinding, dataTimeFormat, provider);
            }

            /// <summary>
            /// Locks the variable for reading and unlocks it in finally, so the lock is released
            /// even when conversion throws.
            /// </summary>
            private string GetVariableValue(ValueBinding valueBinding, string dataTimeFormat, IFormatProvider provider)
            {
                RuntimeWrapper.IDTSVariables100 vars = null;
                VariableDispenser.LockOneForRead(valueBinding.Value, ref vars);
                try
                {
                    var dtsVariable = vars[valueBinding.Value];
                    TypeCode typeCode = Microsoft.SqlServer.Dts.Runtime.DtsConvert.TypeCodeFromVarType(dtsVariable.DataType);
                    switch (typeCode)
                    {
                        // An Object-typed variable that holds a DateTime is formatted with
                        // DateTimeFormat through DateTime.ToString(string), which uses the current
                        // thread culture. Other values use provider.
                        case TypeCode.Object:
                            return dtsVariable.Value is DateTime dateTime ? dateTime.ToString(dataTimeFormat) : Convert.ToString(dtsVariable.Value, provider);
                        // DateTime variables are converted with provider and then formatted with
                        // DateTimeFormat; an empty format falls back to the general pattern.
                        case TypeCode.DateTime:
                            var date = Convert.ToDateTime(dtsVariable.Value, provider);
                            return date.ToString(dataTimeFormat);
                        default:
                            return Convert.ToString(dtsVariable.Value, provider);
                    }
                }
                finally
                {
                    vars.Unlock();
                }
            }

            public RuntimeWrapper.IDTSVariableDispenser100 VariableDispenser { get { return m_variableDispenser; } }
            public List<ValueBinding> ValueBindings { get { return m_valueBindings; } }
        }

        /// <summary>
        /// Deserialized form of the Model property: Inputs drive metadata, ValueBindings supply
        /// fixed values and Xsd defines the template.
        /// </summary>
        internal sealed class XmlGeneratorModel
        {
            private List<XmlInputOutput> m_inputs;
            private List<ValueBinding> m_valueBindings;
            private string m_xsd;

            public XmlGeneratorModel()
            {
            }

            public static XmlGeneratorModel Parse(string json)
            {
                // SkipNonMembers lets the JSON carry keys that match no property. A key that is
                // missing leaves its property null.
                return LitJson.JsonMapper.ToObject<XmlGeneratorModel>(new LitJson.JsonReader(json) { SkipNonMembers = true });
            }

            public List<XmlInputOutput> Inputs
            {
                get
                {
                    return this.m_inputs;
                }
                set
                {
                    this.m_inputs = value;
                }
            }

            public List<ValueBinding> ValueBindings
            {
                get
                {
                    return this.m_valueBindings;
                }
                set
                {
                    this.m_valueBindings = value;
                }
            }

            public string Xsd
            {
                get
                {
                    return this.m_xsd;
                }
                set
                {
                    this.m_xsd = value;
                }
            }
        }

        private readonly ComponentHelper m_helper;
        /// <summary>
        /// File path from the FILE connection, set in AcquireConnections and cleared in
        /// ReleaseConnections. PreExecute for a file destination relies on AcquireConnections
        /// having already run.
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// Attached processors keyed by input ID; ProcessInput routes each buffer through this map.
        /// </summary>
        private Hashtable m_processors;
        /// <summary>
        /// Processor that walks the template from its root. It is built in PreExecute and cleared
        /// in PostExecute.
        /// </summary>
        private InputProcessor m_rootProcessor;
        /// <summary>
        /// Runs WriteDocument while the pipeline thread keeps queuing buffers.
        /// </summary>
        private Thread m_processingThread;
        /// <summary>
        /// Written by the processing thread and read by ProcessInput and PostExecute on the
        /// pipeline thread.
        /// </summary>
        private Exception m_processingError;
        /// <summary>
        /// One writer shared by every processor. PreExecute opens it, the processing thread writes
        /// the elements, and PostExecute finishes and closes it.
        /// </summary>
        private XmlTextWriter m_writer;

        public XmlDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Expands the model's XSD into one sample instance document that serves as the template
        /// for every write at run time. Schema reading errors surface as an Exception carrying the
        /// schema message. The sample is written to memory and loaded back, then validated with
        /// addSchemaInfo set so each element carries the schema info GetXPath reads. Validation
        /// messages are ignored, so a sample that fails validation is still used.
        /// </summary>
        private XDocument CreateTemplateDocument(string schemaValue, string dataTimeFormat)
        {
            var reader = new StringReader(schemaValue);
            var schema = XmlSchema.Read(reader, (o, e) => { throw new Exception(e.Message); });
            var schemaSet = new XmlSchemaSet();
            schemaSet.Add(schema);
            using (var mem = new System.IO.MemoryStream())
            {
                var encoding = GetOutputEncoding();
                // Indentation and encoding follow the output settings. No declaration is written,
                // because only the element tree is loaded back.
                var w = XmlWriter.Create(mem, new XmlWriterSettings() { OmitXmlDeclaration = true, Indent = Indented, Encoding = encoding });
                var gen = new XmlSampleGenerator(schema, null, dataTimeFormat);
                // A threshold of 1 keeps repeating content to a single sample occurrence;
                // repetition at run time comes from input rows.
                gen.MaxThreshold = 1;
                gen.WriteXml(w);
                mem.Position = 0;
                var doc = XDocument.Load(mem);
                doc.Validate(schemaSet, (o, e) => { }, true);
                return doc;
            }
        }

        /// <summary>
        /// Code page 65001 is UTF-8, which gets an encoder without a byte order mark. Other code
        /// pages come from Encoding.GetEncoding, and a missing property yields 0, which GetEncoding
        /// maps to the default encoding.
        /// </summary>
        private Encoding GetOutputEncoding()
        {
            return FileEncoding == 65001 ? new UTF8Encoding(false) : Encoding.GetEncoding(FileEncoding);
        }

        /// <summary>
        /// Reads a cell as text: strings as they are, BLOB columns through
        /// PipelineBuffer.GetString, and anything else through Convert.ToString with provider.
        /// </summary>
        private static string GetBufferString(PipelineBuffer buffer, int ordinal, IFormatProvider provider)
        {
            switch (buffer[ordinal])
            {
                case string value:
                    return value;
                case BlobColumn blob:
                    return buffer.GetString(ordinal);
                default:
                    return Convert.ToString(buffer[ordinal], provider);
            }
        }

        /// <summary>
        /// Reads a cell as bytes: byte arrays as they are, BLOBs in full from offset 0, and
        /// anything else as the UTF-8 bytes of its string form.
        /// </summary>
        private static byte[] GetBufferBytes(PipelineBuffer buffer, int ordinal, IFormatProvider provider)
        {
            switch (buffer[ordinal])
            {
                case byte[] b:
                    return b;
                case BlobColumn blob:
                    return blob.GetBlobData(0, (int)blob.Length);
                default:
                    return Encoding.UTF8.GetBytes(Convert.ToString(buffer[ordinal], provider));
            }
        }

        /// <summary>
        /// Brings loaded metadata up to the current property set. It creates DestinationType,
        /// DestinationVariable and FileEncoding with defaults when absent, reattaches their editors
        /// and converters, hides Model, and replaces the Ident property with Indented.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // A component with no custom properties has nothing to upgrade.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // DestinationType
                var property = m_helper.GetProperty(Consts.DestinationTypeProperty);
                if (property == null)
                    property = ComponentMetaData.CustomPropertyCollection.New(Consts.DestinationTypeProperty, Res.XmlDestination.DestinationTypeDescription, XmlDestinationType.File);
                property.TypeConverter = typeof(XmlDestinationType).AssemblyQualifiedName;

                // DestinationVariable
                var property2 = m_helper.GetProperty(Consts.DestinationVariableProperty);
                if (property2 == null)
                    property2 = ComponentMetaData.CustomPropertyCollection.New(Consts.DestinationVariableProperty, Res.XmlDestination.DestinationVariableDescription, string.Empty);
                property2.TypeConverter = Utils.GetVariableEditor();

                // FileEncoding
                var property3 = m_helper.GetProperty(Consts.FileEncodingProperty);
                if (property3 == null)
                    property3 = ComponentMetaData.CustomPropertyCollection.New(Consts.FileEncodingProperty, Res.XmlDestination.FileEncoding, System.Text.Encoding.UTF8.CodePage);
                property3.UITypeEditor = Utils.GetEncodingEditor();
                property3.TypeConverter = Utils.GetEncodingConverter();

                m_helper.SetComponentObjectReference();
                m_helper.GetProperty(Consts.ModelProperty).Hide();

                var outputProperty = m_helper.GetProperty(Consts.IdentPropertyWrong);
                if (outputProperty != null)
                {
                    // The new property takes the old value before the old property is removed, so
                    // the setting survives the rename.
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.IndentedProperty,
                        Res.XmlDestination.IdentOutput,
                        outputProperty.Value,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_DEFAULT);
                    ComponentMetaData.CustomPropertyCollection.RemoveObjectByID(outputProperty.ID);
                }
            }
            catch (ApplicationException e)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, e.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the pipeline thread and only queues buffers; the processing thread consumes
        /// them. An error from that thread is rethrown before and after queuing, so the pipeline
        /// stops at the next buffer.
        /// </summary>
        public override void ProcessInput(int inputId, PipelineBuffer buffer)
        {
            CompositeUtils.RethrowProcessingExceptionIfAny(m_processingError);

            base.ProcessInput(inputId, buffer);
            var proc = (InputProcessor)(m_processors[inputId]);
            proc.EnqueueBuffer(ComponentMetaData, buffer);

            // When the root input is attached, only its completion is awaited; otherwise every
            // attached input must have queued its last buffer. The join then keeps the last
            // ProcessInput call from returning until WriteDocument has finished.
            if (m_rootProcessor.IsAttached ? m_rootProcessor.WereAllBuffersEnqueued() : m_processors.Values.Cast<CompositeInputProcessor>().All(a => a.WereAllBuffersEnqueued()))
            {
                m_processingThread.Join();
                CompositeUtils.RethrowProcessingExceptionIfAny(m_processingError);
            }
        }

        /// <summary>
        /// Runs the checks in order, and the first failure fires an error and returns VS_ISBROKEN.
        /// It requires a variable name for a variable destination, at least one input, a non-empty
        /// and parseable model, a name on every variable binding, and an existing variable for each
        /// name. CompositeUtils checks column mapping last and counts the Root input even without
        /// columns.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();
            var status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            var destinationType = GetDestinationType();
            if (destinationType == XmlDestinationType.Variable && string.IsNullOrEmpty(GetDestinationVariable()))
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, Res.XmlDestination.DestinationVariableNotSelected);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (ComponentMetaData.InputCollection.Count == 0)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, Res.XmlDestination.InputNotFound);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (string.IsNullOrWhiteSpace(Model))
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, Res.XmlDestination.EmptyModel);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            XmlGeneratorModel m;
            try
            {
                m = XmlGeneratorModel.Parse(this.Model);
            }
            catch
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, Res.XmlDestination.InvalidModelFormat);
                return DTSValidationStatus.VS_ISBROKEN;
            }
            var emptyVariables = m.ValueBindings.Where(a => a.IsVariable && string.IsNullOrWhiteSpace(a.Value));
            if (emptyVariables.Any())
            {
                var bindings = string.Join(", ", emptyVariables.Select(a => a.XPath).ToList());
                ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, string.Format(Res.XmlDestination.EmptyVariableName_1P, bindings));
                return DTSValidationStatus.VS_ISBROKEN;
            }
            // Only bindings that passed the empty-name check reach this point, so each variable
            // Value is a non-empty name to look up.
            var missingVars = m.ValueBindings.Where(a => a.IsVariable && !VariableDispenser.Contains(a.Value));
            if (missingVars.Any())
            {
                var bindings = string.Join(", ", missingVars.Select(a => a.Value).ToList());
                ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, string.Format(Res.XmlDestination.MissingVariable_1P, bindings));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return CompositeUtils.DestinationValidate(this, a => a.GetElementXpath(), a => a.Name == Consts.RootInputName || a.InputColumnCollection.Count > 0);
        }

        /// <summary>
        /// Builds everything the processing thread needs and starts that thread last. In order, it
        /// sets the culture from LocaleID, builds the template from the model's XSD, opens the
        /// writer, creates one processor per indexed input, shares the group map and links parents
        /// to children.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();
            // The component's LocaleID fixes number and date formatting for all column and binding
            // values.
            IFormatProvider provider = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);
            var model = XmlGeneratorModel.Parse(Model);
            var schemaDoc = CreateTemplateDocument(model.Xsd, DataTimeFormat);
            if (GetDestinationType() == XmlDestinationType.Variable)
            {
                // Variable destination: the stream comes from _LoadStream and is a file, memory or
                // pipe stream depending on the variable.
                m_writer = new XmlTextWriter(_LoadStream(), GetOutputEncoding());
            }
            else
            {
                // File destination: the folder and an empty file are created when missing, before
                // the writer opens the path.
                if (!Directory.Exists(Path.GetDirectoryName(m_filePath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(m_filePath));
                if (!File.Exists(m_filePath))
                    File.Create(m_filePath).Close();
                m_writer = new XmlTextWriter(m_filePath, GetOutputEncoding());
            }

            // Formatting and the declaration follow the Indented and NoDeclaration properties; the
            // declaration has to be written before any element.
            m_writer.Formatting = Indented ? System.Xml.Formatting.Indented : System.Xml.Formatting.None;
            if (!NoXmlDeclaration)
                m_writer.WriteStartDocument();

            m_processors = new Hashtable();
            Hashtable inputColsIndex = m_helper.GetInputColumnsIndex();

            IDTSInputCollection100 inputs = ComponentMetaData.InputCollection;
            int count = ComponentMetaData.InputCollection.Count;
            IDTSInput100 rootInput = null;
            // Only an unattached input named Root is picked here. Adding it to the column index
            // makes the loop below build a processor for it as well.
            for (int i = 0; i < count; i++)
            {
                var input = inputs[i];
                if (input.Name == Consts.RootInputName && !input.IsAttached)
                {
                    rootInput = input;
                    break;
                }
            }

            if (rootInput != null)
                inputColsIndex[rootInput.Name] = m_helper.GetInputColumnsIndex(rootInput);

            Dictionary<string, bool> groups = new Dictionary<string, bool>();

            foreach (DictionaryEntry de in inputColsIndex)
            {
                IDTSInput100 input = inputs[de.Key];
                Hashtable inputCols = (Hashtable)de.Value;

                var destCols = GetDestinationColumns(input);
                // ArrayPath and ArrayXPath are required on every input; a missing value throws
                // with the input name and the property name.
                var path = CompositePath.GetArrayElementPath(input.CustomPropertyCollection.FindByName(Consts.ArrayPathPropertyName), Consts.ArrayPlaceholderReplacement);
                var xpath = input.CustomPropertyCollection.FindByName(Consts.ArrayXPathPropertyName).Value as string;
                if (path == null)
                    throw new Exception(string.Format(Res.XmlDestination.MissingArrayPathProperty_2P, input.Name, Consts.ArrayPathPropertyName));
                if (xpath == null)
                    throw new Exception(string.Format(Res.XmlDestination.MissingArrayPathProperty_2P, input.Name, Consts.ArrayXPathPropertyName));
                var processor = new InputProcessor(xpath, path, destCols, DataTimeFormat, schemaDoc, m_writer, provider, NoNulls, new ValueBindingContainer(VariableDispenser, model.ValueBindings), input.IsAttached);
                processor.SetColumns(inputCols);
                // Group flags are collected by ArrayXPath, the same key WriteTransforRecords looks
                // up.
                var isGroup = input.CustomPropertyCollection.FindByName(Consts.ArrayGroupPropertyName);
                if (isGroup != null && (bool)isGroup.Value)
                    groups[xpath] = true;

                // Only attached inputs receive buffers, so only they go into the map ProcessInput
                // uses.
                if (processor.IsAttached)
                    m_processors[input.ID] = processor;

                // we only need the root node
                if (processor.IsRoot)
                    m_rootProcessor = processor;
            }

            // Assigned after the loop, so every processor gets the complete group map.
            foreach (var proc in m_processors.Values)
                ((InputProcessor)proc).GroupElements = groups;

            // When no input has an empty path, an unattached root with no columns walks the
            // template, so values come only from bindings and child processors.
            if (m_rootProcessor == null)
                m_rootProcessor = new InputProcessor(string.Empty, new CompositePath(), new List<DestinationColumnInfoMapped>(), DataTimeFormat, schemaDoc, m_writer, provider, NoNulls, new ValueBindingContainer(VariableDispenser, model.ValueBindings), false);

            m_rootProcessor.GroupElements = groups;
            // Links child processors. An unattached root additionally receives the whole
            // processors map as its children.
            CompositeUtils.DestinationSetupChildren(this.ComponentMetaData, m_processors);

            if (!m_rootProcessor.IsAttached)
                m_rootProcessor.SetChildren(m_processors);

            // Started last because the thread uses the writer, root and processors set above, and
            // WriteDocument begins at once.
            m_processingThread = new Thread(new ThreadStart(WriteDocument));
            m_processingThread.Start();
        }

        /// <summary>
        /// Waits for processing to complete, then finishes the document. After an error the writer
        /// is only closed, so the output is left unfinished and no string variable is assigned.
        /// </summary>
        public override void PostExecute()
        {
            CompositeUtils.CompleteProcessing(m_processingThread, m_processors?.Values);
            base.PostExecute();
            m_rootProcessor = null;
            if (m_processingError != null)
            {
                m_writer.Close();
                return;
            }

            // WriteEndDocument runs only when a declaration was written, matching
            // WriteStartDocument in PreExecute.
            if (!NoXmlDeclaration)
                m_writer.WriteEndDocument();
            m_writer.Flush();

            if (GetDestinationType() == XmlDestinationType.Variable)
            {
                // Write full xml string into variable
                RuntimeWrapper.IDTSVariables100 vars = null;
                VariableDispenser.LockOneForWrite(GetDestinationVariable(), ref vars);
                var dtsVariable = vars[GetDestinationVariable()];
                TypeCode typeCode = Microsoft.SqlServer.Dts.Runtime.DtsConvert.TypeCodeFromVarType(dtsVariable.DataType);
                try
                {
                    if (typeCode == TypeCode.String)
                    {
                        // A valid file path was opened by _LoadStream with FileMode.Create, so by
                        // now it exists and only a flush is needed. Any other string means the XML
                        // sits in a memory stream, which is read back from the start into the
                        // variable.
                        if (!File.Exists(dtsVariable.Value.ToString()))
                        {
                            m_writer.BaseStream.Position = 0;
                            // The text is decoded with the same encoding used for writing.
                            string xmlString = new StreamReader(m_writer.BaseStream, GetOutputEncoding()).ReadToEnd();
                            dtsVariable.Value = xmlString;
                        }
                        else
                        {
                            Utils.FlushStream(m_writer.BaseStream);
                        }
                    }
                    else
                    {
                        // An Object variable already holds the pipe stream set in _LoadStream, so
                        // only a flush is done here.
                        Utils.FlushStream(m_writer.BaseStream);
                    }
                }
                finally
                {
                    vars.Unlock();
                }
            }

            m_writer.Close();
        }

        /// <summary>
        /// Body of the processing thread; it writes the whole document once by walking the template
        /// from the root. With an attached root input, the first root row supplies the values and
        /// counts as one row written, and nothing is written when that input yields no row. Without
        /// an attached root, the template is written with no row.
        /// </summary>
        private void WriteDocument()
        {
            try
            {
                if (m_rootProcessor.IsAttached)
                {
                    if (m_rootProcessor.NextInput())
                    {
                        m_rootProcessor.WriteRecord(null);
                        IncrementRowsWritten(1);
                    }
                }
                else
                {
                    m_rootProcessor.WriteRecord(null);
                }

                m_writer.Flush();
            }
            catch (Exception ex)
            {
                // Storing the error lets ProcessInput rethrow it on the pipeline thread and makes
                // PostExecute skip finishing the document.
                m_processingError = ex;

                // make sure no records are left in the queue that we've processed
                m_rootProcessor.FlushCompositeInputsAfterFailure();

                if (m_rootProcessor.IsAttached)
                    m_rootProcessor.Finish(ex);
                else
                    m_processors.Values.Cast<CompositeInputProcessor>().FirstOrDefault().Finish(ex);
            }
        }

        /// <summary>
        /// Collects only the input columns mapped to external metadata columns. Each entry takes
        /// its buffer index from the lineage ID, its name and type from the external column, and
        /// its XPath from that column's XPath property. Unmapped input columns are ignored.
        /// </summary>
        private List<DestinationColumnInfoMapped> GetDestinationColumns(IDTSInput100 input)
        {
            var list = new List<DestinationColumnInfoMapped>();
            foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
            {
                if (inputColumn.ExternalMetadataColumnID != 0)
                {
                    IDTSExternalMetadataColumn100 externalMetadataColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
                    int bufferColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                    var xPath = externalMetadataColumn.CustomPropertyCollection.FindByName(Consts.XPathPropertyName)?.Value as string;
                    list.Add(new DestinationColumnInfoMapped() { BufferColumnIndex = bufferColumnIndex, ColumnName = externalMetadataColumn.Name, DataType = externalMetadataColumn.DataType, XPath = xPath });
                }
            }
            return list;
        }

        /// <summary>
        /// Opens the stream behind a variable destination while holding a write lock on the
        /// variable. A string variable whose value is a valid file path with an extension gets a
        /// FileStream that creates or truncates that file; any other string gets a memory stream,
        /// which PostExecute reads back. An Object variable receives a new pipe stream, named from
        /// the variable description, as its value. Other types fire an error and return null.
        /// </summary>
        public Stream _LoadStream()
        {
            Stream stream = null;
            RuntimeWrapper.IDTSVariables100 var = null;
            VariableDispenser.LockOneForWrite(GetDestinationVariable(), ref var);
            try
            {
                RuntimeWrapper.IDTSVariable100 dtsVariable = var[GetDestinationVariable()];
                TypeCode typeCode = Microsoft.SqlServer.Dts.Runtime.DtsConvert.TypeCodeFromVarType(dtsVariable.DataType);
                if (typeCode == TypeCode.String)
                {
                    // destination type is variable
                    if (Utils.IsValidFilePathWithExtension(dtsVariable.Value.ToString()))
                        stream = new FileStream(dtsVariable.Value.ToString(), FileMode.Create, FileAccess.ReadWrite);
                    else
                        stream = new System.IO.MemoryStream();
                }
                else if (typeCode == TypeCode.Object)
                {
                    // Do not Dispose.
                    stream = new PipeStreamEx() { CanFlush = false };
                    ((PipeStreamEx)stream).Name = ((RuntimeWrapper.IDTSName100)dtsVariable).Description;
                    dtsVariable.Value = stream;
                }
                else
                {
                    ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, string.Format(Res.Common.InvalidVariable_2P, dtsVariable, TypeCode.Object.ToString()));
                }
            }
            finally
            {
                var.Unlock();
            }
            return stream;
        }

        /// <summary>
        /// Variable destinations need no connection. For a file destination, the FILE runtime
        /// connection and its manager must both exist, and each absence fires an error and throws.
        /// The path returned by AcquireConnection becomes m_filePath.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (GetDestinationType() == XmlDestinationType.Variable)
            {
                base.AcquireConnections(transaction);
                return;
            }

            // 1. Attach RuntimeConnection to the FileConnectionManager (same as in design-time)
            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                ErrorSupport.FireErrorWithArgs(-1071611878, out bool cancel, Consts.FileConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            RuntimeWrapper.IDTSConnectionManager100 connMgr = runtimeConnection.ConnectionManager;

            if (connMgr == null)
            {
                ErrorSupport.FireErrorWithArgs(-1071611877, out bool cancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            // 2. Call the connection manager's AcquireConnection
            try
            {
                // Errors go to the helper; if it returns, m_filePath keeps its previous value.
                m_filePath = (string)connMgr.AcquireConnection(null);
            }
            catch (Exception exc)
            {
                m_helper.HandleAcquireConnectionError(exc);
            }
        }

        public override void ReleaseConnections()
        {
            m_filePath = string.Empty;
        }

        /// <summary>
        /// Resets the component to its initial state: every custom property with its default, one
        /// input named Root and the FILE runtime connection. The defaults are a File destination,
        /// an empty hidden Model, UTF-8 encoding, an empty DateTimeFormat, indented output, NoNulls
        /// off and the declaration kept.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            base.RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;
            m_helper.SetDescriptionAndContactInfo(Res.XmlDestination.Description);

            // DestinationType
            var property = ComponentMetaData.CustomPropertyCollection.New(
                Consts.DestinationTypeProperty,
                Res.XmlDestination.DestinationTypeDescription,
                XmlDestinationType.File);
            property.TypeConverter = typeof(XmlDestinationType).AssemblyQualifiedName;

            // Model
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.ModelProperty,
                Res.XmlDestination.Model,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT).Hide();

            //DestinationVariable
            var property2 = ComponentMetaData.CustomPropertyCollection.New(
                Consts.DestinationVariableProperty,
                Res.XmlDestination.DestinationVariableDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);
            property2.TypeConverter = Utils.GetVariableEditor();

            // FileEncoding
            var property3 = ComponentMetaData.CustomPropertyCollection.New(
                Consts.FileEncodingProperty,
                Res.XmlDestination.FileEncoding,
                System.Text.Encoding.UTF8.CodePage,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);
            property3.UITypeEditor = Utils.GetEncodingEditor();
            property3.TypeConverter = Utils.GetEncodingConverter();

            ComponentMetaData.CustomPropertyCollection.New(
               Consts.DateTimeFormatProperty,
               Res.XmlDestination.DateTimeFormat,
               string.Empty,
               DTSCustomPropertyExpressionType.CPET_NOTIFY,
               DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
               Consts.IndentedProperty,
               Res.XmlDestination.IdentOutput,
               true,
               DTSCustomPropertyExpressionType.CPET_NOTIFY,
               DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.NoNullsProperty,
                Res.XmlDestination.NoNulls,
                false,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.NoXmlDeclarationProperty,
                Res.XmlDestination.NoDeclarationNode,
                false,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Consts.RootInputName;
            // HasSideEffects keeps the engine from trimming this component, which has no outputs.
            input.HasSideEffects = true;
            // Columns are mapped through external metadata, which GetDestinationColumns reads at
            // run time.
            input.ExternalMetadataColumnCollection.IsUsed = true;

            m_helper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);

            m_helper.SetComponentObjectReference();
        }

        /// <summary>
        /// Switching to File makes sure the FILE connection exists and clears DestinationVariable.
        /// Switching to Variable drops every runtime connection. In every case, the base call at
        /// the end sets the requested property.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == Consts.DestinationTypeProperty)
            {
                XmlDestinationType destinationType = (XmlDestinationType)propertyValue;

                switch (destinationType)
                {
                    case XmlDestinationType.File:

                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            m_helper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);

                        // reset variable name
                        base.SetComponentProperty(Consts.DestinationVariableProperty, string.Empty);
                        break;

                    case XmlDestinationType.Variable:
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                }
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Parses the current Model value the same way XmlGeneratorModel.Parse does.
        /// </summary>
        private XmlGeneratorModel ParseModel()
        {
            return LitJson.JsonMapper.ToObject<XmlGeneratorModel>(new LitJson.JsonReader(Model) { SkipNonMembers = true });
        }

        /// <summary>
        /// Rebuilds inputs and external columns from the model's Inputs, sorted by ArrayXPath. A
        /// missing value counts as an empty string and sorts first, and a path sorts before longer
        /// paths that start with it, so parents come ahead of their children.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            var inputs = ParseModel().Inputs.Select(a => new InputDefinition()
            {
                Name = a.Name,
                Columns = a.Columns,
                Properties = a.Properties,
                HasSideEffects = true,
            }).OrderBy(a => a.Properties.SingleOrDefault(b => b.Name == Consts.ArrayXPathPropertyName)?.Value ?? "").ToList();

            m_helper.RefreshExternalColumns(inputs, false);
        }

        /// <summary>
        /// Attaching a path gives the input's columns their external metadata IDs; detaching
        /// removes all of the input's columns.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);
            ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);
            ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        /// <summary>
        /// Inputs come only from the model, so deleting one always fires an error and throws.
        /// </summary>
        public override void DeleteInput(int inputID)
        {
            ErrorSupport.FireError(-1071611888, out bool cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        /// <summary>
        /// The component has no outputs, so adding one always fires an error and throws.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            ErrorSupport.FireError(-1071611889, out bool cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, RuntimeWrapper.DataType dataType, int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        [Browsable(false)]
        public static string ComponentDescription { get { return Res.XmlDestination.Description; } }

        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.XmlDestination.DisplayName; } }

        /// <summary>
        /// Casts the stored value and throws if the property is missing.
        /// </summary>
        private XmlDestinationType GetDestinationType()
        {
            return (XmlDestinationType)m_helper.GetProperty(Consts.DestinationTypeProperty).Value;
        }

        private string GetDestinationVariable()
        {
            return m_helper.GetPropertyAsString(Consts.DestinationVariableProperty, string.Empty);
        }

        /// <summary>
        /// These readers fall back to defaults when a property is absent: empty strings for Model
        /// and DateTimeFormat, 0 for the encoding, and false for the flags.
        /// </summary>
        internal string Model
        {
            get
            {
                return m_helper.GetPropertyAsString(Consts.ModelProperty, string.Empty);
            }
        }
        internal int FileEncoding
        {
            get
            {
                return m_helper.GetPropertyValue(Consts.FileEncodingProperty, 0);
            }
        }
        internal string DataTimeFormat
        {
            get
            {
                return m_helper.GetPropertyAsString(Consts.DateTimeFormatProperty, string.Empty);
            }
        }
        internal bool Indented
        {
            get
            {
                return m_helper.GetPropertyValue(Consts.IndentedProperty, false);
            }
        }
        internal bool NoNulls
        {
            get
            {
                return m_helper.GetPropertyValue(Consts.NoNullsProperty, false);
            }
        }
        internal bool NoXmlDeclaration
        {
            get
            {
                return m_helper.GetPropertyValue(Consts.NoXmlDeclarationProperty, false);
            }
        }
    }
}
