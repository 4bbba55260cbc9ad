/*
 * Turns XML documents into DataFileRow records, using an XSD held in the component's Model JSON to
 * decide whether each element becomes a column, a nested structure or a list. Before any document
 * is read, ReadData compiles that XSD and flattens it into xsdElements, keyed by slash-joined
 * element path and namespace. ExtractDataRecursive walks from the root and ExtractData handles
 * nested complex content. Both rebuild the path from a stack of element names and look it up to
 * classify each element. With a file list, a background task parses files in parallel and hands
 * rows back in batches through a queue and semaphore.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Linq;
using System.IO;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// xsdElements is replaced at the start of every ReadData enumeration and is then read by every
    /// parsing method, including the parallel workers.
    /// </summary>
    internal sealed class XmlFileReader : IDataFileReader
    {
        private readonly string filePath;
        /// <summary>
        /// Name of a package variable that, when non-empty, is asked first for a file list, and
        /// otherwise for a single stream in place of filePath.
        /// </summary>
        private readonly string fileNameVariableName;
        /// <summary>
        /// Upper bound on files parsed at once in the multi-file branch; read with a fallback of 1.
        /// </summary>
        private readonly int maxDegreeOfParallelism;

        private readonly IDataFileHelper helper;
        private ComponentHelper componentHelper;

        /// <summary>
        /// Keys are (path, namespace), where path is a parent's GetXPath result plus "/" and the
        /// child name. A lookup succeeds only when the name stack joined with "/" yields exactly
        /// the same string.
        /// </summary>
        private Dictionary<(string, string), XmlSchemaElement> xsdElements;

        /// <summary>
        ///     Initializes a new instance of the <see cref="XmlFileReader" /> class.
        /// </summary>
        /// <param name="filePath">Path to the file</param>
        public XmlFileReader(string filePath, ComponentHelper componentHelper, IDataFileHelper helper)
        {
            this.filePath = filePath;
            this.componentHelper = componentHelper;
            this.helper = helper;

            // Both properties are read once here, unlike Model, which is read again on every
            // access.
            fileNameVariableName = componentHelper.GetPropertyAsString(XmlSource.XmlPropertyNames.FileNameVariableName, string.Empty);
            maxDegreeOfParallelism = componentHelper.GetPropertyValue<int>(XmlSource.XmlPropertyNames.MaxDegreeOfParallelism, 1);
        }

        /// <summary>
        /// Evaluated on every access, so GetXsd sees the component's current Model value rather
        /// than one captured at construction.
        /// </summary>
        internal string Model => componentHelper.GetPropertyAsString(XmlSource.XmlPropertyNames.Model, string.Empty);

        public List<SchemaNode> ExtractSchemaNodes()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns true for a null or empty path, and otherwise only when the file exists; the
        /// content is never opened or inspected.
        /// </summary>
        public bool IsFileInCorrectFormat()
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                if (!File.Exists(filePath))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// As an iterator, nothing here runs until enumeration begins, including schema compilation
        /// and the start of the producer task; it all happens on the first MoveNext.
        /// </summary>
        public IEnumerable<DataFileRow> ReadData()
        {
            var xsdSchemaSet = new XmlSchemaSet();
            using (var sr = new StringReader(GetXsd()))
            {
                using (var xsdReader = XmlReader.Create(sr))
                {
                    // With a null validation handler, schema errors throw instead of being
                    // reported, and Compile below does the same, so a malformed XSD fails the
                    // first MoveNext.
                    var xsd = XmlSchema.Read(xsdReader, null);
                    xsdSchemaSet.Add(xsd);
                }
            }

            xsdSchemaSet.Compile();

            xsdElements = new Dictionary<(string, string), XmlSchemaElement>();
            // Only global elements seed the table, and the roots themselves are never registered.
            // Lookups start one level down, e.g. "Order/Line", because the root name sits at the
            // bottom of the stack.
            foreach (XmlQualifiedName globalAlement in xsdSchemaSet.GlobalElements.Names)
            {
                var el = xsdSchemaSet.GlobalElements[globalAlement] as XmlSchemaElement;
                if (el != null)
                {
                    AddXsdSchemaElements(el);
                }
            }

            // The variable is asked for a list first, then filePath. If neither yields a list, the
            // single-document branch at the end reads one file or one stream.
            System.Collections.IEnumerable enumerableMultipleFiles = null;
            if (!string.IsNullOrEmpty(fileNameVariableName))
            {
                enumerableMultipleFiles = componentHelper.GetEnumerableVariable(fileNameVariableName);
            }
            if (enumerableMultipleFiles == null)
                enumerableMultipleFiles = BaseFileHelper.GetEnumerableMultipleFiles(filePath);

            if (enumerableMultipleFiles != null)
            {
                // Each stream context is disposed by the worker that parses it, not here.
                var streamContexts = Utils.GetStreamContexts(enumerableMultipleFiles, System.Text.Encoding.UTF8);
                // Workers enqueue batches and release the semaphore once per batch, plus once more
                // when the whole parse ends. Each release therefore matches either a batch or the
                // completion signal.
                var queue = new ConcurrentQueue<List<DataFileRow>>();
                var semaphore = new SemaphoreSlim(0);

                // producer
                bool completed = false;
                // Parallel.ForEach runs on a pool thread so this enumerator can keep yielding
                // while files are parsed; rows from different files interleave in the order their
                // batches arrive.
                var task = Task.Run(() =>
                {
                    try
                    {
                        Parallel.ForEach(
                            streamContexts,
                            new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism },
                            streamContext =>
                            {
                                componentHelper.ReportProcessStream(streamContext.FileName);

                                using (streamContext.Stream)
                                using (var reader = XmlReader.Create(streamContext.Stream))
                                {
                                    // MoveToContent skips the declaration, whitespace and comments
                                    // so parsing starts on the root element, whose name becomes
                                    // the bottom of the stack.
                                    reader.MoveToContent();

                                    // Each file has its own name stack and batch. Workers share
                                    // only the queue, the semaphore and the schema table, which is
                                    // not written during parsing.
                                    var stack = new Stack<string>();
                                    var batch = new List<DataFileRow>(1000);

                                    foreach (var item in ExtractDataRecursive(reader, stack))
                                    {
                                        batch.Add(item);
                                        // Batches are capped at 1000 rows; e.g. 2,500 rows from
                                        // one file go out as 1000 and 1000 here, and the last 500
                                        // after the loop.
                                        if (batch.Count == 1000)
                                        {
                                            queue.Enqueue(batch);
                                            semaphore.Release();
                                            batch = new List<DataFileRow>(1000);
                                        }
                                    }
                                    if (batch.Count > 0)
                                    {
                                        queue.Enqueue(batch);
                                        semaphore.Release();
                                    }
                                }

                                // The wrapped Stream is disposed by the using block;
                                // OriginalStream is disposed separately once parsing of that file
                                // ends.
                                streamContext.OriginalStream.Dispose();
                            }
                        );
                    }
                    finally
                    {
                        // Runs even when a worker throws, so the consumer is still woken, sees
                        // completion and then surfaces the failure.
                        completed = true;
                        semaphore.Release();
                    }
                });

                while (true)
                {
                    // Each Wait consumes one release. Draining the whole queue per wake-up means a
                    // later release may find it already empty; the loop then just checks
                    // completion again.
                    semaphore.Wait();
                    while (queue.TryDequeue(out var current))
                    {
                        foreach (var item in current)
                        {
                            yield return item;
                        }
                    }

                    // The loop ends only once the producer has finished and no batch remains.
                    // GetResult then rethrows any exception raised by the parallel parse to the
                    // enumerating caller.
                    if (completed && queue.IsEmpty)
                    {
                        var awaiter = task.GetAwaiter();
                        awaiter.GetResult();
                        yield break;
                    }
                }
            }
            else
            {
                // Single-document path. Without a variable, the file is opened by path; otherwise
                // the loaded stream is closed along with the reader because CloseInput is set.
                using (var reader = string.IsNullOrEmpty(fileNameVariableName)
                    ? XmlReader.Create(filePath)
                    : XmlReader.Create(
                        componentHelper.LoadStream(fileNameVariableName, true, System.Text.Encoding.UTF8.CodePage),
                        new XmlReaderSettings { CloseInput = true })
                )
                {
                    reader.MoveToContent();

                    var stack = new Stack<string>();
                    foreach (var item in ExtractDataRecursive(reader, stack))
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Registers each element found directly in a complex type's sequence, in a choice inside
        /// that sequence, or in an all group, then recurses into each newly added child.
        /// Simple-typed elements and other particle kinds add nothing. An existing key is neither
        /// overwritten nor descended into again.
        /// </summary>
        private void AddXsdSchemaElements(XmlSchemaElement element)
        {
            var complexType = element.ElementSchemaType as XmlSchemaComplexType;
            if (complexType != null)
            {
                if (complexType.ContentTypeParticle is XmlSchemaSequence seq)
                {
                    foreach (var sItem in seq.Items)
                    {
                        if (sItem is XmlSchemaElement seqItem)
                        {
                            // The key's namespace is the parent element's, while the parsers look
                            // children up with the child's own reader NamespaceURI.
                            var key = (element.GetXPath() + "/" + seqItem.Name, element.QualifiedName.Namespace);
                            if (!xsdElements.ContainsKey(key))
                            {
                                xsdElements[key] = seqItem;
                                AddXsdSchemaElements(seqItem);
                            }
                        }
                        else if (sItem is XmlSchemaChoice seqChoice)
                        {
                            foreach (var choiceItem in seqChoice.Items.OfType<XmlSchemaElement>())
                            {
                                var key = (element.GetXPath() + "/" + choiceItem.Name, element.QualifiedName.Namespace);
                                if (!xsdElements.ContainsKey(key))
                                {
                                    xsdElements[key] = choiceItem;
                                    AddXsdSchemaElements(choiceItem);
                                }
                            }
                        }
                    }
                }
                else if (complexType.ContentTypeParticle is XmlSchemaAll complexAll)
                {
                    foreach (var sItem in complexAll.Items)
                    {
                        if (sItem is XmlSchemaElement allItem)
                        {
                            var key = (element.GetXPath() + "/" + allItem.Name, element.QualifiedName.Namespace);
                            if (!xsdElements.ContainsKey(key))
                            {
                                xsdElements[key] = allItem;
                                AddXsdSchemaElements(allItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks one document from its root element and yields rows. A repeated simple element
        /// becomes its own row with ListName set, and a repeated complex element becomes a row
        /// filled by ExtractData. Non-repeated content, plus the root's attributes, accumulates in
        /// fields, which is yielded when the root's end tag is read. Elements absent from the
        /// schema table have their name popped at once, but the reader still visits their
        /// descendants.
        /// </summary>
        private IEnumerable<DataFileRow> ExtractDataRecursive(XmlReader reader, Stack<string> nameStack)
        {
            var currentName = reader.LocalName;
            nameStack.Push(currentName);
            var fields = new List<DataFileField>();

            while (reader.MoveToNextAttribute())
            {
                // Attributes with the xmlns prefix are skipped; each other root attribute becomes
                // a column named root.attribute, e.g. Order.id.
                if (reader.Prefix != "xmlns")
                {
                    fields.Add(new DataFileField
                    {
                        ColumnName = currentName + "." + reader.LocalName,
                        Name = reader.LocalName,
                        Value = reader.Value
                    });
                }
            }

            // Reads every remaining node of the document; nesting is tracked only through
            // nameStack, never through reader depth.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    nameStack.Push(reader.LocalName);

                    // A stack enumerates top first, so Reverse gives root-to-leaf order; e.g.
                    // stack [Line, Order] gives "Order/Line".
                    var el = FindElement(string.Join("/", nameStack.Reverse()), reader.NamespaceURI);
                    if (el == null)
                    {
                        nameStack.Pop();
                        continue;
                    }

                    var schemaType = el.ElementSchemaType;
                    // Plain simple types and complex types with simple content (text plus
                    // attributes) are both read in place, without recursion.
                    if (schemaType is XmlSchemaSimpleType || schemaType is XmlSchemaComplexType complexType && complexType.ContentModel is XmlSchemaSimpleContent)
                    {
                        // Repeated simple element. E.g. currentName "Order" and element "Tag" give
                        // "Order.Tag.list", FixArrayName reduces that to "Order.Tag", and the same
                        // string becomes ListName.
                        if (el.MaxOccurs > 1)
                        {
                            string structureName = currentName + "." + reader.LocalName + ".list";
                            structureName = FixArrayName(structureName, reader.LocalName);
                            var columnName = el.GetCompositeNameForInput() + el.GetCompositeNameForColumn();
                            var vector = new DataFileRow();
                            while (reader.MoveToNextAttribute())
                            {
                                vector.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName + "." + reader.LocalName,
                                    Name = reader.LocalName,
                                    Value = reader.Value
                                });
                            }
                            reader.MoveToElement();
                            if (!reader.IsEmptyElement)
                            {
                                // Read moves from the element to its first child node, normally
                                // the text, whose Value is the element value; the outer loop later
                                // passes over the matching end tag.
                                reader.Read();
                                var value = reader.Value;
                                vector.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName,
                                    Name = columnName,
                                    Value = value
                                });
                            }

                            // An element with no attributes and no content yields no row.
                            if (vector.DataFields.Count > 0)
                            {
                                vector.ListName = structureName.Replace(".list", string.Empty);
                                yield return vector;
                            }
                        }
                        else
                        {
                            // Single-occurrence values join the root row as currentName.name, with
                            // their attributes as currentName.name.attr.
                            var name = reader.LocalName;
                            string columnName = currentName + "." + name;

                            while (reader.MoveToNextAttribute())
                            {
                                fields.Add(new DataFileField
                                {
                                    ColumnName = columnName + "." + reader.LocalName,
                                    Name = reader.LocalName,
                                    Value = reader.Value
                                });
                            }
                            reader.MoveToElement();
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                fields.Add(new DataFileField
                                {
                                    ColumnName = columnName,
                                    Name = name,
                                    Value = reader.Value
                                });
                            }
                        }
                        // Balances the push for this element; neither simple branch recurses, so
                        // the pop belongs here.
                        nameStack.Pop();
                    }
                    else if (schemaType is XmlSchemaComplexType)
                    {
                        var row = new DataFileRow();
                        var localName = reader.LocalName;
                        var maxOccurs = el.MaxOccurs;
                        // Attribute columns of a repeated complex element repeat its name after a
                        // ".list" segment, e.g. "Order.Line.listLine.no"; a single element gives
                        // "Order.Line.no".
                        while (reader.MoveToNextAttribute())
                        {
                            row.DataFields.Add(new DataFileField
                            {
                                ColumnName = maxOccurs > 1
                                    ? currentName + "." + localName + ".list" + localName + "." + reader.LocalName
                                    : currentName + "." + localName + "." + reader.LocalName,
                                Name = reader.LocalName,
                                Value = reader.Value
                            });
                        }
                        reader.MoveToElement();

                        // When the element has content, ExtractData consumes it up to the matching
                        // end tag and pops the name itself. An empty element has no separate end
                        // tag, so it is popped here.
                        if (maxOccurs > 1)
                        {
                            if (reader.IsEmptyElement)
                            {
                                nameStack.Pop();
                            }
                            else
                            {
                                ExtractData(reader, currentName + "." + localName + ".list", row,
                                    Utils.GetObjectName(currentName + "." + reader.LocalName + ".list"), nameStack);
                            }

                            if (row.DataFields.Count > 0)
                            {
                                // Parent and element names go through FixNamespace, which replaces
                                // any ".list" inside them. The result, ending in a dot, is passed
                                // to Utils.GetObjectName.
                                row.ListName = Utils.GetObjectName(FixNamespace(currentName) + "." + FixNamespace(reader.LocalName) + ".");
                                yield return row;
                            }
                        }
                        else
                        {
                            if (reader.IsEmptyElement)
                            {
                                nameStack.Pop();
                            }
                            else
                            {
                                ExtractData(reader, currentName + "." + localName + ".", row,
                                    Utils.GetObjectName(currentName + "." + reader.LocalName), nameStack);
                            }
                            // A single complex element's columns merge into the root row instead
                            // of being yielded on their own.
                            fields.AddRange(row.DataFields);
                        }
                    }
                    else
                    {
                        // Any other schema type is ignored once the push is undone.
                        nameStack.Pop();
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == currentName && fields.Count > 0)
                {
                    yield return new DataFileRow { DataFields = fields };
                }
            }
        }

        /// <summary>
        /// Returns null for paths missing from the table; both parsers treat null as an element to
        /// skip.
        /// </summary>
        private XmlSchemaElement FindElement(string path, string namespaceUri)
        {
            if (!xsdElements.TryGetValue((path, namespaceUri), out var el))
                return null;
            return el;
        }

        /// <summary>
        /// Fills structure with the content of the element on top of nameStack, recursing for
        /// nested complex elements, and returns after popping that name at its end tag. currentName
        /// is the column prefix. It ends with "." for field-style nesting or with ".list" inside
        /// repeated structures, or it is a bare column used for Text nodes. Repeated children are
        /// collected into list fields whose Value is a List&lt;DataFileRow&gt;.
        /// </summary>
        private void ExtractData(XmlReader reader, string currentName, DataFileRow structure, string objectName, Stack<string> nameStack)
        {
            // Set when the reader already stands on the next node to process.
            bool positionedOnNext = false;
            while (positionedOnNext || reader.Read())
            {
                positionedOnNext = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The enclosing element's name is captured before the push and used to build
                    // column names under a ".list" prefix.
                    var parentName = nameStack.Peek();
                    nameStack.Push(reader.LocalName);

                    var el = FindElement(string.Join("/", nameStack.Reverse()), reader.NamespaceURI);
                    // Exact type comparison, so a complex type with simple content falls to the
                    // complex branch below. Elements unknown to the table are popped and skipped
                    // at the end.
                    if (el != null && el.ElementSchemaType.GetType() == typeof(XmlSchemaSimpleType))
                    {
                        if (el.MaxOccurs > 1)
                        {
                            string structureName = objectName + "." + reader.LocalName + ".list";
                            structureName = FixArrayName(structureName, reader.LocalName);
                            var columnName = el.GetCompositeNameForInput() + el.GetCompositeNameForColumn();
                            var vector = new DataFileRow();
                            while (reader.MoveToNextAttribute())
                            {
                                vector.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName + "." + reader.LocalName,
                                    Name = reader.LocalName,
                                    Value = reader.Value
                                });
                            }
                            reader.MoveToElement();
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                var value = reader.Value;
                                vector.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName,
                                    Name = columnName,
                                    Value = value
                                });
                            }

                            if (vector.DataFields.Count > 0)
                            {
                                // Children sharing a list name share one field: the first creates
                                // it holding [vector], and later ones append; e.g. three Tag
                                // elements give one field with three rows.
                                string listName = structureName.Replace(".list", string.Empty);
                                var l = structure.DataFields.FirstOrDefault(item => item.Name == listName);
                                if (l == null)
                                {
                                    structure.DataFields.Add(new DataFileField
                                    {
                                        ColumnName = columnName,
                                        Name = listName,
                                        Value = new List<DataFileRow> { vector },
                                        IsList = true
                                    });
                                }
                                else
                                {
                                    ((List<DataFileRow>)l.Value).Add(vector);
                                }
                            }
                        }
                        else
                        {
                            var name = reader.LocalName;
                            // Under a repeated structure the parent name is inserted, e.g.
                            // "Order.Line.list", parent "Line" and child "Sku" give
                            // "Order.Line.listLine.Sku". Otherwise the prefix already ends with a
                            // dot, e.g. "Order.Ship." plus "City".
                            string columnName = currentName.EndsWith(".list")
                                ? currentName + parentName + "." + name
                                : currentName + name;

                            while (reader.MoveToNextAttribute())
                            {
                                structure.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName + "." + reader.LocalName,
                                    Name = reader.LocalName,
                                    Value = reader.Value
                                });
                            }
                            reader.MoveToElement();
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                structure.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName,
                                    Name = name,
                                    Value = reader.Value
                                });
                            }
                        }
                        nameStack.Pop();
                    }
                    else if (el != null && el.ElementSchemaType.GetType() == typeof(XmlSchemaComplexType))
                    {
                        if (el.MaxOccurs > 1)
                        {
                            // Nested repeated complex element. Its row is filled recursively with
                            // the GetCompositeNameForInput result as prefix, then stored in
                            // structure under the element name with ".list" removed.
                            string elementName = objectName + "." + FixNamespace(reader.LocalName) + ".list";
                            elementName = FixArrayName(elementName, reader.LocalName);
                            var columnName = el.GetCompositeNameForInput();
                            var currentLocalName = reader.LocalName;
                            var row = new DataFileRow();
                            while (reader.MoveToNextAttribute())
                            {
                                row.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName + currentLocalName + "." + reader.LocalName,
                                    Name = reader.LocalName,
                                    Value = reader.Value
                                });
                            }
                            reader.MoveToElement();

                            if (reader.IsEmptyElement)
                            {
                                nameStack.Pop();
                            }
                            else
                            {
                                // For text-only content the text is read before recursing. The
                                // reader then stands on the text node, so the recursive call meets
                                // the end tag first, pops and returns, and the text is not added
                                // twice.
                                if (((XmlSchemaComplexType)el.ElementSchemaType).ContentType == XmlSchemaContentType.TextOnly)
                                {
                                    reader.Read();
                                    var value = reader.Value;
                                    row.DataFields.Add(new DataFileField
                                    {
                                        ColumnName = columnName + el.GetCompositeNameForColumn(),
                                        Name = columnName,
                                        Value = value
                                    });
                                }
                                ExtractData(reader, columnName, row, Utils.GetObjectName(elementName), nameStack);
                            }

                            elementName = elementName.Replace(".list", string.Empty);
                            var listField = structure.DataFields.FirstOrDefault(item => item.Name == elementName);
                            if (listField == null)
                            {
                                structure.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName,
                                    Name = elementName,
                                    Value = new List<DataFileRow> { row },
                                    IsList = true
                                });
                            }
                            else
                            {
                                ((List<DataFileRow>)listField.Value).Add(row);
                            }
                        }
                        else
                        {
                            // A single complex element extends the prefix with its own name, or,
                            // inside a repeated structure, with the GetCompositeNameForColumn
                            // result.
                            string columnName = currentName.EndsWith(".list")
                                ? currentName + el.GetCompositeNameForColumn()
                                : currentName + reader.LocalName;

                            while (reader.MoveToNextAttribute())
                            {
                                structure.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName + "." + reader.LocalName,
                                    Name = reader.LocalName,
                                    Value = reader.Value
                                });
                            }
                            reader.MoveToElement();

                            if (reader.IsEmptyElement)
                            {
                                nameStack.Pop();
                            }
                            else if (((XmlSchemaComplexType)el.ElementSchemaType).ContentType == XmlSchemaContentType.Mixed)
                            {
                                var innerXml = reader.ReadInnerXml();
                                structure.DataFields.Add(new DataFileField { ColumnName = columnName, Name = columnName, Value = innerXml });
                                nameStack.Pop();
                                positionedOnNext = true;
                                // The markup is wrapped in a dummy root so text and several child
                                // elements parse as one document. Each child element also becomes
                                // a column columnName.name, where a namespaced name prints as
                                // {uri}local.
                                foreach (var xnode in XElement.Parse("<x>" + innerXml + "</x>").Nodes())
                                {
                                    if (xnode is XElement xelement)
                                    {
                                        string name = columnName + "." + xelement.Name;
                                        structure.DataFields.Add(new DataFileField { ColumnName = name, Name = name, Value = xelement.Value });
                                    }
                                }
                            }
                            else
                            {
                                // Text-only content keeps the bare column name, so the Text branch
                                // below writes to it; element content gets a trailing dot so
                                // children append their own names.
                                ExtractData(reader,
                                    ((XmlSchemaComplexType)el.ElementSchemaType).ContentType == XmlSchemaContentType.TextOnly
                                        ? columnName
                                        : columnName + ".",
                                    structure,
                                    Utils.GetObjectName(objectName + "." + reader.LocalName),
                                    nameStack);
                            }
                        }
                    }
                    else
                    {
                        nameStack.Pop();
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text)
                {
                    structure.DataFields.Add(new DataFileField
                    {
                        ColumnName = currentName,
                        Name = currentName,
                        Value = reader.Value
                    });
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == nameStack.Peek())
                {
                    nameStack.Pop();
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps only the part after the last ".list" marker. E.g. "Order.Tag.list" gives
        /// "Order.Tag"; "A.list.B.list" splits into "A" and ".B" and gives ".list.B"; a name made
        /// only of markers falls back to defaultName.
        /// </summary>
        private static string FixArrayName(string name, string defaultName)
        {
            string fixedName = defaultName;
            string[] parts = name.Split(new string[] { ".list" }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0)
            {
                fixedName = parts[parts.Length - 1];
                if (parts.Length > 1)
                    fixedName = ".list" + fixedName;
            }
            return fixedName;
        }

        /// <summary>
        /// Parses the Model JSON with LitJson, skipping keys XmlReaderModel does not declare, and
        /// returns its Xsd text.
        /// </summary>
        private string GetXsd()
        {
            var modelRoot = LitJson.JsonMapper.ToObject<XmlSource.XmlReaderModel>(new LitJson.JsonReader(this.Model) { SkipNonMembers = true });
            return modelRoot.Xsd;
        }

        /// <summary>
        /// Replaces every ".list" with a fixed token, so that marker does not survive into a list
        /// name built from the result.
        /// </summary>
        private string FixNamespace(string name)
        {
            return name.Replace(".list", ".1Lf9uiOkdR");
        }
    }
}
