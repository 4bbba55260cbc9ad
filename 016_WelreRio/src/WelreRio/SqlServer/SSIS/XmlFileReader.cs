/*
 * Turns XML documents into flat DataFileRow records, using an XSD taken from the component's Model
 * property to decide which elements become columns, which repeat as lists and which nest. ReadData
 * first compiles the schema and indexes its elements by slash-joined path and namespace. It then
 * reads one file or variable stream directly, or reads many streams in parallel and passes their
 * rows through a queue to the single consuming enumerator. Both paths run the two private ReadData
 * overloads, which share a stack of open element names used to build each schema lookup key. The
 * nested overload fills one row recursively and closes the element its caller pushed.
 */
namespace WelreRio.SqlServer.SSIS
{
    using global::System;
    using global::System.Collections.Concurrent;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::System.Xml.Linq;
    using global::System.Xml;
    using global::System.Xml.Schema;
    using global::Ciloci.Flee;
    using global::LitJson;

    /// <summary>
    /// Construction only reads settings; the schema index is built at the start of each ReadData
    /// enumeration, so GetSchemaElement and both private readers depend on that step having run
    /// first.
    /// </summary>
    internal sealed class XmlFileReader : IDataFileReader
    {
        private readonly string fileName;

        private readonly string variableName;

        private readonly int parallelDegree;

        private readonly IDataFileHelper dataFileHelper;

        private ComponentHelper componentHelper;

        /// <summary>
        /// Maps (element path, namespace of the parent element) to the schema element registered
        /// for it; rebuilt on every ReadData call and read only through GetSchemaElement.
        /// </summary>
        private Dictionary<(string path, string namespaceName), XmlSchemaElement> schemaElements;

        public XmlFileReader(string fileName, ComponentHelper componentHelper, IDataFileHelper dataFileHelper)
        {
            this.fileName = fileName;
            this.componentHelper = componentHelper;
            this.dataFileHelper = dataFileHelper;
            // When this is non-empty, input comes from the named variable rather than from
            // fileName.
            this.variableName = this.componentHelper.GetPropertyAsString("VariableName");
            // Bounds Parallel.ForEach in multi-file mode; 1 is passed as the fallback value.
            this.parallelDegree = componentHelper.GetPropertyValue("MaxDegreeOfParallelism", 1);
        }

        internal string Model => this.componentHelper.GetPropertyAsString("Model");

        public List<SchemaNode> ExtractSchemaNodes() => throw new NotImplementedException();

        /// <summary>
        /// Returns false only when a non-empty name points to a file that does not exist; a null or
        /// empty name passes, and the file's content is not inspected.
        /// </summary>
        public bool IsFileInCorrectFormat()
        {
            if (!string.IsNullOrEmpty(this.fileName) && !File.Exists(this.fileName))
                return false;

            return true;
        }

        public IEnumerable<DataFileRow> ReadData()
        {
            // XmlSchema.Read with a null handler throws on a malformed schema, and Compile is
            // required because ElementSchemaType is only filled in after compilation, which both
            // the index walk and the readers depend on.
            var schemaSet = new XmlSchemaSet();
            using (var stringReader = new StringReader(this.GetSchemaString()))
            using (var xmlReader = XmlReader.Create(stringReader))
                schemaSet.Add(XmlSchema.Read(xmlReader, null));
            schemaSet.Compile();

            this.schemaElements = new Dictionary<(string path, string namespaceName), XmlSchemaElement>();
            // Only global elements start the walk; every child registered under them is descended
            // recursively.
            foreach (XmlQualifiedName qualifiedName in schemaSet.GlobalElements.Names)
                if ((schemaSet.GlobalElements[qualifiedName] as XmlSchemaElement) is XmlSchemaElement xmlSchemaElement)
                    this.ExtractSchemaElements(xmlSchemaElement);

            // Source priority: the enumerable variable named by VariableName, then the multi-file
            // enumerable built from fileName, and only when both are null a single document.
            var streamEnumerable = !string.IsNullOrEmpty(this.variableName) ? this.componentHelper.GetEnumerableVariable(this.variableName) : null;
            if (streamEnumerable == null)
                streamEnumerable = BaseFileHelper.GetEnumerableMultipleFiles(this.fileName);
            if (streamEnumerable == null)
            {
                // Without a variable the file is opened by name; otherwise the variable's stream
                // is read with CloseInput set, so disposing the reader also closes that stream.
                // MoveToContent then leaves the reader on the root element, whose name ReadData
                // takes as startName.
                using (var xmlReader = string.IsNullOrEmpty(this.variableName)
                    ? XmlReader.Create(this.fileName)
                    : XmlReader.Create(this.componentHelper.LoadStream(this.variableName, true, Encoding.UTF8.CodePage), new XmlReaderSettings { CloseInput = true }))
                {
                    xmlReader.MoveToContent();
                    var stack = new Stack<string>();
                    foreach (DataFileRow dataFileRow in this.ReadData(xmlReader, stack))
                        yield return dataFileRow;
                }
            }
            else
            {
                // Multi-file mode
                var streamContexts = Utils.GetStreamContexts(streamEnumerable, Encoding.UTF8);
                // The semaphore starts at zero and is released once per enqueued batch plus once
                // in the finally block, so the consumer wakes for every batch and at least once
                // after the producer ends, even when it throws.
                var queue = new ConcurrentQueue<List<DataFileRow>>();
                var semaphore = new SemaphoreSlim(0);
                var completed = false;
                var task = Task.Run(() =>
                {
                    try
                    {
                        Parallel.ForEach(streamContexts, new ParallelOptions { MaxDegreeOfParallelism = this.parallelDegree }, (sc) =>
                        {
                            this.componentHelper.ReportProcessStream(sc.FileName);
                            using (sc.Stream)
                            using (var xmlReader = XmlReader.Create(sc.Stream))
                            {
                                xmlReader.MoveToContent();
                                var stack = new Stack<string>();
                                // Rows are buffered per file in batches of 1000; for example 2500
                                // rows go out as 1000, 1000 and 500. One batch holds rows of one
                                // file, but batches from different files can interleave.
                                var dataRows = new List<DataFileRow>(1000);
                                foreach (DataFileRow dataFileRow in this.ReadData(xmlReader, stack))
                                {
                                    dataRows.Add(dataFileRow);
                                    if (dataRows.Count == 1000)
                                    {
                                        queue.Enqueue(dataRows);
                                        semaphore.Release();
                                        dataRows = new List<DataFileRow>(1000);
                                    }
                                }
                                if (dataRows.Count > 0)
                                {
                                    queue.Enqueue(dataRows);
                                    semaphore.Release();
                                }
                            }
                            // The context's OriginalStream is disposed separately, after the
                            // reader and its Stream are done.
                            sc.OriginalStream.Dispose();
                        });
                    }
                    finally
                    {
                        // The flag is set before the final release so that the woken consumer
                        // already sees it.
                        completed = true;
                        semaphore.Release();
                    }
                });
                // Each wake drains everything queued, so one drain can cover several releases;
                // later waits then return on an empty queue and loop. The loop exits only when the
                // producer is finished and nothing is left.
                while (true)
                {
                    semaphore.Wait();
                    while (queue.TryDequeue(out var dataRows))
                        foreach (var dataRow in dataRows)
                            yield return dataRow;
                    if (completed && queue.IsEmpty)
                        break;
                }
                // Rethrows any exception from the producer task once all queued rows have been
                // yielded; Parallel.ForEach reports failures as an AggregateException.
                task.GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Registers each child under the key parent path + "/" + child name with the parent's
        /// namespace. Only direct elements of a sequence or all, and elements of a choice inside a
        /// sequence, are taken; other particle shapes add nothing. The first registration for a key
        /// wins and is the only one descended.
        /// </summary>
        private void ExtractSchemaElements(XmlSchemaElement element)
        {
            if (element.ElementSchemaType is XmlSchemaComplexType complexType)
            {
                if (complexType.ContentTypeParticle is XmlSchemaSequence sequence)
                {
                    foreach (var item in sequence.Items)
                    {
                        if (item is XmlSchemaElement childElement)
                        {
                            var key = (element.GetXPath() + "/" + childElement.Name, element.QualifiedName.Namespace);
                            if (!this.schemaElements.ContainsKey(key))
                            {
                                this.schemaElements[key] = childElement;
                                this.ExtractSchemaElements(childElement);
                            }
                        }
                        else if (item is XmlSchemaChoice xmlSchemaChoice)
                        {
                            foreach (XmlSchemaElement choiceElement in xmlSchemaChoice.Items.OfType<XmlSchemaElement>())
                            {
                                var key = (element.GetXPath() + "/" + choiceElement.Name, element.QualifiedName.Namespace);
                                if (!this.schemaElements.ContainsKey(key))
                                {
                                    this.schemaElements[key] = choiceElement;
                                    this.ExtractSchemaElements(choiceElement);
                                }
                            }
                        }
                    }
                }
                else if (complexType.ContentTypeParticle is XmlSchemaAll xmlSchemaAll)
                {
                    foreach (var item in xmlSchemaAll.Items)
                    {
                        if (item is XmlSchemaElement childElement)
                        {
                            var key = (element.GetXPath() + "/" + childElement.Name, element.QualifiedName.Namespace);
                            if (!this.schemaElements.ContainsKey(key))
                            {
                                this.schemaElements[key] = childElement;
                                this.ExtractSchemaElements(childElement);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// The reader stands on the root element; its name is the start of every column name and
        /// every schema path built below.
        /// </summary>
        private IEnumerable<DataFileRow> ReadData(XmlReader xmlReader, Stack<string> stack)
        {
            var startName = xmlReader.LocalName;
            stack.Push(startName);
            var dataRow = new List<DataFileField>();

            // Root attributes become fields such as "Root.@id"; attributes with the prefix xsi are
            // skipped.
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.Prefix != "xsi")
                {
                    dataRow.Add(new DataFileField
                    {
                        ColumnName = startName + ".@" + xmlReader.LocalName,
                        Name = xmlReader.LocalName,
                        Value = xmlReader.Value
                    });
                }
            }

            xmlReader.MoveToElement();
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    stack.Push(xmlReader.LocalName);
                    // A Stack enumerates newest first, so Reverse gives root-first order: pushes
                    // of Root, Order, Id give the key "Root/Order/Id". An element with no schema
                    // entry is popped at once while the reader keeps going into its content.
                    var schemaKey = string.Join("/", stack.Reverse());
                    var xmlSchemaElement = this.GetSchemaElement(schemaKey, xmlReader.NamespaceURI);
                    if (xmlSchemaElement != null)
                    {
                        var xmlSchemaType = xmlSchemaElement.ElementSchemaType;
                        if (xmlSchemaType is XmlSchemaSimpleType ||
                            (xmlSchemaType is XmlSchemaComplexType complexType && complexType.ContentModel is XmlSchemaSimpleContent))
                        {
                            // Each occurrence of a repeating simple element is yielded as its own
                            // row. Its ListName is the corrected table name without slashes, for
                            // example "Root.{Tag}/" becomes "Root.{Tag". The value comes from the
                            // node after a single Read.
                            if (xmlSchemaElement.MaxOccurs > 1)
                            {
                                var dataTableName = startName + ".{" + xmlReader.LocalName + "}" + "/";
                                dataTableName = CorrectDataTableName(dataTableName, xmlReader.LocalName);
                                var rowKey = xmlSchemaElement.GetCompositeNameForInput() + xmlSchemaElement.GetCompositeNameForColumn();
                                var dataRow2 = new DataFileRow();
                                while (xmlReader.MoveToNextAttribute())
                                {
                                    dataRow2.DataFields.Add(new DataFileField
                                    {
                                        ColumnName = rowKey + ".@" + xmlReader.LocalName,
                                        Name = xmlReader.LocalName,
                                        Value = xmlReader.Value,
                                    });
                                }

                                xmlReader.MoveToElement();
                                if (!xmlReader.IsEmptyElement)
                                {
                                    xmlReader.Read();
                                    var value = xmlReader.Value;
                                    dataRow2.DataFields.Add(new DataFileField
                                    {
                                        ColumnName = rowKey,
                                        Name = rowKey,
                                        Value = value,
                                    });
                                }

                                if (dataRow2.DataFields.Count > 0)
                                {
                                    dataRow2.ListName = dataTableName.Replace("/", string.Empty);
                                    yield return dataRow2;
                                }
                            }
                            else
                            {
                                // Single simple values and their attributes join the root row as
                                // "Root.child" and "Root.child.@attr"; that row is only yielded at
                                // the root end tag.
                                var name = startName + "." + xmlReader.LocalName;
                                while (xmlReader.MoveToNextAttribute())
                                {
                                    dataRow.Add(new DataFileField
                                    {
                                        ColumnName = name + ".@" + xmlReader.LocalName,
                                        Name = xmlReader.LocalName,
                                        Value = xmlReader.Value,
                                    });
                                }
                                xmlReader.MoveToElement();
                                // The content is read through a subtree reader that leaves the
                                // reader on the end tag, which the outer loop's next Read passes.
                                if (!xmlReader.IsEmptyElement)
                                {
                                    dataRow.Add(new DataFileField
                                    {
                                        ColumnName = name,
                                        Name = xmlReader.LocalName,
                                        Value = ReadElementContentInSubtree(xmlReader),
                                    });
                                }
                            }
                            // Closes the element pushed above, since no recursion runs for simple
                            // elements to pop it.
                            stack.Pop();
                        }
                        else if (xmlSchemaType is XmlSchemaComplexType)
                        {
                            // Attribute columns of a repeating complex child include the element
                            // name twice, as in "Root.Item/Item.@a"; a single child gives
                            // "Root.Item.@a".
                            var dataRow2 = new DataFileRow();
                            var elementName = xmlReader.LocalName;
                            var maxOccurs = xmlSchemaElement.MaxOccurs;
                            while (xmlReader.MoveToNextAttribute())
                            {
                                dataRow2.DataFields.Add(new DataFileField
                                {
                                    ColumnName = maxOccurs > 1
                                        ? startName + "." + elementName + "/" + elementName + ".@" + xmlReader.LocalName
                                        : startName + "." + elementName + ".@" + xmlReader.LocalName,
                                    Name = xmlReader.LocalName,
                                    Value = xmlReader.Value,
                                });
                            }

                            xmlReader.MoveToElement();
                            // For a non-empty element the nested ReadData pops it at its end tag;
                            // an empty element has no end tag, so it is popped here. A repeating
                            // child is yielded as its own row, while a single child's fields are
                            // merged into the root row.
                            if (maxOccurs > 1)
                            {
                                if (xmlReader.IsEmptyElement)
                                    stack.Pop();
                                else
                                    this.ReadData(xmlReader, startName + "." + elementName + "/", dataRow2,
                                        Utils.GetObjectName(startName + ".{" + xmlReader.LocalName + "}" + "/"), stack);

                                if (dataRow2.DataFields.Count > 0)
                                {
                                    dataRow2.ListName = Utils.GetObjectName(this.CorrectName(startName) + ".{" + this.CorrectName(xmlReader.LocalName) + ".{");
                                    yield return dataRow2;
                                }
                            }
                            else
                            {
                                if (xmlReader.IsEmptyElement)
                                    stack.Pop();
                                else
                                    this.ReadData(xmlReader, startName + "." + elementName + ".", dataRow2,
                                        Utils.GetObjectName(startName + ".{" + xmlReader.LocalName), stack);

                                dataRow.AddRange(dataRow2.DataFields);
                            }
                        }
                        else
                            stack.Pop();
                    }
                    else
                        stack.Pop();
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.LocalName == startName && dataRow.Count > 0)
                {
                    yield return new DataFileRow { DataFields = dataRow };
                }
            }
        }

        /// <summary>
        /// Fills dataRow until it meets the end tag that matches the stack top, then pops that name
        /// and returns; the caller must have pushed the element whose content is being read. A
        /// columnPrefix that ends in "/" marks a repeating parent, whose name then goes into child
        /// column names.
        /// </summary>
        private void ReadData(XmlReader xmlReader, string columnPrefix, DataFileRow dataRow, string objectName, Stack<string> stack)
        {
            // Set when the reader already stands on the next node to process.
            bool positionedOnNext = false;
            while (positionedOnNext || xmlReader.Read())
            {
                positionedOnNext = false;
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    var parentName = stack.Peek();
                    stack.Push(xmlReader.LocalName);
                    var schemaKey = string.Join("/", stack.Reverse());
                    var xmlSchemaElement = this.GetSchemaElement(schemaKey, xmlReader.NamespaceURI);
                    // The exact type checks send complex types with simple content to the complex
                    // branch below, where TextOnly content is handled.
                    if (xmlSchemaElement != null && xmlSchemaElement.ElementSchemaType.GetType() == typeof(XmlSchemaSimpleType))
                    {
                        if (xmlSchemaElement.MaxOccurs > 1)
                        {
                            var dataTableName = objectName + ".{" + xmlReader.LocalName + "}" + "/";
                            dataTableName = CorrectDataTableName(dataTableName, xmlReader.LocalName);
                            var rowKey = xmlSchemaElement.GetCompositeNameForInput() + xmlSchemaElement.GetCompositeNameForColumn();
                            var dataRow2 = new DataFileRow();
                            while (xmlReader.MoveToNextAttribute())
                            {
                                dataRow2.DataFields.Add(new DataFileField
                                {
                                    ColumnName = rowKey + ".@" + xmlReader.LocalName,
                                    Name = xmlReader.LocalName,
                                    Value = xmlReader.Value,
                                });
                            }

                            xmlReader.MoveToElement();
                            if (!xmlReader.IsEmptyElement)
                            {
                                xmlReader.Read();
                                dataRow2.DataFields.Add(new DataFileField
                                {
                                    ColumnName = rowKey,
                                    Name = rowKey,
                                    Value = xmlReader.Value,
                                });
                            }

                            // Occurrences gather into one list field: the first creates an IsList
                            // field holding a List<DataFileRow>, and later ones with the same Name
                            // are appended, so two Phone elements give one field with two rows.
                            if (dataRow2.DataFields.Count > 0)
                            {
                                var listName = dataTableName.Replace("/", string.Empty);
                                var dataFileField = dataRow.DataFields.FirstOrDefault(df => df.Name == listName);
                                if (dataFileField == null)
                                {
                                    dataRow.DataFields.Add(new DataFileField
                                    {
                                        ColumnName = rowKey,
                                        Name = listName,
                                        Value = new List<DataFileRow> { dataRow2 },
                                        IsList = true,
                                    });
                                }
                                else
                                    ((List<DataFileRow>)dataFileField.Value).Add(dataRow2);

                            }
                        }
                        else
                        {
                            var elementName = xmlReader.LocalName;
                            // With prefix "Root.Customer." the name becomes "Root.Customer.Name";
                            // with prefix "Root.Order/" and parent "Order" it becomes
                            // "Root.Order/Order.Id".
                            var name = columnPrefix.EndsWith("/") ? columnPrefix + parentName + "." + elementName : columnPrefix + elementName;
                            while (xmlReader.MoveToNextAttribute())
                            {
                                dataRow.DataFields.Add(new DataFileField
                                {
                                    ColumnName = name + ".@" + xmlReader.LocalName,
                                    Name = xmlReader.LocalName,
                                    Value = xmlReader.Value,
                                });
                            }
                            xmlReader.MoveToElement();
                            if (!xmlReader.IsEmptyElement)
                            {
                                xmlReader.Read();
                                dataRow.DataFields.Add(new DataFileField
                                {
                                    ColumnName = name,
                                    Name = elementName,
                                    Value = xmlReader.Value,
                                });
                            }
                        }
                        stack.Pop();
                    }
                    else if (xmlSchemaElement != null && xmlSchemaElement.ElementSchemaType.GetType() == typeof(XmlSchemaComplexType))
                    {
                        // Each occurrence of a repeating complex element gets its own child row,
                        // filled recursively and then added to the list field named by the
                        // corrected table name without slashes.
                        if (xmlSchemaElement.MaxOccurs > 1)
                        {
                            var dataTableName = objectName + ".{" + this.CorrectName(xmlReader.LocalName) + "}" + "/";
                            dataTableName = CorrectDataTableName(dataTableName, xmlReader.LocalName);
                            var columnName = xmlSchemaElement.GetCompositeNameForInput();
                            var attributeName = xmlReader.LocalName;
                            var dataRow2 = new DataFileRow();
                            while (xmlReader.MoveToNextAttribute())
                            {
                                dataRow2.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName + attributeName + ".@" + xmlReader.LocalName,
                                    Name = xmlReader.LocalName,
                                    Value = xmlReader.Value,
                                });
                            }

                            xmlReader.MoveToElement();
                            if (xmlReader.IsEmptyElement)
                                stack.Pop();
                            else
                            {
                                // For TextOnly content the text is read here; the recursion then
                                // starts on the text node and closes at the end tag.
                                if (((XmlSchemaComplexType)xmlSchemaElement.ElementSchemaType).ContentType == XmlSchemaContentType.TextOnly)
                                {
                                    xmlReader.Read();
                                    var value = xmlReader.Value;
                                    dataRow2.DataFields.Add(new DataFileField
                                    {
                                        ColumnName = columnName + xmlSchemaElement.GetCompositeNameForColumn(),
                                        Name = columnName,
                                        Value = value,
                                    });
                                }

                                this.ReadData(xmlReader, columnName, dataRow2, Utils.GetObjectName(dataTableName), stack);
                            }

                            dataTableName = dataTableName.Replace("/", string.Empty);
                            var dataFileField = dataRow.DataFields.FirstOrDefault(df => df.Name == dataTableName);
                            if (dataFileField == null)
                            {
                                dataRow.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName,
                                    Name = dataTableName,
                                    Value = new List<DataFileRow> { dataRow2 },
                                    IsList = true
                                });
                            }
                            else
                                ((List<DataFileRow>)dataFileField.Value).Add(dataRow2);
                        }
                        else
                        {
                            var columnName = columnPrefix.EndsWith("/") ? columnPrefix + xmlSchemaElement.GetCompositeNameForColumn() : columnPrefix + xmlReader.LocalName;
                            while (xmlReader.MoveToNextAttribute())
                            {
                                dataRow.DataFields.Add(new DataFileField
                                {
                                    ColumnName = columnName + ".@" + xmlReader.LocalName,
                                    Name = xmlReader.LocalName,
                                    Value = xmlReader.Value,
                                });
                            }

                            xmlReader.MoveToElement();
                            if (xmlReader.IsEmptyElement)
                                stack.Pop();
                            else if (((XmlSchemaComplexType)xmlSchemaElement.ElementSchemaType).ContentType == XmlSchemaContentType.Mixed)
                            {
                                // ReadInnerXml returns the inner markup and leaves the reader on
                                // the node after the end tag. positionedOnNext keeps the loop from
                                // reading past that node, and the stack is popped here because no
                                // end tag will be seen. The wrapper element lets a fragment with
                                // several top-level nodes parse, and each child element adds a
                                // column "col/child" holding its text.
                                var value = xmlReader.ReadInnerXml();
                                dataRow.DataFields.Add(new DataFileField { ColumnName = columnName, Name = columnName, Value = value });
                                stack.Pop();
                                positionedOnNext = true;
                                foreach (XNode node in XElement.Parse($"<zz>{value}</zz>").Nodes())
                                {
                                    if (node is XElement child)
                                    {
                                        var mixedColumnName = $"{columnName}/{child.Name}";
                                        dataRow.DataFields.Add(new DataFileField { ColumnName = mixedColumnName, Name = mixedColumnName, Value = child.Value });
                                    }
                                }
                            }
                            else
                            {
                                // TextOnly content keeps the prefix without "/", so the
                                // recursion's text node is stored under columnName; otherwise the
                                // "/" makes nested simple children include the parent name.
                                var pathName = (((XmlSchemaComplexType)xmlSchemaElement.ElementSchemaType).ContentType == XmlSchemaContentType.TextOnly) ? columnName : columnName + "/";
                                this.ReadData(xmlReader, pathName, dataRow, Utils.GetObjectName(objectName + "/" + xmlReader.LocalName), stack);
                            }
                        }
                    }
                    else
                        stack.Pop();
                }
                else if (xmlReader.NodeType == XmlNodeType.Text)
                    dataRow.DataFields.Add(new DataFileField
                    {
                        ColumnName = columnPrefix,
                        Name = columnPrefix,
                        Value = xmlReader.Value,
                    });
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.LocalName == stack.Peek())
                {
                    stack.Pop();
                    return;
                }
            }
        }

        /// <summary>
        /// Escapes dots so they don't read as name separators: "a.b" becomes "a%2Eb".
        /// </summary>
        private string CorrectName(string str) => str.Replace(".", "%2E");

        /// <summary>
        /// Reads the current element's content through a subtree reader, leaving the reader on its
        /// end tag.
        /// </summary>
        private static string ReadElementContentInSubtree(XmlReader xmlReader)
        {
            using (var subtreeReader = xmlReader.ReadSubtree())
            {
                subtreeReader.MoveToContent();
                return subtreeReader.ReadElementContentAsString();
            }
        }

        /// <summary>
        /// Keeps the last "}/"-separated segment, prefixing "}" when there was more than one:
        /// "A.{B}/C.{D}/" gives "}C.{D", and "Root.{Tag}/" gives "Root.{Tag". If no segment is
        /// found, the local name is returned.
        /// </summary>
        private static string CorrectDataTableName(string dataTableName, string localName)
        {
            var correctDataTableName = localName;
            var splitNames = dataTableName.Split(new[] { "}/" }, StringSplitOptions.RemoveEmptyEntries);
            if (splitNames.Length > 0)
            {
                correctDataTableName = splitNames[splitNames.Length - 1];
                if (splitNames.Length > 1)
                    correctDataTableName = "}" + correctDataTableName;
            }

            return correctDataTableName;
        }

        /// <summary>
        /// Parses the Model JSON on every call, skipping members the model type lacks, and returns
        /// its Xsd text.
        /// </summary>
        private string GetSchemaString() => LitJson.JsonMapper.ToObject<XmlSource.XmlReaderModel>(new JsonReader(this.Model) { SkipNonMembers = true }).Xsd;

        /// <summary>
        /// Returns null for an unregistered path, which callers treat as an unknown element and
        /// pop.
        /// </summary>
        private XmlSchemaElement GetSchemaElement(string schemaPath, string namespaceName) =>
            this.schemaElements.TryGetValue((schemaPath, namespaceName), out var xmlSchemaElement) ? xmlSchemaElement : null;
    }
}
