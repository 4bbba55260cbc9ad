/*
 * Turns a WSDL document into entity objects and reports them through three callbacks in a fixed
 * order: first the service document, then named schema types and groups as templates, then one
 * entity per port-type operation. Parse reads the description, and LoadDescription caches the
 * first service, its first port, and the binding, port type, messages, schemas and namespaces
 * reached from them; all later steps read those fields. Schema objects are walked recursively:
 * elements, complex types, simple types, groups and nested sequences become SchemaElementEntity
 * trees. Type names become either a built-in Type or a Template reference. Operation messages
 * reuse the same schema walk for their parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Parser;
using WelreRio.Rest.Importer.Wsdl.Entity;
using WelreRio.Rest.Importer.Base.Adapter.Entity;

namespace WelreRio.Rest.Importer.Wsdl
{
    internal sealed class WsdlParser : IParser
    {
        #region Private

        /// <summary>
        /// Maps each binding operation name to its binding, so BuildOperationEntity can find the
        /// SOAP action; filled in Parse after LoadDescription replaces it with an empty dictionary.
        /// </summary>
        private Dictionary<string, OperationBinding> __operationBindingDictionary;
        private Service __service;
        private Port __port;
        private Binding __binding;
        private PortType __portType;
        private MessageCollection __messages;
        private XmlSchemas __schemas;
        private XmlSerializerNamespaces __namespaces;
        /// <summary>
        /// Holds the elements currently being expanded through a ref. A ref that reaches one of
        /// these again yields a stub instead of recursing forever; entries are removed once their
        /// expansion ends.
        /// </summary>
        private readonly HashSet<XmlSchemaElement> __refElementsInProgress = new HashSet<XmlSchemaElement>();

        /// <summary>
        /// Parses the specified stream object.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Parse(Stream stream)
        {
            // The using disposes the caller's stream once reading ends. The reader skips DTDs and
            // has no resolver, so external references are not fetched.
            using (stream)
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                var sd = ServiceDescription.Read(reader);
                LoadDescription(sd);
            }

            // Map the binding operations
            foreach (OperationBinding ob in __binding.Operations)
            {
                // The indexer overwrites rather than throws, so if two binding operations share a
                // name, the later one is kept.
                __operationBindingDictionary[ob.Name] = ob;
            }

            // Notify document found
            OnDocumentFound(new DocumentEntity(__service.Name, GetDocumentationUrl(), string.Empty));

            // Notify parameters found
            if (__schemas != null)
            {
                // Each top-level schema item is built even when it is not reported, so an
                // unresolvable ref or an unsupported item type throws here before any operation is
                // reported.
                foreach (XmlSchema xsd in __schemas)
                {
                    foreach (XmlSchemaObject o in xsd.Items)
                    {
                        if (IsIgnorableObject(o))
                        {
                            continue;
                        }

                        SchemaElementEntity item = BuildSchemaElementTemplateObject(o, null);

                        // Top-level XmlSchemaElement items are built but not reported as
                        // templates; only named complex types, simple types and groups are.
                        // Element declarations surface through message parts instead.
                        if (item != null && !(o is XmlSchemaElement))
                        {
                            OnTemplateElementFound(item);
                        }
                    }
                }
            }

            // Notify operations found
            if (__portType != null)
            {
                foreach (Operation o in __portType.Operations)
                {
                    OnOperationFound(BuildOperationEntity(o));
                }
            }
        }

        /// <summary>
        /// Loads the description.
        /// </summary>
        /// <param name="sd">The sd.</param>
        private void LoadDescription(ServiceDescription sd)
        {
            __operationBindingDictionary = new Dictionary<string, OperationBinding>();
            // Only the first service and its first port are used. The binding is looked up by the
            // port's binding name, and the port type by the binding's type name, so each link
            // depends on the one before it.
            __service = sd?.Services[0];
            __port = __service?.Ports[0];
            __binding = sd?.Bindings[__port?.Binding.Name ?? string.Empty];
            __portType = sd?.PortTypes[__binding?.Type.Name ?? string.Empty];
            __messages = sd?.Messages;
            __schemas = sd?.Types?.Schemas;
            __namespaces = sd?.Namespaces;
        }

        #region Build Methods

        /// <summary>
        /// Builds the operation entity.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns>OperationEntity.</returns>
        private OperationEntity BuildOperationEntity(Operation operation)
        {
            // Every operation is mapped to POST on the default path "/". Only the action kind
            // varies, and GetEntityAction derives it from the operation name.
            OperationEntity entity = new OperationEntity(
                                                         HttpMethod.POST,
                                                         GetEntityAction(operation.Name),
                                                         Consts.DefaultOperationPath,
                                                         operation.Documentation,
                                                         operation.Name);

            // Input
            OperationInput i = operation.Messages.Input;

            if (i != null && !i.Message.IsEmpty)
            {
                // Message names are looked up in the description's own message collection by local
                // name; the same lookup is used for output and fault messages.
                Message msg = __messages[i.Message.Name];
                entity.InputMessage.Name = msg.Name;
                entity.InputMessage.Documentation = msg.Documentation;
                entity.InputMessage.Parts.AddRange(GetMessageParts(msg));
            }

            // Output
            OperationOutput o = operation.Messages.Output;

            if (o != null && !o.Message.IsEmpty)
            {
                Message msg = __messages[o.Message.Name];
                entity.OutputMessage.Name = msg.Name;
                entity.OutputMessage.Documentation = msg.Documentation;
                entity.OutputMessage.Parts.AddRange(GetMessageParts(msg));
            }

            // Faults
            foreach (OperationFault f in operation.Faults)
            {
                // Faults without a message reference are skipped, so FaultMessages can be shorter
                // than operation.Faults.
                if (f.Message == null || f.Message.IsEmpty)
                    continue;

                Message msg = __messages[f.Message.Name];
                MessageEntity fo = new MessageEntity(msg.Name)
                {
                    Documentation = msg.Documentation
                };
                fo.Parts.AddRange(GetMessageParts(msg));

                // Add fault
                entity.FaultMessages.Add(fo);
            }

            // Action
            var @operationBinding = __operationBindingDictionary[operation.Name];
            // Every port-type operation needs a same-named binding operation, or the dictionary
            // indexer throws KeyNotFoundException. A SOAP 1.2 action takes precedence over a SOAP
            // 1.1 one when both extensions are present.
            string s = (@operationBinding.Extensions.Find(typeof(Soap12OperationBinding)) as Soap12OperationBinding)?.SoapAction
                ?? (@operationBinding.Extensions.Find(typeof(SoapOperationBinding)) as SoapOperationBinding)?.SoapAction;

            if (!string.IsNullOrEmpty(s))
            {
                // The action is sent as a header parameter marked rest-only, and only when it is
                // non-empty.
                entity.Parameters.Add(
                                      new ParameterEntity(WsdlProviderParamType.SOAP_ACTION, DataLocation.Header)
                                      {
                                          Value = s,
                                          IsRestOnly = true
                                      });
            }

            return entity;
        }

        /// <summary>
        /// Builds the schema element entity.
        /// </summary>
        /// <param name="i">The XmlSchemaObject</param>
        /// <param name="parent">The parent entity</param>
        /// <returns>SchemaElement object</returns>
        private SchemaElementEntity BuildSchemaElementTemplateObject(XmlSchemaObject i, SchemaElementEntity parent)
        {
            SchemaElementEntity schemaElementEntity = BuildBaseSchemaElementEntity(i, parent);

            // If the walk produced no children, no template and no type, the element falls back to
            // an unspecified string. Example: <xs:element name="note"/> with no type attribute and
            // no inline type becomes a string with IsUnspecified true.
            if (schemaElementEntity.Children.Count == 0 &&
                string.IsNullOrEmpty(schemaElementEntity.Template) &&
                string.IsNullOrEmpty(schemaElementEntity.Type))
            {
                schemaElementEntity.IsArray = false;
                schemaElementEntity.IsUnspecified = true;
                schemaElementEntity.Template = WsdlDataTypeConsts.WsdlStringDataType;
            }

            return schemaElementEntity;
        }

        /// <summary>
        /// Builds the schema element entity.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>SchemaElementEntity.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        /// <exception cref="Exception"></exception>
        private SchemaElementEntity BuildBaseSchemaElementEntity(XmlSchemaObject o, SchemaElementEntity parent)
        {
            switch (o)
            {
                case XmlSchemaElement e:
                    // A ref is replaced by the global element it names, resolved through the
                    // schema set by qualified name. If the name cannot be found, an Exception
                    // carrying the name is thrown.
                    if (!e.RefName.IsEmpty)
                    {
                        XmlQualifiedName name = e.RefName;
                        e = __schemas?.Find(name, typeof(XmlSchemaElement)) as XmlSchemaElement;

                        if (e == null)
                            throw new Exception(string.Format("???{0}", name));

                        // A ref back to an element already being built is not expanded again.
                        if (!__refElementsInProgress.Add(e))
                            return new SchemaElementEntity(e.Name) { Description = e.QualifiedName.Namespace, Parent = parent };

                        try
                        {
                            return BuildTemplateElement(e, parent);
                        }
                        finally
                        {
                            // Removing the element in finally lets a later, non-nested ref to the
                            // same element expand fully again, and keeps the set consistent when
                            // building throws.
                            __refElementsInProgress.Remove(e);
                        }
                    }

                    return BuildTemplateElement(e, parent);

                case XmlSchemaComplexType c: return BuildTemplateComplexType(c, parent);
                case XmlSchemaSimpleType ss: return BuildTemplateSimpleType(ss, parent);
                case XmlSchemaGroup g: return BuildTemplateGroup(g, parent);
                // Any other schema object kind, such as an attribute group or notation, throws
                // NotSupportedException.
                default: throw new NotSupportedException(string.Format("???????'{0}'????!", o.GetType()));
            }
        }

        /// <summary>
        /// Builds the template element.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>SchemaElementEntity.</returns>
        private SchemaElementEntity BuildTemplateElement(XmlSchemaElement e, SchemaElementEntity parent)
        {
            var entity = new SchemaElementEntity(e.Name)
            {
                Description = e.QualifiedName.Namespace, Parent = parent
            };

            // MaxOccurs="unbounded" is read as decimal.MaxValue, so it marks an array. Example:
            // minOccurs 0 and maxOccurs 1 stays scalar, while maxOccurs 3 or minOccurs 2 gives
            // IsArray true.
            if (e.MinOccurs > decimal.One ||
                e.MaxOccurs > decimal.One)
            {
                entity.IsArray = true;
            }

            // Elements with a named type are classified by that name. Anonymous inline types are
            // expanded into this same entity. An element with neither is left empty, for the
            // caller's string fallback.
            if (e.SchemaTypeName.IsEmpty)
            {
                switch (e.SchemaType)
                {
                    case XmlSchemaComplexType ct:
                        FillTemplateComplexType(ct, entity);
                        break;

                    case XmlSchemaSimpleType st:
                        FillTemplateSimpleType(st, entity);
                        break;
                }
            }
            else
            {
                SetTypeOrTemplate(entity, e.SchemaTypeName.Name);
            }

            return entity;
        }

        /// <summary>
        /// Builds the template group.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>SchemaElementEntity.</returns>
        private SchemaElementEntity BuildTemplateGroup(XmlSchemaGroup g, SchemaElementEntity parent)
        {
            var entity = new SchemaElementEntity(g.Name)
            {
                Description = g.QualifiedName.Namespace, Parent = parent, IsTemplate = true
            };

            // Only a sequence particle is expanded; a group defined with choice or all yields a
            // template with no children.
            if (g.Particle is XmlSchemaSequence s)
                entity.Children.AddRange(ConvertXmlSchemaTypeToSchemaElements(s, entity));

            return entity;
        }

        /// <summary>
        /// Builds the template complex type.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>SchemaElementEntity.</returns>
        private SchemaElementEntity BuildTemplateComplexType(XmlSchemaComplexType c, SchemaElementEntity parent)
        {
            var entity = new SchemaElementEntity(c.Name)
            {
                Description = c.QualifiedName.Namespace, Parent = parent, IsTemplate = true
            };

            // Children from the type's own sequence are added first, then anything from a
            // complexContent/simpleContent model. The base type name from the content model goes
            // into Type or Template.
            if (c.Particle is XmlSchemaSequence s)
                entity.Children.AddRange(ConvertXmlSchemaTypeToSchemaElements(s, entity));

            if (c.ContentModel != null)
                BuildContentModel(c.ContentModel, entity);

            return entity;
        }

        /// <summary>
        /// Builds the template simple type.
        /// </summary>
        /// <param name="st">The st.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>SchemaElementEntity.</returns>
        private SchemaElementEntity BuildTemplateSimpleType(XmlSchemaSimpleType st, SchemaElementEntity parent)
        {
            var entity = new SchemaElementEntity(st.Name)
            {
                Description = st.QualifiedName.Namespace, Parent = parent, IsTemplate = true
            };

            // Only a restriction contributes a base type; list and union simple types leave the
            // entity empty, and the caller then falls back to string.
            if (st.Content is XmlSchemaSimpleTypeRestriction r)
                SetTypeOrTemplate(entity, r.BaseTypeName.Name);

            return entity;
        }

        /// <summary>
        /// Fills the template complex type.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <param name="entity">The entity.</param>
        private void FillTemplateComplexType(XmlSchemaComplexType c, SchemaElementEntity entity)
        {
            // Get children
            if (c.Particle is XmlSchemaSequence s)
                entity.Children.AddRange(ConvertXmlSchemaTypeToSchemaElements(s, entity));

            // Same steps as BuildTemplateComplexType, but they fill an existing element entity
            // instead of creating a template entity, so IsTemplate is left unset.
            if (c.ContentModel != null)
                BuildContentModel(c.ContentModel, entity);
        }

        /// <summary>
        /// Fills the template simple type.
        /// </summary>
        /// <param name="st">The st.</param>
        /// <param name="entity">The entity.</param>
        private void FillTemplateSimpleType(XmlSchemaSimpleType st, SchemaElementEntity entity)
        {
            // The restriction's base name becomes the type or template of the element itself.
            if (st.Content is XmlSchemaSimpleTypeRestriction r)
                SetTypeOrTemplate(entity, r.BaseTypeName.Name);
        }

        /// <summary>
        /// Builds the type sequenceof.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>List of SchemaElementEntity.</returns>
        private List<SchemaElementEntity> ConvertXmlSchemaTypeToSchemaElements(
            XmlSchemaSequence s,
            SchemaElementEntity parent)
        {
            List<SchemaElementEntity> l = new List<SchemaElementEntity>();

            if (s == null)
            {
                return l;
            }

            // Nested sequences are flattened into the same list with the same parent. A group ref
            // adds no child; it sets the parent's Template and ReferenceName instead, so with
            // several group refs the last one wins.
            foreach (var o in s.Items)
            {
                if (IsIgnorableObject(o))
                {
                    continue;
                }

                switch (o)
                {
                    case XmlSchemaSequence xmlSeq:
                        l.AddRange(ConvertXmlSchemaTypeToSchemaElements(xmlSeq, parent));
                        break;
                    case XmlSchemaGroupRef xmlGrpRef:
                        parent.Template = parent.ReferenceName = xmlGrpRef.RefName.Name;
                        break;
                    default:
                        l.Add(BuildSchemaElementTemplateObject(o, parent));
                        break;
                }
            }

            return l;
        }

        /// <summary>
        /// Sets the type or reference.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="n">The n.</param>
        /// <returns>SchemaElementEntity.</returns>
        private SchemaElementEntity SetTypeOrTemplate(SchemaElementEntity e, string n)
        {
            // The lookup lowercases the local name, and the namespace prefix is never consulted.
            // Example: "string" is stored in Type when the list holds it, while "Address" is
            // stored in both ReferenceName and Template. Returns the same entity so callers can
            // yield it directly.
            if (WsdlDataTypeConsts.WsdlDataTypeList.Contains(n.ToLower()))
            {
                // Type
                e.Type = n;
            }
            else
            {
                e.ReferenceName = n;
                e.Template = n;
            }

            return e;
        }

        /// <summary>
        /// Determines whether [is ignorable object] [the specified o].
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns><c>true</c> if [is ignorable object] [the specified o]; otherwise, <c>false</c>.</returns>
        private bool IsIgnorableObject(XmlSchemaObject o)
        {
            // Wildcards, attributes, choices and annotations are dropped wherever they appear, so
            // attributes never become fields and nothing inside a choice is reported.
            switch (o)
            {
                case XmlSchemaAny _:
                case XmlSchemaAttribute _:
                case XmlSchemaChoice _:
                case XmlSchemaAnnotation _: return true;
            }

            return false;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the documentation URL.
        /// </summary>
        /// <returns>The address location.</returns>
        private string GetDocumentationUrl()
        {
            // The SOAP 1.1 address is tried before the SOAP 1.2 one. With no port or no address
            // extension the result is an empty string.
            return (__port?.Extensions.Find(typeof(SoapAddressBinding)) as SoapAddressBinding)?.Location
                ?? ((__port?.Extensions.Find(typeof(Soap12AddressBinding)) as
                        Soap12AddressBinding)?.Location ?? string.Empty);
        }

        /// <summary>
        /// Gets the entity action.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns>ActionTypes.</returns>
        private ActionType GetEntityAction(string s)
        {
            // Matching is by case-insensitive prefix, after removing "soap:". Cases are tested top
            // to bottom, so "CreateOrUpdate" gives Create, "SetOwner" gives Update, "OpenAccount"
            // gives Read, and a name matching no prefix, such as "Process", gives Create.
            s = s.ToLower();

            if (s.StartsWith("soap:"))
                s = s.Replace("soap:", string.Empty);

            switch (s)
            {
                case string a when a.StartsWith("get") || a.StartsWith("find") || a.StartsWith("query") || a.StartsWith("fetch")
                                    || a.StartsWith("read") || a.StartsWith("view") || a.StartsWith("open") || a.StartsWith("qry"):
                    return ActionType.Read;
                case string a when a.StartsWith("create"):
                    return ActionType.Create;
                case string a when a.StartsWith("set") || a.StartsWith("update") || a.StartsWith("modify")
                                    || a.StartsWith("edit") || a.StartsWith("move"):
                    return ActionType.Update;
                case string a when a.StartsWith("delete"):
                    return ActionType.Delete;
                case string a when a.StartsWith("upsert"):
                    return ActionType.Upsert;
                default:
                    return ActionType.Create;
            }
        }

        /// <summary>
        /// Gets the message parts.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <returns>IEnumerable&lt;SchemaElementEntity&gt;.</returns>
        private IEnumerable<SchemaElementEntity> GetMessageParts(Message msg)
        {
            // This is a lazy iterator, so lookups and exceptions happen only when the caller
            // enumerates it; AddRange does so at once.
            foreach (MessagePart p in msg.Parts)
            {
                // schema
                if (!p.Element.IsEmpty)
                {
                    // Parts with an element reference are resolved in the schema set and walked
                    // like any schema element; if the element is not found, an Exception naming it
                    // is thrown.
                    XmlSchemaObject o = __schemas?.Find(p.Element, typeof(XmlSchemaElement)) as XmlSchemaObject;

                    if (o == null)
                        throw new Exception(string.Format("???{0}", p.Element));

                    yield return BuildSchemaElementTemplateObject(o, null);
                }
                else
                {
                    // builtin types
                    yield return SetTypeOrTemplate(
                                                          new SchemaElementEntity(p.Name)
                                                          {
                                                              Description = p.Type.Namespace
                                                          }, p.Type.Name);
                }
            }
        }

        /// <summary>
        /// Builds the content model.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="e">The e.</param>
        private void BuildContentModel(XmlSchemaContentModel o, SchemaElementEntity e)
        {
            if (o is XmlSchemaComplexContent c)
            {
                // ComplexContent/extension
                if (c.Content is XmlSchemaComplexContentExtension ex)
                {
                    // An extension or restriction base name becomes this entity's type or
                    // template, and the derived sequence adds children. Example: extending
                    // tns:Base with one extra element gives Template "Base" plus that element as a
                    // child.
                    if (!ex.BaseTypeName.IsEmpty)
                        SetTypeOrTemplate(e, ex.BaseTypeName.Name);

                    if (ex.Particle is XmlSchemaSequence s)
                        e.Children.AddRange(ConvertXmlSchemaTypeToSchemaElements(s, e));
                }
                else if (c.Content is XmlSchemaComplexContentRestriction r)
                {
                    if (!r.BaseTypeName.IsEmpty)
                        SetTypeOrTemplate(e, r.BaseTypeName.Name);

                    if (r.Particle is XmlSchemaSequence s)
                        e.Children.AddRange(ConvertXmlSchemaTypeToSchemaElements(s, e));
                }
            }
            else if (o is XmlSchemaSimpleContent sc)
            {
                // Simple content carries no child elements, so only the base type name is
                // recorded.
                if (sc.Content is XmlSchemaSimpleContentExtension se)
                {
                    if (!se.BaseTypeName.IsEmpty)
                        SetTypeOrTemplate(e, se.BaseTypeName.Name);
                }
                else if (sc.Content is XmlSchemaSimpleContentRestriction sre)
                {
                    if (!sre.BaseTypeName.IsEmpty)
                        SetTypeOrTemplate(e, sre.BaseTypeName.Name);
                }
            }
        }

        #endregion

        #endregion

        #region Public properties

        /// <summary>
        /// Called when [document found] [the specified document].
        /// </summary>
        public Action<DocumentEntity> OnDocumentFound { get; set; }

        /// <summary>
        /// Called when a template parameter found
        /// </summary>
        public Action<SchemaElementEntity> OnTemplateElementFound { get; set; }

        /// <summary>
        /// Called when [operation found] [the specified operation].
        /// </summary>
        public Action<OperationEntity> OnOperationFound { get; set; }

        /// <summary>
        /// WSDL - Soap version (1.2, 1.1)
        /// </summary>
        public SoapVersion SoapVersion
        {
            get
            {
                // Reports SOAP 1.2 when the cached port has a SOAP 1.2 address extension, and 1.1
                // otherwise, including before Parse has set a port.
                return __port?.Extensions.Find(typeof(Soap12AddressBinding)) == null
                        ? SoapVersion.Soap11
                        : SoapVersion.Soap12;
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Consts
        /// </summary>
        private sealed class Consts
        {
            /// <summary>
            /// DefaultOperationPath
            /// </summary>
            public const string DefaultOperationPath = "/";

            /// <summary>
            /// ElementNotSupportedException_1P
            /// </summary>
            public const string ElementNotSupportedException_1P =
                "Element with type '{0}' is currently not supported and cannot be processed!";
        }

        #endregion
    }
}
