/*
 * Converts an XSD into a TreeView node tree plus a list of inputs (or outputs) with typed columns,
 * and persists that result as a JSON model. ImportXsdSchema drives the work in a fixed order:
 * ParseIncludes merges included files into the root schema, PatchReferences inlines element, type,
 * group and attribute references by cloning through serialize-and-reread, GetComplexRootElements
 * picks the root element, and BuildTree walks the flattened schema. In the tree, array elements
 * become inputs and simple elements or attributes become columns of the nearest input above them.
 * validationErrors is reset by every schema read, while arrayXPaths and currentParentSchema exist
 * only during an import. Failures show a message box and return false or null when interactive,
 * and throw otherwise.
 */
using LitJson;
using Microsoft.VisualBasic;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Keeps the last successful import in schema, inputs, valueBindings and rootNode, which the
    /// Model property and the public getters expose; the other fields are working state of one
    /// import.
    /// </summary>
    internal sealed class XsdSchemaImporter
    {
        #region Events

        /// <summary>
        /// Raised only by GetComplexRootElements, and only when interactive and the schema has more
        /// than one complex top-level element; the handler answers by setting SelectedElementName
        /// on the argument.
        /// </summary>
        public delegate void SelectElementHandler(object sender, SelectElementEventArgs e);
        public event SelectElementHandler SelectElement;

        #endregion

        /// <summary>
        /// Used as the column name of the one-character DT_WSTR column that ImportXsdSchema adds to
        /// an input that has no columns of its own but has another input whose name begins with its
        /// name.
        /// </summary>
        const string DIRECT_ARRAY_KEY = "@@@";
        
        /// <summary>
        /// Maps each tree node type to the ImageList key that GetImageKey returns; a type missing
        /// from the map makes the SortedDictionary indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly SortedDictionary<ElementWrapper.NodeType, string> imageKeyMap = new SortedDictionary<ElementWrapper.NodeType, string>()
        {
			{ ElementWrapper.NodeType.InputElement, "Input" },
            { ElementWrapper.NodeType.ComplexElement, "Complex" },
            { ElementWrapper.NodeType.SimpleElement, "Simple" },
            { ElementWrapper.NodeType.Attribute, "Attribute" }
        };

        /// <summary>
        /// Chooses the error style for the whole class: true shows a MessageBox and makes the
        /// method return false or null, false throws an Exception carrying the same message.
        /// </summary>
        private readonly bool interactive = false;
        /// <summary>
        /// Passed to CommonDataTypesProvider.GetByXmlType in CreateColumn, so it must be set before
        /// ImportXsdSchema for locale-dependent type mapping.
        /// </summary>
        private int localeId;
        /// <summary>
        /// Decides whether the Model property reads and writes the source model (outputs only) or
        /// the destination model (inputs plus value bindings).
        /// </summary>
        private ComponentMode mode;
        /// <summary>
        /// Assigned only by a successful import or by the Model setter; the Model getter serializes
        /// it, and ResolveSimpleContentRestriction falls back to it when no import is running.
        /// </summary>
        private XmlSchema schema;
        private List<XmlInputOutput> inputs;
        /// <summary>
        /// Each XmlSchema.Read callback appends to this builder after it has been recreated, so
        /// messages from one read never mix with another; ReadSchema is the only method that
        /// inspects it after reading.
        /// </summary>
        private StringBuilder validationErrors;
        private List<XmlDestination.ValueBinding> valueBindings;
        /// <summary>
        /// Non-null only between tree building and the finally block of ImportXsdSchema, so
        /// restriction lookups during an import search the patched schema being imported rather
        /// than the previously committed one.
        /// </summary>
        private XmlSchema currentParentSchema;
        /// <summary>
        /// XPaths of the wrapper elements that PatchGroupRef creates for direct-array group
        /// references; SetupInputNode marks inputs at these paths as arrays, and the list is null
        /// outside an import.
        /// </summary>
        private List<string> arrayXPaths;
        /// <summary>
        /// Names of simple types already hoisted by PatchComplexContentReference during the current
        /// PatchReferences run, so a base type shared by several elements is copied to the root
        /// schema only once.
        /// </summary>
        private List<string> flatenedXPathes;
        /// <summary>
        /// The node built for the selected top-level element, detached from its temporary parent so
        /// that it is itself a root.
        /// </summary>
        private TreeNode rootNode;
        /// <summary>
        /// Full paths of schema files already merged in this import, compared case-insensitively,
        /// so a file included twice or through a cycle is read only once.
        /// </summary>
        private HashSet<string> includedSchemaPaths;

        public XsdSchemaImporter(bool interactive)
        {
            this.interactive = interactive;
        }

        /// <summary>
        /// Reads an XSD file without compiling it; syntax problems reported through the validation
        /// callback are gathered instead of thrown, then turned into one message that is shown
        /// (returning null) or thrown.
        /// </summary>
        public XmlSchema ReadSchema(string filePath)
        {
            XmlSchema xmlSchema;
            using (TextReader textReader = System.IO.File.OpenText(filePath))
            {
                validationErrors = new StringBuilder();
                xmlSchema = XmlSchema.Read(textReader, (o, e) =>
                {
                    // The separator goes only between messages, so errors "a" and "b" produce "a",
                    // a newline, "b", with no leading blank line.
                    if (validationErrors.Length > 0)
                        validationErrors.Append(Environment.NewLine);
                    validationErrors.Append(e.Message);
                });    

                // The check runs inside the using block, so the file reader is disposed on every
                // path, including the interactive early return of null.
                if (validationErrors.Length > 0)
                {
                    string message = string.Format(Res.XmlDestination.XSDSyntaxErrors_1P, validationErrors);
                    if (interactive)
                    {
                        MessageBox.Show(message, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                    else
                        throw new Exception(message);
                }
            }
            return xmlSchema;
        }

        /// <summary>
        /// Produces the XSD text of a schema; besides persisting the model, the patch methods use
        /// it to clone a single object by wrapping it in a fresh XmlSchema, writing it and reading
        /// it back.
        /// </summary>
        public static string ConvertSchemaToString(XmlSchema schema)
        {
            // write to string
            string res;
            using (StringWriter writer = new StringWriter())
            {
                schema.Write(writer);
                res = writer.ToString();
            }
            return res;
        }

        /// <summary>
        /// Mutates the passed schema in place: includes are merged and removed, references are
        /// inlined and unused top-level definitions are detached. Results are committed to the
        /// fields only after every validation passes, so a failed import keeps the previous schema,
        /// inputs and bindings, although rootNode is cleared at the start either way.
        /// </summary>
        public bool ImportXsdSchema(XmlSchema schema, string xsdFolderPath)
        {
            try
            {
                // build list of arrays first for post processing and flatening
                // need the list of arrays first before the rest of structures are processed
                // to avoid confusion when the post processed flatened arrays are also included in the list of arrays
                arrayXPaths = new List<string>();

                // clean the root node
                rootNode = null;

                // The same schema is both the merge target and the first include source, so nested
                // includes all land in the root schema's Items.
                XmlSchema current = schema;

                // parse and add relative schemas
                includedSchemaPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // xsdFolderPath resolves include locations that are bare file names; locations
                // that contain a folder are used as they stand.
                ParseIncludes(current, schema, xsdFolderPath);

                // parse and patch referenced types
                PatchReferences(schema);

                // inputs per array and non-array structures
                List<XmlInputOutput> inputs = new List<XmlInputOutput>();

                // filter in XML elements with complex schema type
                XmlSchemaObjectCollection xsocCcomplex = GetComplexRootElements(schema);

                // Must be set before BuildTree, because CreateColumn and GetXmlTypeName reach
                // ResolveSimpleContentRestriction, which prefers this schema over the committed
                // one.
                currentParentSchema = schema;

                // Temporary parent whose first child becomes the selected element's node;
                // GetOrCreateInput relies on this by taking GetRoot(node).Nodes[0] when it needs
                // to create the root input.
                TreeNode root = new TreeNode();
                if (!BuildTree(root, inputs, xsocCcomplex))
                    return false;

                // validate minimum one input element
                if (inputs.Count == 0)
                {
                    if (interactive)
                    {
                        MessageBox.Show(Res.XmlDestination.XSDNoInputs, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                        throw new Exception(Res.XmlDestination.XSDNoInputs);
                }

                // validate scalar inputs
                foreach (XmlInputOutput input in inputs)
                {
                    // An input without columns is kept only when another input's name starts with
                    // its name. For example, with inputs named "Orders" and "OrdersItem", "Orders"
                    // gets the placeholder column; a lone empty input is reported as an error
                    // naming its XPath.
                    if (input.Columns.Count == 0)
                    {
                        bool hasSubInput = false;
                        foreach (XmlInputOutput otherInput in inputs)
                        {
                            if (otherInput == input)
                                continue;

                            if (otherInput.Name.StartsWith(input.Name))
                            {
                                hasSubInput = true;
                                break;
                            }
                        }

                        if (hasSubInput)
                        {
                            // The placeholder column has an empty XPath property, unlike columns
                            // from CreateColumn, which carry the XPath of their schema object.
                            input.Columns.Add(
                                new RefreshColumn()
                                {
                                    Name = DIRECT_ARRAY_KEY,
                                    DataType = DataType.DT_WSTR,
                                    Length = 1,
                                    Properties = new PropertyDefinition[]
                                    {
                                        new PropertyDefinition()
                                        {
                                            Description = Res.XmlDestination.ColumnColumnNameDesc,
                                            IsHidden = false,
                                            Name = Res.XmlDestination.ColumnXPathName,
                                            Value = string.Empty
                                        }
                                    }
                                });
                        }
                        else
                        {
                            // no columns found - error
                            string error = string.Format(Res.XmlDestination.XSDNOColumnsForInput_1P, input.Properties.Single(q => q.Name == XmlExtensions.PROPERTY_XPATH).Value);
                            if (interactive)
                            {
                                MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            else
                                throw new Exception(error);
                        }
                    }
                }

                this.schema = schema;
                this.inputs = inputs;
                // Bindings start empty after each successful import, discarding any bindings that
                // came with an earlier model.
                this.valueBindings = new List<XmlDestination.ValueBinding>();
                // BuildTree has added at least one node by now, because a non-empty inputs list
                // needs the selected element's node. Removing that node gives it a null Parent,
                // which GetRoot treats as the top.
                this.rootNode = root.Nodes[0];
                root.Nodes.Remove(this.rootNode);
                return true;
            }
            catch (Exception ex)
            {
                if (interactive)
                    MessageBox.Show(string.Format(Res.XmlDestination.XSDImportException_1P, ex.Message), Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    throw;
                return false;
            }
            finally
            {
                // Cleared on every exit path so that SetupInputNode, when called later from
                // outside an import, finds no array list and adds no array marker.
                currentParentSchema = null;
                arrayXPaths = null;
            }
        }

        #region Properties

        internal int LocaleId
        {
            set { this.localeId = value; }
            get { return localeId; }
        }

        /// <summary>
        /// Set Mode before assigning Model, because the setter chooses which model class to parse
        /// by this value.
        /// </summary>
        internal ComponentMode Mode
        {
            get { return mode; }
            set { mode = value; }       
        }

        /// <summary>
        /// The getter embeds the current schema as XSD text next to the inputs and, in destination
        /// mode, the value bindings, then serializes the result with LitJson; it needs a schema, so
        /// call it only after an import or a set.
        /// </summary>
        internal string Model
        {
            get
            {
                object model;
                string xsd = ConvertSchemaToString(schema);
                if (Mode == ComponentMode.Source)
                    model = new XmlSource.XmlReaderModel() { Outputs = inputs, Xsd = xsd };
                else
                    model = new XmlDestination.XmlGeneratorModel() { Inputs = inputs, ValueBindings = valueBindings, Xsd = xsd };
                return JsonMapper.ToJson(model);
            }
            set
            {
                // An empty or whitespace value resets to a minimal model: one root element whose
                // anonymous complex type has an empty sequence, and one root input with empty name
                // and XPath properties, the same shape CreateInput produces for the root.
                if (string.IsNullOrWhiteSpace(value))
                {
                    schema = new XmlSchema();
                    XmlSchemaElement rootElement = new XmlSchemaElement()
                    {
                        Name = Res.XmlDestination.RootName,
                        SchemaType = new XmlSchemaComplexType()
                        {
                            Particle = new XmlSchemaSequence()
                        }
                    };
                    schema.Items.Add(rootElement);
                    inputs = new List<XmlInputOutput>() 
                    { 
                        new XmlInputOutput() 
                        { 
                            Name = Res.XmlDestination.RootName,
                            Properties = new List<PropertyDefinition>() 
                            {
                                new PropertyDefinition()
                                {
                                    Name = XmlExtensions.PROPERTY_NAME,
                                    Description = Res.XmlDestination.XmlPathDesc,
                                    Value = string.Empty
                                },
                                new PropertyDefinition()
                                {
                                    Name = XmlExtensions.PROPERTY_XPATH,
                                    Description = Res.XmlDestination.InputOutputXPathDesc,
                                    Value = string.Empty
                                }
                            },
                            Columns = new List<RefreshColumn>()
                        }
                    };
                    valueBindings = new List<XmlDestination.ValueBinding>();
                    return;
                }

                // In source mode only the schema and the outputs are replaced, so valueBindings
                // keeps whatever it held before; XSD read errors are collected but not reported
                // here.
                if (mode == ComponentMode.Source)
                {
                    var model = XmlSource.XmlReaderModel.Parse(value);
                    using (StringReader reader = new StringReader(model.Xsd))
                    {
                        validationErrors = new StringBuilder();
                        schema = XmlSchema.Read(reader, (o, e) =>
                        {
                            if (validationErrors.Length > 0)
                                validationErrors.Append(Environment.NewLine);
                            validationErrors.Append(e.Message);
                        });
                    }
                    inputs = model.Outputs;
                }
                else
                {
                    XmlDestination.XmlGeneratorModel model = XmlDestination.XmlGeneratorModel.Parse(value);
                    using (StringReader reader = new StringReader(model.Xsd))
                    {
                        validationErrors = new StringBuilder();
                        schema = XmlSchema.Read(reader, (o, e) =>
                        {
                            if (validationErrors.Length > 0)
                                validationErrors.Append(Environment.NewLine);
                            validationErrors.Append(e.Message);
                        });
                    }
                    inputs = model.Inputs;
                    valueBindings = model.ValueBindings;
                }
            }
        }

		/// <summary>
		/// Null before the first successful import and between the start of an import and its
		/// success.
		/// </summary>
		public TreeNode RootNode
		{
			get { return rootNode; }
		}

		public XmlSchema Schema
        {
            get { return schema; }
        }

        public List<XmlInputOutput> Inputs
        {
            get { return inputs; }
        }

        public List<XmlDestination.ValueBinding> ValueBindings
        {
            get { return valueBindings; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Collects top-level elements that carry an inline complex type. Because PatchReferences
        /// has already inlined internal named types, elements declared with type="SomeInternalType"
        /// count as well.
        /// </summary>
        private XmlSchemaObjectCollection GetComplexRootElements(XmlSchema schema)
        {
            // find all complex root elements
            XmlSchemaObjectCollection xsocCcomplex = new XmlSchemaObjectCollection();
            foreach (XmlSchemaObject so in schema.Items)
            {
                XmlSchemaElement elem;
                if (((elem = so as XmlSchemaElement) != null) && (elem.SchemaType is XmlSchemaComplexType))
                    xsocCcomplex.Add(elem);
            }

            // check if available and allow selection 
            if (xsocCcomplex.Count > 1)
            {
                List<string> names = new List<string>();
                foreach (XmlSchemaObject o in xsocCcomplex)
                {
                    XmlSchemaElement elem = (XmlSchemaElement)o;
                    names.Add(elem.Name);
                }

                // When the handler picks a name that matches, only that element is returned; with
                // no selection, no match or a non-interactive importer, the first candidate is
                // used.
                if (interactive)
                {
                    SelectElementEventArgs args = new SelectElementEventArgs(names);
                    SelectElement(this, args);
                    if (args.SelectedElementName != null)
                    {
                        foreach (XmlSchemaObject o in xsocCcomplex)
                        {
                            XmlSchemaElement elem = (XmlSchemaElement)o;
                            if (elem.Name == args.SelectedElementName)
                                return new XmlSchemaObjectCollection() { elem };
                        }
                    }
                }
                // For example, with top-level elements A and B both complex and no selection, only
                // A is built into the tree.
                return new XmlSchemaObjectCollection() { xsocCcomplex[0] };
            }
            else
                return xsocCcomplex;
        }

        /// <summary>
        /// schema receives the merged items, while schemaInclude supplies the include list; the
        /// first call passes the root schema for both, and recursive calls pass each child file as
        /// schemaInclude.
        /// </summary>
        private void ParseIncludes(XmlSchema schema, XmlSchema schemaInclude, string pathDir)
        {
            var çhildren = schemaInclude.Includes;
            foreach (var child in çhildren)
            {
                // Every entry of Includes is treated as an external reference, so includes,
                // imports and redefines are all merged the same way.
                string filePath = ((XmlSchemaExternal)child).SchemaLocation;
                if (string.IsNullOrEmpty(filePath))
                    continue;
                // A bare file name is resolved against the including schema's folder.
                if (Path.GetDirectoryName(filePath) == string.Empty)
                    filePath = Path.Combine(pathDir ?? string.Empty, filePath);
                // Each file is merged only once, so circular includes stop at the first repeat.
                if (!includedSchemaPaths.Add(Path.GetFullPath(filePath)))
                    continue;
                // Child items are appended to the root schema's Items and re-parented there, so
                // later name lookups and patching see included definitions as if they were
                // declared in the root file.
                var childSchema = ReadSchema(filePath);
                foreach (XmlSchemaObject i in childSchema.Items)
                {
                    // add child schema child items except for includes that should have been removed already
                    if (!(i is XmlSchemaInclude))
                    {
                        schema.Items.Add(i);
                        i.Parent = schema;
                    }
                }
                // Nested includes are merged into the same root schema.
                ParseIncludes(schema, childSchema, Path.GetDirectoryName(filePath));
            }

            // remove all includes
            for (int i = çhildren.Count - 1; i >= 0; i--)
                çhildren.Remove(çhildren[i]); 
        }

        /// <summary>
        /// Builds the name map from top-level items before any patching; a later item with the same
        /// name replaces an earlier one. Attribute references are looked up with
        /// XmlSchemaNames.EntityName.attribute prefixed to the name, while elements, types and
        /// groups use the bare name.
        /// </summary>
        private void PatchReferences(XmlSchema schema)
        {
            flatenedXPathes = new List<string>();
            Dictionary<string, XmlSchemaObject> schemaObjectsByName = new Dictionary<string, XmlSchemaObject>();
            foreach (XmlSchemaObject i in schema.Items)
                schemaObjectsByName[i.GetName()] = i;
            PatchSchemaObjectCollection(schema, schema, null, null, schema.Items, schemaObjectsByName);
        }

        /// <summary>
        /// Works on a snapshot list because the handlers remove and insert items in collection
        /// while it is being walked. Nested sequences and choices are entered only when their
        /// parent is a sequence, and they are entered without the parent type or depth, so
        /// self-reference counting starts again inside them.
        /// </summary>
        private void PatchSchemaObjectCollection(XmlSchema rootSchema, XmlSchemaObject currentSchemaObject, XmlSchemaComplexType parentSchemaType, string parentTypeName, XmlSchemaObjectCollection collection, Dictionary<string, XmlSchemaObject> schemaObjectsByName, int? maxSelfRefDepth = null)
        {
            foreach (XmlSchemaObject so in collection.Cast<XmlSchemaObject>().ToList())
            {
                if (so is XmlSchemaAnnotation)
                    continue;

                XmlSchemaElement elem;
                if ((elem = so as XmlSchemaElement) != null)
                    PatchElement(rootSchema, currentSchemaObject, parentSchemaType, parentTypeName, collection, elem, schemaObjectsByName, maxSelfRefDepth);
                else
                {
                    XmlSchemaSequence xss;
                    if (((xss = so as XmlSchemaSequence) != null) && (so.Parent is XmlSchemaSequence))
                        PatchSchemaObjectCollection(rootSchema, xss, null, null, xss.Items, schemaObjectsByName);
                    else
                    {
                        XmlSchemaChoice xsc;
                        if (((xsc = so as XmlSchemaChoice) != null) && (so.Parent is XmlSchemaSequence))
                            PatchSchemaObjectCollection(rootSchema, xsc, null, null, xsc.Items, schemaObjectsByName);
                        else
                        {
                            XmlSchemaAny xsa;
                            if ((xsa = so as XmlSchemaAny) != null)
                            {
                                // remove xsd:any
                                collection.Remove(xsa);
                                xsa.Parent = null;
                            }
                            else
                            {
                                XmlSchemaGroupRef xsgr;
                                if ((xsgr = so as XmlSchemaGroupRef) != null)
                                {
                                    // The index is taken before removal so the group's content is
                                    // inserted exactly where the reference stood; for example, [a,
                                    // groupRef g, b] with g holding x and y becomes [a, x, y, b].
                                    int ind = collection.IndexOf(xsgr);
                                    collection.Remove(xsgr);
                                    xsgr.Parent = null;
                                    PatchGroupRef(rootSchema, currentSchemaObject, parentSchemaType, parentTypeName, collection, xsgr, ref ind, schemaObjectsByName, maxSelfRefDepth);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites one element in place: a ref is replaced by a clone of the referenced element,
        /// an internal named type is replaced by an anonymous inline copy, self-recursive nesting
        /// is cut at a chosen depth, and the element's own content is patched recursively. The
        /// element may be removed from collection when its depth runs out or its content ends up
        /// empty.
        /// </summary>
        private void PatchElement(XmlSchema rootSchema, XmlSchemaObject currentSchemaObject, XmlSchemaComplexType parentSchemaType, string parentTypeName, XmlSchemaObjectCollection collection, XmlSchemaElement elem, Dictionary<string, XmlSchemaObject> schemaObjectsByName, int? maxSelfRefDepth)
        {
            // resolve element ref
            XmlQualifiedName elemRef = elem.RefName;
            if (!elemRef.IsEmpty)
            {
                XmlSchemaElement elemRef1 = elem;
                // The clone replaces the ref at the same position and the referenced top-level
                // element is detached from the root schema; later refs to it still resolve because
                // the name map keeps the original object.
                elem = ResolvePatchReference(schemaObjectsByName, currentSchemaObject, collection, elem, elemRef.Name) as XmlSchemaElement;
                // restore properties overridden from ref element
                elem.MaxOccurs = elemRef1.MaxOccurs;
            }

            XmlSchemaComplexType elemType;
            // An extension that adds no particle of its own is treated like a plain use of its
            // base: the element's type is replaced by a clone of the named base type.
            if ((elemType = elem.SchemaType as XmlSchemaComplexType) != null)
            {
                XmlSchemaComplexContentExtension complexContent;
                XmlSchemaComplexContent schemaComplexContent;
                if (
                        ((schemaComplexContent = elemType.ContentModel as XmlSchemaComplexContent) != null) &&
                        ((complexContent = schemaComplexContent.Content as XmlSchemaComplexContentExtension) != null) &&
                        (complexContent.Particle == null)
                   )
                {
                    XmlQualifiedName baseType = complexContent.BaseTypeName;
                    if (!baseType.IsEmpty)
                        PatchComplexContentReference(rootSchema, schemaObjectsByName, elem, baseType.Name);
                }
            }

            // resolve element type ref
            XmlQualifiedName elemSchemaTypeName = elem.SchemaTypeName;
            if (elemSchemaTypeName != null)
            {
                XmlQualifiedName typeName = elem.SchemaTypeName;
                if (!string.IsNullOrWhiteSpace(typeName.Name))
                {
                    // only patch when type is internal
                    if ((typeName.Namespace == rootSchema.TargetNamespace) || (string.IsNullOrWhiteSpace(typeName.Namespace) && string.IsNullOrWhiteSpace(rootSchema.TargetNamespace)))
                        PatchComplexContentReference(rootSchema, schemaObjectsByName, elem, typeName.Name);
                }
            }

            XmlSchemaComplexType complexType;
            if ((complexType = elem.SchemaType as XmlSchemaComplexType) != null)
            {
                int? remainingDepth = null;

                // check for recursive/self referencial element
                if ((parentSchemaType != null) && !string.IsNullOrWhiteSpace(parentTypeName) && (parentTypeName == complexType.Name))
                {
                    // In interactive mode the user is asked only at the first level of recursion,
                    // otherwise the prompt's default is used; deeper levels
                    // inherit the answer through maxSelfRefDepth and count it down by one per
                    // nesting.
                    if (!maxSelfRefDepth.HasValue)
                    {
                        string res;
                        int depth;
                        do
                        {
                            // The prompt shows the element name, the parent's XPath and the type
                            // name and defaults to 5; an empty answer or Cancel throws
                            // OperationCanceledException.
                            res = interactive ? Interaction.InputBox(string.Format(Res.XmlDestination.SelfReferential_3P, elem.Name, currentSchemaObject?.GetXPath(), complexType.Name), Res.XmlDestination.SelfReferentialTitle, "5", -1, -1) : "5";
                            if (string.IsNullOrEmpty(res))
                                throw new OperationCanceledException();
                        }
                        while (!int.TryParse(res, out depth) || ((depth < 0) || (depth > 5)));
                        remainingDepth = depth;
                    }
                    else
                        remainingDepth = maxSelfRefDepth.HasValue ? maxSelfRefDepth - 1 : default(int?);
                }

                string typeName1 = complexType.Name;
                if (elem.SchemaType != null)
                    elem.SchemaType.Name = null;

                // if 0 depth, remove it
                if (remainingDepth <= 0)
                {
                    collection.Remove(elem);
                    elem.Parent = null;
                    return;
                }

                // walk the complex type
                XmlSchemaSequence schemaSequence;
                if ((schemaSequence = complexType.Particle as XmlSchemaSequence) != null)
                {
                    // Attributes are patched before the particle in each branch, so attribute refs
                    // and groups are expanded before BuildTree reads them.
                    PatchAttributeCollection(rootSchema, complexType, complexType.Attributes, schemaObjectsByName);
                    PatchSchemaObjectCollection(rootSchema, schemaSequence, complexType, typeName1, schemaSequence.Items, schemaObjectsByName, remainingDepth);
                    // A type whose particle ended up empty, for example one that held only
                    // xsd:any, is removed along with its element.
                    if (schemaSequence.Items.Count == 0)
                    {
                        collection.Remove(elem);
                        elem.Parent = null;
                    }
                }
                else
                {
                    XmlSchemaAll schemaAll;
                    if ((schemaAll = complexType.Particle as XmlSchemaAll) != null)
                    {
                        PatchAttributeCollection(rootSchema, complexType, complexType.Attributes, schemaObjectsByName);
                        PatchSchemaObjectCollection(rootSchema, schemaAll, complexType, typeName1, schemaAll.Items, schemaObjectsByName, remainingDepth);
                        if (schemaAll.Items.Count == 0)
                        {
                            collection.Remove(elem);
                            elem.Parent = null;
                        }
                    }
                    else
                    {
                        XmlSchemaChoice schemaChoice;
                        if ((schemaChoice = complexType.Particle as XmlSchemaChoice) != null)
                        {
                            PatchAttributeCollection(rootSchema, complexType, complexType.Attributes, schemaObjectsByName);
                            PatchSchemaObjectCollection(rootSchema, schemaChoice, complexType, typeName1, schemaChoice.Items, schemaObjectsByName, remainingDepth);
                            if (schemaChoice.Items.Count == 0)
                            {
                                collection.Remove(elem);
                                elem.Parent = null;
                            }
                            else
                            {
                                //convert to schema sequence for easier parsing later
                                XmlSchemaSequence mimicSequence = new XmlSchemaSequence();
                                complexType.Particle = mimicSequence;
                                mimicSequence.Parent = complexType;
                                foreach (XmlSchemaObject i in schemaChoice.Items)
                                {
                                    mimicSequence.Items.Add(i);
                                    i.Parent = mimicSequence;
                                }
                            }
                        }
                        else
                        {
                            XmlSchemaSimpleContent simpleContent;
                            XmlSchemaSimpleContentExtension extension;
                            if (((simpleContent = complexType.ContentModel as XmlSchemaSimpleContent) != null) &&
                                ((extension = simpleContent.Content as XmlSchemaSimpleContentExtension) != null))
                                PatchAttributeCollection(rootSchema, extension, extension.Attributes, schemaObjectsByName);
                            else if (complexType.Attributes.Count > 0)
                                PatchAttributeCollection(rootSchema, complexType, complexType.Attributes, schemaObjectsByName);

                            // element with no group/particle and no simple content. Let the caller deal with this case.
                        }
                    }
                }
            }
            // Clearing the name again covers types assigned by the type-name patch above, so every
            // inline type is written out anonymously.
            if (elem.SchemaType != null)
                elem.SchemaType.Name = null;
        }

        /// <summary>
        /// Works on a snapshot because refs and attribute group refs are replaced in collection
        /// during the walk; each resulting attribute then has its internal named type inlined.
        /// </summary>
        private void PatchAttributeCollection(XmlSchema rootSchema, XmlSchemaObject elementSchemaParent, XmlSchemaObjectCollection collection, Dictionary<string, XmlSchemaObject> schemaObjectsByName)
        {
            var items = collection.Cast<XmlSchemaAnnotated>().ToList();
            foreach (XmlSchemaAnnotated sa in items)
            {
                // we only need to look for ref as schema doesn't allow types in attributes
                XmlSchemaAttribute attribute;
                if ((attribute = sa as XmlSchemaAttribute) != null)
                {
                    XmlQualifiedName attrRef = attribute.RefName;
                    XmlSchemaAttribute attribute1 = attribute;
                    if (!attrRef.IsEmpty)
                        attribute1 = ResolvePatchReference(schemaObjectsByName, elementSchemaParent, collection, attribute, XmlSchemaNames.EntityName.attribute + attrRef.Name) as XmlSchemaAttribute;

                    PatchAttributeType(rootSchema, attribute1, schemaObjectsByName);
                    continue;
                }

                XmlSchemaAttributeGroupRef xsagr;
                if ((xsagr = sa as XmlSchemaAttributeGroupRef) != null)
                {
                    XmlQualifiedName attrRef = xsagr.RefName;
                    // Looks up the attribute group by its bare name; the indexer throws
                    // KeyNotFoundException when no top-level definition has that name.
                    XmlSchemaAttributeGroup xsag = schemaObjectsByName[attrRef.Name] as XmlSchemaAttributeGroup;
                    int ind = collection.IndexOf(xsagr);
                    collection.RemoveAt(ind);
                    // Only direct attributes of the group are copied, each cloned and inserted at
                    // the group's index plus its position, so [a, groupRef(x, y), b] becomes [a,
                    // x, y, b].
                    for (int i = 0; i < xsag.Attributes.Count; i++)
                    {
                        XmlSchemaAttribute xsa;
                        if ((xsa = xsag.Attributes[i] as XmlSchemaAttribute) != null)
                        {
                            XmlSchemaAttribute attribute2 = (XmlSchemaAttribute)ResolvePatchReference(elementSchemaParent, collection, ind + i, xsa);
                            PatchAttributeType(rootSchema, attribute2, schemaObjectsByName);
                        }
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// An attribute whose type is a named simple type of the root schema's namespace takes that
        /// type's restriction, union or list.
        /// </summary>
        private void PatchAttributeType(XmlSchema rootSchema, XmlSchemaAttribute attribute, Dictionary<string, XmlSchemaObject> schemaObjectsByName)
        {
            XmlQualifiedName attrSchemaTypeName = attribute.SchemaTypeName;
            if (!attrSchemaTypeName.IsEmpty && ((attrSchemaTypeName.Namespace == rootSchema.TargetNamespace) || (string.IsNullOrWhiteSpace(attrSchemaTypeName.Namespace) && string.IsNullOrWhiteSpace(rootSchema.TargetNamespace))))
            {
                XmlSchemaSimpleType xsst;
                // The indexer requires the type name to be a top-level definition; a name in the
                // target namespace with no such definition throws KeyNotFoundException.
                if ((xsst = schemaObjectsByName[attrSchemaTypeName.Name] as XmlSchemaSimpleType) != null)
                {
                    if (xsst.Content is XmlSchemaSimpleTypeRestriction)
                        PatchRestriction(attribute, xsst);
                    else
                    {
                        XmlSchemaSimpleTypeUnion xcstuUnion;
                        if ((xcstuUnion = xsst.Content as XmlSchemaSimpleTypeUnion) != null)
                            PatchUnion(attribute, xcstuUnion, schemaObjectsByName);
                        else
                        {
                            XmlSchemaSimpleTypeList xsstlList;
                            if ((xsstlList = xsst.Content as XmlSchemaSimpleTypeList) != null)
                                PatchList(attribute, xsstlList, schemaObjectsByName);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Replaces a referring object with a clone of the definition it names: the referrer is
        /// removed, the clone is inserted at its index, and the original definition is detached
        /// from the root schema if it is still attached.
        /// </summary>
        private XmlSchemaObject ResolvePatchReference(Dictionary<string, XmlSchemaObject> schemaObjectsByName, XmlSchemaObject xssoParent, XmlSchemaObjectCollection xssocCollection, XmlSchemaObject sa, string refName)
        {
            XmlSchemaObject xso1 = schemaObjectsByName[refName];
            int ind = xssocCollection.IndexOf(sa);
            xssocCollection.RemoveAt(ind);
            XmlSchemaObject xso2 = ResolvePatchReference(xssoParent, xssocCollection, ind, xso1);
            if (xso1.Parent != null)
            {
                ((XmlSchema)xso1.Parent).Items.Remove(xso1);
                xso1.Parent = null;
            }
            return xso2;
        }

        /// <summary>
        /// The serialize-and-reread round trip yields an object with no links to the original, so
        /// patching the copy cannot alter other users of the same definition; the copy is inserted
        /// at index with the given parent.
        /// </summary>
        private XmlSchemaObject ResolvePatchReference(XmlSchemaObject parent, XmlSchemaObjectCollection collection, int index, XmlSchemaObject node)
        {
            // serialize in memory and reread to reassign parents
            string schemaSource = ConvertSchemaToString(new XmlSchema()
            {
                Items = { node }
            });
            validationErrors = new StringBuilder();
            XmlSchemaObject temp;
            using (StringReader reader = new StringReader(schemaSource))
            {
                temp = XmlSchema.Read(reader, (o, e) =>
                {
                    if (validationErrors.Length > 0)
                        validationErrors.Append(Environment.NewLine);
                    validationErrors.Append(e.Message);
                }).Items[0];
            }

            collection.Insert(index, temp);
            temp.Parent = parent;
            return temp;
        }


        /// <summary>
        /// Inlines the named type typeName into element. A complex type is cloned and its
        /// simple-content base or complex-content base is flattened; a simple type is handled by
        /// kind: a restriction is cloned inline, a union becomes plain string, and a list takes its
        /// item type. The original named complex type is detached after its first use.
        /// </summary>
        private void PatchComplexContentReference(XmlSchema rootSchema, Dictionary<string, XmlSchemaObject> schemaObjectsByName, XmlSchemaElement element, string typeName)
        {
            XmlSchemaType schemaType1 = schemaObjectsByName[typeName] as XmlSchemaType;
            XmlSchemaComplexType xsctComplexType;
            if ((xsctComplexType = schemaType1 as XmlSchemaComplexType) != null)
            {
                // get as string and reparse to get a true clean copy
                string schemaTypeStr = ConvertSchemaToString(new XmlSchema()
                {
                    Items = { xsctComplexType }
                });
                validationErrors = new StringBuilder();
                using (StringReader reader = new StringReader(schemaTypeStr))
                {
                    xsctComplexType = XmlSchema.Read(reader, (o, e) =>
                    {
                        if (validationErrors.Length > 0)
                            validationErrors.Append(Environment.NewLine);
                        validationErrors.Append(e.Message);
                    }).Items[0] as XmlSchemaComplexType;
                }

                // Clearing SchemaTypeName leaves only the inline type, so serialization and later
                // checks see a single type source.
                element.SchemaType = xsctComplexType;
                element.SchemaTypeName = null;
                xsctComplexType.Parent = element;

                XmlSchemaComplexContent complexContent;

                XmlSchemaSimpleContent sc;
                if ((sc = xsctComplexType.ContentModel as XmlSchemaSimpleContent) != null)
                {
                    XmlSchemaSimpleContentExtension extension;
                    if ((extension = sc.Content as XmlSchemaSimpleContentExtension) != null)
                    {
                        XmlQualifiedName typeName1 = extension.BaseTypeName;
                        if (
                                ((typeName1.Namespace == rootSchema.TargetNamespace) || (string.IsNullOrWhiteSpace(typeName1.Namespace) && string.IsNullOrWhiteSpace(rootSchema.TargetNamespace))) &&
                                schemaObjectsByName.TryGetValue(typeName1.Name, out XmlSchemaObject schemaObject)
                            )
                        {
                            // if internal, proccess the simple type for restrictions after complexContent
                            XmlSchemaSimpleType schemaSimpleType;
                            if (
                                    ((schemaSimpleType = schemaObject as XmlSchemaSimpleType) != null) &&
                                    (schemaSimpleType.Content is XmlSchemaSimpleTypeRestriction) && 
                                    !flatenedXPathes.Contains(typeName1.Name)
                               )
                            {
                                flatenedXPathes.Add(typeName1.Name);
                                // The restriction base is copied back into the root schema at
                                // position 1, after the first top-level item, so
                                // ResolveSimpleContentRestriction can still find it by name after
                                // the original is detached.
                                ResolvePatchReference(rootSchema, rootSchema.Items, 1, schemaSimpleType);
                                if (schemaSimpleType.Parent != null)
                                {
                                    ((XmlSchema)schemaSimpleType.Parent).Items.Remove(schemaSimpleType);
                                    schemaSimpleType.Parent = null;
                                }
                            }
                        }
                    }
                }
                else if ((complexContent = xsctComplexType.ContentModel as XmlSchemaComplexContent) != null)
                {
                    XmlSchemaComplexContentExtension extension;
                    if ((extension = complexContent.Content as XmlSchemaComplexContentExtension) != null)
                    {
                        // The extension's own particle becomes the type's particle, and the base
                        // type's particle items are then merged in front of it.
                        xsctComplexType.Particle = extension.Particle;
                        if (xsctComplexType.Particle != null)
                            xsctComplexType.Particle.Parent = xsctComplexType;
                        xsctComplexType.ContentModel = null;
                        PatchComplexContentExtensionReference(rootSchema, schemaObjectsByName, xsctComplexType, extension);
                    }
                }

                // Later elements using the same named type still resolve, because the name map
                // keeps the detached original and it is cloned again.
                if (schemaType1.Parent != null)
                {
                    ((XmlSchema)schemaType1.Parent).Items.Remove(schemaType1);
                    schemaType1.Parent = null;
                }
            }
            else
            {
                XmlSchemaSimpleType xsst;
                if ((xsst = schemaType1 as XmlSchemaSimpleType) != null)
                {
                    if (xsst.Content is XmlSchemaSimpleTypeRestriction)
                        PatchRestriction(element, xsst);
                    else
                    {
                        XmlSchemaSimpleTypeUnion xcstuUnion;
                        if ((xcstuUnion = xsst.Content as XmlSchemaSimpleTypeUnion) != null)
                            PatchUnion(element, xcstuUnion, schemaObjectsByName);
                        else
                        {
                            XmlSchemaSimpleTypeList xsstlList;
                            if ((xsstlList = xsst.Content as XmlSchemaSimpleTypeList) != null)
                                PatchList(element, xsstlList, schemaObjectsByName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges a base complex type into elementType following XSD extension order, base content
        /// before derived content. For attributes, base id and ver followed by extension note give
        /// [id, ver, note]. For elements, C extends B extends A first yields [B, C], then the
        /// recursion inserts A's at the front, giving [A, B, C].
        /// </summary>
        private void PatchComplexContentExtensionReference(XmlSchema rootSchema, Dictionary<string, XmlSchemaObject> schemaObjectsByName, XmlSchemaComplexType elementType, XmlSchemaComplexContentExtension extension)
        {
            // get as string and reparse to get a true clean copy
            XmlSchemaComplexType baseType;
            // The indexer throws KeyNotFoundException when the base type is not a top-level
            // definition; a base that is a simple type is ignored.
            XmlSchemaType schemaType = schemaObjectsByName[extension.BaseTypeName.Name] as XmlSchemaType;
            if ((baseType = schemaType as XmlSchemaComplexType) != null)
            {
                string schemaTypeStr = ConvertSchemaToString(new XmlSchema()
                {
                    Items = { baseType }
                });
                validationErrors = new StringBuilder();
                XmlSchemaComplexType xsct2;
                using (StringReader reader = new StringReader(schemaTypeStr))
                {
                    xsct2 = XmlSchema.Read(reader, (o, e) =>
                    {
                        if (validationErrors.Length > 0)
                            validationErrors.Append(Environment.NewLine);
                        validationErrors.Append(e.Message);
                    }).Items[0] as XmlSchemaComplexType;
                }

                // patch attributes first and then add extension attributes
                PatchAttributeCollection(rootSchema, xsct2, xsct2.Attributes, schemaObjectsByName);

                // The counter keeps the base attributes in their original order at the front of
                // the existing attributes.
                int i = 0;
                foreach (XmlSchemaObject o in xsct2.Attributes)
                {
                    XmlSchemaAttribute attr = (XmlSchemaAttribute)o;
                    elementType.Attributes.Insert(i++, attr);
                    attr.Parent = elementType;
                }

                PatchAttributeCollection(rootSchema, extension, extension.Attributes, schemaObjectsByName);
                foreach (XmlSchemaObject o in extension.Attributes)
                {
                    XmlSchemaAttribute attr = (XmlSchemaAttribute)o;
                    elementType.Attributes.Add(attr);
                    attr.Parent = elementType;
                }

                // cascade particles
                i = 0;
                XmlSchemaObjectCollection collection = null;
                XmlSchemaSequence elementSchemaSequence;
                if ((elementSchemaSequence = elementType.Particle as XmlSchemaSequence) != null)
                    collection = elementSchemaSequence.Items;
                else
                {
                    XmlSchemaAll elementSchemaAll;
                    if ((elementSchemaAll = elementType.Particle as XmlSchemaAll) != null)
                        collection = elementSchemaAll.Items;
                    else
                    {
                        XmlSchemaChoice elementSchemaChoice;
                        if ((elementSchemaChoice = elementType.Particle as XmlSchemaChoice) != null)
                            collection = elementSchemaChoice.Items;
                    }
                }
                // A base type that itself extends another type keeps its own particle in its extension.
                XmlSchemaComplexContent xsccBase;
                // A base that is itself an extension keeps its particle in its extension, so that
                // particle is used here, and its own base is merged by the recursion at the end.
                if ((xsct2.Particle == null) && ((xsccBase = xsct2.ContentModel as XmlSchemaComplexContent) != null) && (xsccBase.Content is XmlSchemaComplexContentExtension xscceBase))
                    xsct2.Particle = xscceBase.Particle;
                // When the extension had no particle, an empty sequence is created to receive the
                // base type's elements.
                if ((collection == null) && (xsct2.Particle != null))
                {
                    elementSchemaSequence = new XmlSchemaSequence();
                    elementType.Particle = elementSchemaSequence;
                    elementSchemaSequence.Parent = elementType;
                    collection = elementSchemaSequence.Items;
                }
                // Base elements are patched with no parent type and no depth, so self-recursion
                // detection does not apply to inherited elements.
                if (collection != null)
                {
                    XmlSchemaSequence baseSequence;
                    if ((baseSequence = xsct2.Particle as XmlSchemaSequence) != null)
                    {
                        PatchSchemaObjectCollection(rootSchema, baseSequence, null, null, baseSequence.Items, schemaObjectsByName);
                        foreach (XmlSchemaObject o in baseSequence.Items)
                        {
                            // Insertion restarts at index 0 for each base, which puts each deeper
                            // base's elements ahead of those already merged.
                            collection.Insert(i++, o);
                            o.Parent = elementType;
                        }
                    }
                    else
                    {
                        XmlSchemaAll baseAll;
                        if ((baseAll = xsct2.Particle as XmlSchemaAll) != null)
                        {
                            PatchSchemaObjectCollection(rootSchema, baseAll, null, null, baseAll.Items, schemaObjectsByName);
                            foreach (XmlSchemaObject o in baseAll.Items)
                            {
                                collection.Insert(i++, o);
                                o.Parent = elementType;
                            }
                        }
                        else
                        {
                            XmlSchemaChoice baseChoice;
                            if ((baseChoice = xsct2.Particle as XmlSchemaChoice) != null)
                            {
                                PatchSchemaObjectCollection(rootSchema, baseChoice, null, null, baseChoice.Items, schemaObjectsByName);
                                foreach (XmlSchemaObject o in baseChoice.Items)
                                {
                                    collection.Insert(i++, o);
                                    o.Parent = elementType;
                                }
                            }
                        }
                    }
                }

                // if the base type extends another complex type, cascade to that one as well
                XmlSchemaComplexContent xscccComplex;
                if ((xscccComplex = xsct2.ContentModel as XmlSchemaComplexContent) != null)
                {
                    XmlSchemaComplexContentExtension _extension;
                    if ((_extension = xscccComplex.Content as XmlSchemaComplexContentExtension) != null)
                        PatchComplexContentExtensionReference(rootSchema, schemaObjectsByName, elementType, _extension);
                }
            }
        }

        /// <summary>
        /// Clones a named restriction simple type as an anonymous inline type on an element or
        /// attribute, then detaches the original from the root schema; later users still clone from
        /// the detached original through the name map.
        /// </summary>
        private void PatchRestriction(XmlSchemaObject schemaObject, XmlSchemaSimpleType xsstSchemaType)
        {
            // clone schema type to new schema
            string schema = ConvertSchemaToString(new XmlSchema()
            {
                Items = { xsstSchemaType }
            });
            validationErrors = new StringBuilder();
            XmlSchemaSimpleType temp;
            using (StringReader reader = new StringReader(schema))
            {
                temp = XmlSchema.Read(reader, (o, e) =>
                {
                    if (validationErrors.Length > 0)
                        validationErrors.Append(Environment.NewLine);
                    validationErrors.Append(e.Message);
                }).Items[0] as XmlSchemaSimpleType;
            }
            temp.Name = null;

            // set simple type to element's type
            XmlSchemaElement elem;
            if ((elem = schemaObject as XmlSchemaElement) != null)
            {
                elem.SchemaTypeName = null;
                elem.SchemaType = temp;
            }
            else
            {
                XmlSchemaAttribute attr;
                if ((attr = schemaObject as XmlSchemaAttribute) != null)
                {
                    attr.SchemaTypeName = null;
                    attr.SchemaType = temp;
                }
            }

            if (xsstSchemaType.Parent != null)
            {
                ((XmlSchema)xsstSchemaType.Parent).Items.Remove(xsstSchemaType);
                xsstSchemaType.Parent = null;
            }
        }

        /// <summary>
        /// Every union becomes an anonymous restriction of the XML Schema string type with no
        /// facets, so the column maps to a string type with default length; the member types are
        /// not examined.
        /// </summary>
        private void PatchUnion(XmlSchemaObject schemaObject, XmlSchemaSimpleTypeUnion xcstuUnion, Dictionary<string, XmlSchemaObject> schemaObjectsByName)
        {
            XmlSchemaSimpleType temp = new XmlSchemaSimpleType();
            XmlSchemaSimpleTypeRestriction restriction = new XmlSchemaSimpleTypeRestriction();
            XmlQualifiedName type = new XmlQualifiedName(@"string", @"http://www.w3.org/2001/XMLSchema");
            restriction.BaseTypeName = type;
            restriction.Parent = temp;
            temp.Content = restriction;
            temp.Parent = schemaObject;

            XmlSchemaElement elem;
            if ((elem = schemaObject as XmlSchemaElement) != null)
            {
                elem.SchemaTypeName = null;
                elem.SchemaType = temp;
            }
            else
            {
                XmlSchemaAttribute attr;
                if ((attr = schemaObject as XmlSchemaAttribute) != null)
                {
                    attr.SchemaTypeName = null;
                    attr.SchemaType = temp;
                }
            }
        }

        /// <summary>
        /// Gives the element or attribute an inline copy of the list's item type when that type is
        /// a top-level definition, so the column takes the item's type and facets.
        /// </summary>
        private void PatchList(XmlSchemaObject schemaObject, XmlSchemaSimpleTypeList xsstlList, Dictionary<string, XmlSchemaObject> schemaObjectsByName)
        {
            // clone schema object in new schema
            string typeName = xsstlList.ItemTypeName.Name;
            // A list whose item type is not a top-level definition, for example a built-in or
            // inline type, is mapped to a string like a union.
            if (!schemaObjectsByName.ContainsKey(typeName))
            {
                PatchUnion(schemaObject, null, schemaObjectsByName);
                return;
            }
            XmlSchemaObject so = schemaObjectsByName[typeName];
            string schema = ConvertSchemaToString(new XmlSchema() { Items = { so } });
            validationErrors = new StringBuilder();
            XmlSchemaSimpleType temp;
            using (StringReader reader = new StringReader(schema))
            {
                // The cast assumes the top-level item with that name is a simple type; any other
                // kind makes it throw InvalidCastException.
                temp = (XmlSchemaSimpleType)XmlSchema.Read(reader, (o, e) =>
                {
                    if (validationErrors.Length > 0)
                        validationErrors.Append(Environment.NewLine);
                    validationErrors.Append(e.Message);
                }).Items[0];
            }
            temp.Name = null;

            XmlSchemaElement elem;
            if ((elem = schemaObject as XmlSchemaElement) != null)
            {
                elem.SchemaTypeName = null;
                elem.SchemaType = temp;
            }
            else
            {
                XmlSchemaAttribute attr;
                if ((attr = schemaObject as XmlSchemaAttribute) != null)
                {
                    attr.SchemaTypeName = null;
                    attr.SchemaType = temp;
                }
            }
        }

        /// <summary>
        /// Expands a group reference whose group is a sequence; groups with other particles add
        /// nothing, and because the caller has already removed the reference, they vanish. ind is
        /// shared by reference so that items of nested groups follow those just inserted.
        /// </summary>
        private void PatchGroupRef(XmlSchema rootSchema, XmlSchemaObject currentParent, XmlSchemaComplexType parentSchemaType, string parentTypeName, XmlSchemaObjectCollection collection, XmlSchemaGroupRef xsgrRef, ref int ind, Dictionary<string, XmlSchemaObject> schemaObjectsByName, int? maxSelfRefDepth = null)
        {
            bool isDirectArray = xsgrRef.IsDirectArray();
            // The cast and the indexer both require a top-level group with the referenced name.
            XmlSchemaGroup xsg = (XmlSchemaGroup)schemaObjectsByName[xsgrRef.RefName.Name];
            XmlSchemaSequence xssqSequenceRef;
            if ((xssqSequenceRef = xsg.Particle as XmlSchemaSequence) != null)
            {
                //create element wrapper for array case
                if (isDirectArray)
                {
                    // When IsDirectArray() reports true, the group's elements are wrapped in a new
                    // element named after the group that carries the reference's MaxOccurs, so the
                    // repetition becomes an element that BuildTree can turn into an input.
                    XmlSchemaElement elemWrapper = new XmlSchemaElement();
                    elemWrapper.Name = xsg.Name;
                    elemWrapper.MaxOccurs = xsgrRef.MaxOccurs;
                    collection.Insert(ind++, elemWrapper);
                    elemWrapper.Parent = currentParent;
                    XmlSchemaComplexType complexType = new XmlSchemaComplexType();
                    elemWrapper.SchemaType = complexType;
                    complexType.Parent = elemWrapper;
                    XmlSchemaSequence sequence = new XmlSchemaSequence();
                    complexType.Particle = sequence;
                    sequence.Parent = complexType;
                    currentParent = sequence;
                    collection = sequence.Items;

                    // remember the array xpath
                    arrayXPaths.Add(elemWrapper.GetXPath());
                }

                foreach (XmlSchemaObject elem in xssqSequenceRef.Items)
                {
                    XmlSchemaElement xsgElemRef;
                    if ((xsgElemRef = elem as XmlSchemaElement) != null)
                    {
                        // clone element for re-use purpose
                        string schema = ConvertSchemaToString(new XmlSchema() { Items = { xsgElemRef } });
                        validationErrors = new StringBuilder();
                        XmlSchemaElement temp;
                        using (StringReader reader = new StringReader(schema))
                        {
                            temp = (XmlSchema.Read(reader, (o, e) =>
                            {
                                if (validationErrors.Length > 0)
                                    validationErrors.Append(Environment.NewLine);
                                validationErrors.Append(e.Message);
                            }).Items[0] as XmlSchemaElement);
                        }

                        if (isDirectArray)
                        {
                            // add element to collection as last element
                            collection.Add(temp);
                        }
                        else
                        {
                            // apply to current collection
                            collection.Insert(ind++, temp);
                        }
                        temp.Parent = currentParent;
                        // Passing the caller's parent type and depth keeps self-recursion counting
                        // working through group references.
                        PatchElement(rootSchema, currentParent, parentSchemaType, parentTypeName, collection, temp, schemaObjectsByName, maxSelfRefDepth);
                    }
                    else
                    {
                        XmlSchemaGroupRef xgrRef;
                        if ((xgrRef = elem as XmlSchemaGroupRef) != null)
                        {
                            // Elements of a nested group reference follow the ones just inserted:
                            // appended for a direct array, otherwise at the running index.
                            int ind1 = isDirectArray ? collection.Count : ind;
                            PatchGroupRef(rootSchema, currentParent, parentSchemaType, parentTypeName, collection, xgrRef, ref ind1, schemaObjectsByName, maxSelfRefDepth);
                            if (!isDirectArray)
                                ind = ind1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the patched schema and adds nodes under parentNode. Array elements get a new input
        /// node, complex elements a node without an input, and simple elements or attributes a
        /// column node that also adds a column to the nearest input above it. Returns false on an
        /// interactive error, so every recursive caller must stop and propagate false.
        /// </summary>
        private bool BuildTree(TreeNode parentNode, List<XmlInputOutput> inputs, XmlSchemaObjectCollection collection)
        {
            foreach (XmlSchemaObject o in collection)
            {
                if (o is XmlSchemaAnnotation)
                    continue;

                XmlSchemaElement elem;
                if ((elem = o as XmlSchemaElement) != null)
                {
                    // validate element name
                    if (!VerifyElement(elem))
                        return false;

                    XmlSchemaComplexType xsctComplexType;
                    if ((xsctComplexType = elem.SchemaType as XmlSchemaComplexType) != null)
                    {
                        XmlSchemaSequence xssqCollectionSequence = xsctComplexType.Particle as XmlSchemaSequence;
                        XmlSchemaAll xsaCollectionAll = xsctComplexType.Particle as XmlSchemaAll;
                        XmlSchemaChoice xschCollcectionChoice = xsctComplexType.Particle as XmlSchemaChoice;
                        if ((xssqCollectionSequence != null) || (xsaCollectionAll != null) || (xschCollcectionChoice != null))
                        {
                            TreeNode elemNode;

                            // A top-level element becomes a plain complex node even when marked as
                            // an array, so the tree's first node is not an input until
                            // GetOrCreateInput converts it.
                            if (elem.Parent is XmlSchema)
                                elemNode = CreateComplexNode(parentNode, elem);
                            else if (elem.IsArray())
                                elemNode = CreateInputNode(parentNode, inputs, elem);
                            else
                            {
                                elemNode = CreateComplexNode(parentNode, elem);
                                if (xsctComplexType.IsMixed)
                                {
                                    XmlSchemaElement schemaElement = new XmlSchemaElement() { Name = elem.Name, Parent = elem.Parent };
                                    RefreshColumn xssSimpleSchema = CreateColumn(schemaElement);
                                    GetOrCreateInput(elemNode, inputs).Columns.Add(xssSimpleSchema);
                                }
                            }

                            // handle complex type attributes
                            if (!AddColumns(elemNode, inputs, xsctComplexType.Attributes))
                                return false;

                            // handle complex type particle
                            if ((xssqCollectionSequence != null) && !BuildTree(elemNode, inputs, xssqCollectionSequence.Items))
                                return false;
                            if ((xsaCollectionAll != null) && !BuildTree(elemNode, inputs, xsaCollectionAll.Items))
                                return false;
                            if ((xschCollcectionChoice != null) && !BuildTree(elemNode, inputs, xschCollcectionChoice.Items))
                                return false;
                            continue;
                        }
                        else
                        {
                            XmlSchemaSimpleContent simpleContent;
                            XmlSchemaSimpleContentExtension extension;
                            if (((simpleContent = xsctComplexType.ContentModel as XmlSchemaSimpleContent) != null) &&
                                ((extension = simpleContent.Content as XmlSchemaSimpleContentExtension) != null))
                            {
                                // An element with simple content is a value column plus attribute
                                // columns; when it is an array, an input node is created first and
                                // the value node and attribute nodes hang below it.
                                if (elem.IsArray())
                                {
                                    // process value node
                                    TreeNode elemNode = CreateInputNode(parentNode, inputs, elem);
                                    TreeNode valueNode = CreateSimpleNode(elemNode, inputs, elem);
                                    if (valueNode == null)
                                        return false;
                                    if (!AddColumns(valueNode, inputs, extension.Attributes))
                                        return false;
                                }
                                else
                                {
                                    TreeNode valueNode = CreateSimpleNode(parentNode, inputs, elem);
                                    if (valueNode == null)
                                        return false;
                                    if (!AddColumns(valueNode, inputs, extension.Attributes))
                                        return false;
                                }
                                continue;
                            }
                            else if (xsctComplexType.Attributes.Count > 0)
                            {
                                // A complex type with attributes but no content becomes a complex
                                // node whose attribute columns go to the nearest input above.
                                TreeNode elemNode = CreateComplexNode(parentNode, elem);
                                if (!AddColumns(elemNode, inputs, xsctComplexType.Attributes))
                                    return false;
                                continue;
                            }

                            string error = string.Format(Res.XmlDestination.XSDNotSupportedStructure_1P, elem.GetXPath());
                            if (interactive)
                            {
                                MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            else
                                throw new Exception(error);
                        }
                    }
                    else
                    {
                        XmlSchemaSimpleType xsstSimpleType;
                        // No inline type covers elements typed by built-in names, which patching
                        // leaves as type names. Unions and lists have been turned into
                        // restrictions, so any other simple content reaching here is reported as
                        // unsupported.
                        if ((elem.SchemaType == null) || ((xsstSimpleType = elem.SchemaType as XmlSchemaSimpleType) != null && (xsstSimpleType.Content is XmlSchemaSimpleTypeRestriction)))
                        {
                            // process value node
                            if (elem.IsArray())
                            {
                                TreeNode elemNode = CreateInputNode(parentNode, inputs, elem);
                                if (CreateSimpleNode(elemNode, inputs, elem) == null)
                                    return false;
                            }
                            else
                            {
                                if (CreateSimpleNode(parentNode, inputs, elem) == null)
                                    return false;
                            }
                            continue;
                        }
                        string error = string.Format(Res.XmlDestination.XSDNotSupportedStructure_1P, elem.GetXPath());
                        if (interactive)
                        {
                            MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        else
                            throw new Exception(error);
                    }
                }

                // we're only interested in sequencial elements directly under root sequence
                XmlSchemaSequence schemaSequence;
                // Sequences and choices nested in a sequence add their children to the same parent
                // node, so they do not appear as levels in the tree.
                if (((schemaSequence = o as XmlSchemaSequence) != null) && (o.Parent is XmlSchemaSequence))
                {
                    if (!BuildTree(parentNode, inputs, schemaSequence.Items))
                        return false;
                    continue;
                }
                XmlSchemaChoice schemaChoice;
                if (((schemaChoice = o as XmlSchemaChoice) != null) && (o.Parent is XmlSchemaSequence))
                {
                    if (!BuildTree(parentNode, inputs, schemaChoice.Items))
                        return false;
                    continue;
                }
                // Top-level non-element items such as named types, groups and annotations are
                // skipped; xsd:any is tolerated anywhere.
                if (!(o.Parent is XmlSchema) && !(o is XmlSchemaAny))
                {
                    string error = string.Format(Res.XmlDestination.XSDNotSupportedComponent_2P, o.GetXPath(), o.GetType().Name);
                    if (interactive)
                    {
                        MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else
                        throw new Exception(error);
                }
            }
            return true;
        }

        /// <summary>
        /// Casts every entry to an attribute, relying on patching to have expanded attribute group
        /// references; stops at the first invalid name or unsupported type.
        /// </summary>
        private bool AddColumns(TreeNode elemNode, List<XmlInputOutput> inputs, XmlSchemaObjectCollection collection)
        {
            foreach (XmlSchemaObject o in collection)
            {
                XmlSchemaAttribute attr = (XmlSchemaAttribute)o;
                if (!VerifyAttribute(attr))
                    return false;

                if (CreateSimpleNode(elemNode, inputs, attr) == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// XmlConvert.VerifyName throws XmlException for names such as "1abc", which starts with a
        /// digit. In non-interactive mode the empty-name exception is thrown inside the try, so it
        /// surfaces wrapped in the invalid-name message.
        /// </summary>
        private bool VerifyElement(XmlSchemaElement elem)
        {
            // validate element name
            try
            {
                string elemName = elem.Name;
                if (string.IsNullOrWhiteSpace(elemName))
                {
                    string error = string.Format(Res.XmlDestination.XSDElementEmptyName_1P, elem.GetXPath());
                    if (interactive)
                    {
                        MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    throw new Exception(error);
                }
                XmlConvert.VerifyName(elemName);
            }
            catch (Exception ex)
            {
                string error = string.Format(Res.XmlDestination.XSDInvalidName_2P, ex.Message, elem.GetXPath());
                if (interactive)
                {
                    MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                throw new Exception(error);
            }
            return true;
        }

        private bool VerifyAttribute(XmlSchemaAttribute attr)
        {
            try
            {
                // QualifiedName is filled in by schema compilation; when it is empty, the declared
                // Name is checked instead, and an attribute with neither is reported as nameless.
                if ((!string.IsNullOrWhiteSpace(attr.QualifiedName.Name)))
                    XmlConvert.VerifyName(attr.QualifiedName.Name);
                else if (!string.IsNullOrWhiteSpace(attr.Name))
                    XmlConvert.VerifyName(attr.Name);
                else
                {
                    string error = string.Format(Res.XmlDestination.XSDAttributeEmptyName_1P, attr.GetXPath());
                    if (interactive)
                    {
                        MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    throw new Exception(error);
                }
            }
            catch (Exception ex)
            {
                string error = string.Format(Res.XmlDestination.XSDInvalidName_2P, ex.Message, attr.GetXPath());
                if (interactive)
                {
                    MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                throw new Exception(error);
            }
            return true;
        }


        /// <summary>
        /// Appends a new non-root input for the element and tags the node with it, so columns
        /// created beneath find this input first when walking up.
        /// </summary>
        private TreeNode CreateInputNode(TreeNode parentNode, List<XmlInputOutput> inputs, XmlSchemaElement arrayElement)
        {
            XmlInputOutput output = CreateInput(arrayElement, false);
            inputs.Add(output);
            TreeNode elemNode = new TreeNode();
            SetupInputNode(arrayElement, output, elemNode);
            parentNode.Nodes.Add(elemNode);
            return elemNode;
        }

        /// <summary>
        /// Used both for array elements and, through GetOrCreateInput, to turn the tree's first
        /// node into the root input; the array marker is added only while arrayXPaths exists, that
        /// is during an import, and only for paths recorded by PatchGroupRef.
        /// </summary>
        public void SetupInputNode(XmlSchemaElement arrayElement, XmlInputOutput output, TreeNode elemNode)
        {
            // mark as array
            if (arrayXPaths != null && arrayXPaths.Contains(arrayElement.GetXPath()))
                output.Properties.Add(new PropertyDefinition() { Name = XmlExtensions.PROPERTY_ARRAY, Description = Res.XmlDestination.OutputArrayDesc, Value = true });

            elemNode.Tag = new ElementWrapper(arrayElement, output, ElementWrapper.NodeType.InputElement);
            elemNode.Text = arrayElement.Name;
            elemNode.ImageKey = GetImageKey(ElementWrapper.NodeType.InputElement);
            elemNode.SelectedImageKey = elemNode.ImageKey;
        }

        /// <summary>
        /// Complex nodes carry no input, so columns created beneath them go to the nearest input
        /// node further up.
        /// </summary>
        private static TreeNode CreateComplexNode(TreeNode parentNode, XmlSchemaElement xssComplex)
        {
            TreeNode elemNode = new TreeNode();
            SetupComplexNode(xssComplex, elemNode);
            parentNode.Nodes.Add(elemNode);
            return elemNode;
        }

        public static void SetupComplexNode(XmlSchemaElement xssComplex, TreeNode elemNode)
        {
            elemNode.Tag = new ElementWrapper(xssComplex, null, ElementWrapper.NodeType.ComplexElement);
            elemNode.Text = xssComplex.GetName();
            elemNode.ImageKey = GetImageKey(ElementWrapper.NodeType.ComplexElement);
            elemNode.SelectedImageKey = elemNode.ImageKey;
        }

        /// <summary>
        /// The column is created before anything is added, so an unsupported type returns null and
        /// leaves the tree and the inputs unchanged.
        /// </summary>
        private TreeNode CreateSimpleNode(TreeNode parentNode, List<XmlInputOutput> inputs, XmlSchemaObject xsschemaElement)
        {
            // create column first in case schema is not supported
            RefreshColumn schemaElement = CreateColumn(xsschemaElement);
            if (schemaElement == null)
                return null;

            GetOrCreateInput(parentNode, inputs).Columns.Add(schemaElement);

            TreeNode elemNode = new TreeNode();
            ElementWrapper.NodeType nodeType = ElementWrapper.NodeType.SimpleElement;
            XmlSchemaElement elem;
            if ((elem = xsschemaElement as XmlSchemaElement) != null)
            {
                // Makes optional elements required in the schema itself; for example,
                // minOccurs="0" becomes 1, and the changed value is written out by the Model
                // getter.
                if (elem.MinOccurs == decimal.Zero)
                    elem.MinOccurs = decimal.One;
                elemNode.Text = elem.GetName();
                nodeType = ElementWrapper.NodeType.SimpleElement;
            }
            else
            {
                XmlSchemaAttribute attr;
                if ((attr = xsschemaElement as XmlSchemaAttribute) != null)
                {
                    elemNode.Text = attr.GetName();
                    nodeType = ElementWrapper.NodeType.Attribute;
                }
            }
            elemNode.Tag = new ElementWrapper(xsschemaElement, schemaElement, nodeType);
            elemNode.ImageKey = GetImageKey(nodeType);
            elemNode.SelectedImageKey = elemNode.ImageKey;
            parentNode.Nodes.Add(elemNode);
            return elemNode;
        }

        /// <summary>
        /// Returns the input of the nearest input node at or above node. When there is none, the
        /// first node under the tree's top is retagged as the root input, named RootName with empty
        /// properties, and inserted at index 0 so the root input comes first in the list.
        /// </summary>
        private XmlInputOutput GetOrCreateInput(TreeNode node, List<XmlInputOutput> inputs)
        {
            XmlInputOutput output = GetInput(node);
            if (output == null)
            {
                TreeNode wrapperNode = GetRoot(node).Nodes[0];
                XmlSchemaElement arrayElement = wrapperNode.GetElementWrapper().XmlSchemaObject as XmlSchemaElement;
                output = CreateInput(arrayElement, true);
                inputs.Insert(0, output);
                SetupInputNode(arrayElement, output, wrapperNode);
            }
            return output;
        }

        /// <summary>
        /// The root input gets RootName and empty name and XPath values; other inputs take the
        /// element's composite names and XPath. Exactly one XPath property is created, which the
        /// scalar-input check in ImportXsdSchema relies on.
        /// </summary>
        public XmlInputOutput CreateInput(XmlSchemaElement arrayElement, bool isRoot)
        {
            return new XmlInputOutput()
            {
                Name = isRoot ? Res.XmlDestination.RootName : arrayElement.GetCompositeValidNameForInput(),
                Properties = new List<PropertyDefinition>()
                {
                    new PropertyDefinition()
                    {
                        Name = XmlExtensions.PROPERTY_NAME,
                        Description = Res.XmlDestination.XmlPathDesc,
                        Value = isRoot ? string.Empty : arrayElement.GetCompositeNameForInput()
                    },
                    new PropertyDefinition()
                    {
                        Name = XmlExtensions.PROPERTY_XPATH,
                        Description = Res.XmlDestination.InputOutputXPathDesc,
                        Value = isRoot ? string.Empty : arrayElement.GetXPath()
                    }
                },
                Columns = new List<RefreshColumn>()
            };
        }


        /// <summary>
        /// Maps an element or attribute to a column. An empty XML type name maps to DT_WSTR with 0,
        /// and a named type is mapped by its local name and localeId; an unmapped name is reported
        /// as unsupported, returning null when interactive.
        /// </summary>
        public RefreshColumn CreateColumn(XmlSchemaObject xsschemaElement)
        {
            XmlQualifiedName xmlTypeName = GetXmlTypeName(xsschemaElement);

            CommonDataType commonType = xmlTypeName.IsEmpty ?
                                        CommonDataTypesProvider.GetByDataType(DataType.DT_WSTR, 0) :
                                        CommonDataTypesProvider.GetByXmlType(xmlTypeName.Name, localeId);

            if (commonType == null)
            {
                string error = string.Format(Res.XmlDestination.XSDNotSupportedType_1P, xmlTypeName.Name);
                if (interactive)
                {
                    MessageBox.Show(error, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                else
                    throw new Exception(error);
            }

            // determine restriction
            XmlSchemaSimpleTypeRestriction restriction = null;
            XmlSchemaElement elem;
            // Facets are read only for elements, from a simple-content base restriction or an
            // inline restriction; attribute columns keep the common type's defaults.
            if ((elem = xsschemaElement as XmlSchemaElement) != null)
            {
                XmlSchemaComplexType complexType;
                XmlSchemaSimpleContent simpleContent;
                if (
                        ((complexType = elem.SchemaType as XmlSchemaComplexType) != null)
                        && ((simpleContent = complexType.ContentModel as XmlSchemaSimpleContent) != null)
                        && (simpleContent.Content is XmlSchemaSimpleContentExtension xscxe)
                    )
                    restriction = ResolveSimpleContentRestriction(xscxe);
                else if ((elem.SchemaType is XmlSchemaSimpleType xsst) && (xsst.Content is XmlSchemaSimpleTypeRestriction r))
                    restriction = r;
            }

            int? restrictionLength = null, restrictionPrecision = null, restrictionScale = null;
            if (restriction != null)
            {
                // Each facet applies only when the mapped type supports it, and a repeated facet
                // overwrites the earlier one. For example, totalDigits 10 and fractionDigits 3
                // give precision 10 and scale 3; maxLength 50 gives length 50. A non-numeric facet
                // value makes Convert.ToInt32 throw FormatException.
                foreach (XmlSchemaObject o in restriction.Facets)
                {
                    XmlSchemaFacet restrictionFacet = (XmlSchemaFacet)o;
                    if (commonType.HasLength && ((restrictionFacet is XmlSchemaMaxLengthFacet) || (restrictionFacet is XmlSchemaLengthFacet)))
                        restrictionLength = Convert.ToInt32(restrictionFacet.Value);
                    if (commonType.HasPrecision && (restrictionFacet is XmlSchemaTotalDigitsFacet))
                        restrictionPrecision = Convert.ToInt32(restrictionFacet.Value);
                    if (commonType.HasScale && (restrictionFacet is XmlSchemaFractionDigitsFacet))
                        restrictionScale = Convert.ToInt32(restrictionFacet.Value);
                }
            }

            return new RefreshColumn()
            {
                Name = xsschemaElement.GetCompositeNameForColumn(),
                CodePage = commonType.DefCodePage,
                DataType = commonType.DataType,
                Length = restrictionLength ?? commonType.DefLength,
                Precision = restrictionPrecision ?? commonType.DefPrecision,
                Scale = restrictionScale ?? (commonType.DataType == DataType.DT_NUMERIC ? 2 : commonType.DefScale),
                Properties = new PropertyDefinition[]
                {
                    new PropertyDefinition()
                    {
                        Description = Res.XmlDestination.ColumnColumnNameDesc,
                        IsHidden = false,
                        Name = Res.XmlDestination.ColumnXPathName,
                        Value = xsschemaElement.GetXPath()
                    }
                }
            };
        }

        /// <summary>
        /// Scans top-level simple types of the importing schema, or of the committed one when no
        /// import is running, for a restriction whose name equals the extension's base local name.
        /// Namespaces are ignored and the last match wins; the result is null when the base is a
        /// built-in such as xs:string.
        /// </summary>
        private XmlSchemaSimpleTypeRestriction ResolveSimpleContentRestriction(XmlSchemaSimpleContentExtension xscxe)
        {
            XmlSchemaSimpleTypeRestriction restriction = null;
            foreach (XmlSchemaObject o in (currentParentSchema ?? schema).Items)
            {
                XmlSchemaSimpleType simpleType;
                if ((simpleType = o as XmlSchemaSimpleType) != null)
                {
                    XmlSchemaSimpleTypeRestriction restriction1;
                    if (((restriction1 = simpleType.Content as XmlSchemaSimpleTypeRestriction) != null) && (simpleType.Name == xscxe.BaseTypeName.Name))
                        restriction = restriction1;
                }
            }
            return restriction;
        }

        /// <summary>
        /// Returns the input held by the nearest input node at or above node, or null when no such
        /// node exists.
        /// </summary>
        private static XmlInputOutput GetInput(TreeNode node)
        {
            TreeNode root = GetInputNode(node);
            if (root == null)
                return null;
            return root.GetElementWrapper().Input;
        }

        /// <summary>
        /// Checks the node itself first, so calling it on an input node returns that node.
        /// </summary>
        private static TreeNode GetInputNode(TreeNode node)
        {
            for (TreeNode curr = node; curr != null; curr = curr.Parent)
                if (curr.GetElementWrapper()?.ModelType == ElementWrapper.ModelElementType.Input)
                    return curr;
            return null;
        }

        /// <summary>
        /// Returns the topmost ancestor; during an import this is the temporary root created in
        /// ImportXsdSchema.
        /// </summary>
        private static TreeNode GetRoot(TreeNode node)
        {
            for (TreeNode curr = node; curr != null; curr = curr.Parent)
                if (curr.Parent == null)
                    return curr;
            return null;
        }

        /// <summary>
        /// For attributes, returns the base of an inline restriction, otherwise the declared type
        /// name. For elements, it returns the restriction base behind simple content, the extension
        /// base when none is found, the base of an inline restriction, or the declared name when
        /// there is no inline type; other shapes return null.
        /// </summary>
        public XmlQualifiedName GetXmlTypeName(XmlSchemaObject xsschemaElement)
        {
            XmlQualifiedName xmlTypeName = null;
            XmlSchemaAttribute attr;
            if ((attr = xsschemaElement as XmlSchemaAttribute) != null)
            {
                XmlSchemaSimpleType schemaType;
                XmlSchemaSimpleTypeRestriction restriction;
                if (((schemaType = attr.SchemaType) != null) && ((restriction = schemaType.Content as XmlSchemaSimpleTypeRestriction) != null))
                    xmlTypeName = restriction.BaseTypeName;
                else
                    xmlTypeName = attr.SchemaTypeName;
            }
            else
            {
                XmlSchemaElement elem;
                if ((elem = xsschemaElement as XmlSchemaElement) != null)
                {
                    XmlSchemaComplexType xsctComplexType;
                    XmlSchemaSimpleContent simpleContent;
                    XmlSchemaSimpleContentExtension extension;
                    if (
                            ((xsctComplexType = elem.SchemaType as XmlSchemaComplexType) != null)
                            && ((simpleContent = xsctComplexType.ContentModel as XmlSchemaSimpleContent) != null)
                            && ((extension = simpleContent.Content as XmlSchemaSimpleContentExtension) != null)
                       )
                    {
                        XmlSchemaSimpleTypeRestriction restriction = ResolveSimpleContentRestriction(extension);
                        // For example, simple content extending an internal restriction of
                        // xs:string yields xs:string, while an extension of xs:int that has no
                        // local restriction yields xs:int directly.
                        xmlTypeName = restriction == null ? extension.BaseTypeName : restriction.BaseTypeName;
                    }
                    else
                    {
                        XmlSchemaSimpleType xsst;
                        if ((xsst = elem.SchemaType as XmlSchemaSimpleType) != null)
                        {
                            XmlSchemaSimpleTypeRestriction restriction;
                            if ((restriction = xsst.Content as XmlSchemaSimpleTypeRestriction) != null)
                                xmlTypeName = restriction.BaseTypeName;
                        }
                        else if (elem.SchemaType == null)
                            xmlTypeName = elem.SchemaTypeName;
                    }
                }
            }
            return xmlTypeName;
        }

        #endregion

        /// <summary>
        /// Shared by all setup methods so that the image and selected-image keys of a node always
        /// match its node type.
        /// </summary>
        public static string GetImageKey(ElementWrapper.NodeType nodeType)
        {
            return imageKeyMap[nodeType];
        }
    }
}
