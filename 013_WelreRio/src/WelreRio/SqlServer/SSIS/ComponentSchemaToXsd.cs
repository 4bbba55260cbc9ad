/*
 * Builds an XML Schema from a tree of SchemaNode objects and records, for every leaf element and
 * attribute, column metadata keyed by its delimited path. Convert resets the metadata map and
 * converts the root as a complex element. Each child then goes through ConvertElement, which picks
 * a nested complex element, a repeating element, a typed leaf, or a leaf that carries attributes.
 * ExtractMetadata builds metadata for leaves and attributes, and the Setup methods choose a
 * built-in XSD type or a restricted simple type. The schema field holds the schema under
 * construction so named simple types can be added to it globally, so Convert must be the entry
 * point.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ComponentSchemaToXsd
    {
        public ComponentSchemaToXsd()
        {
            
        }
        
        /// <summary>
        /// Each call replaces the metadata map, so a map read from MetadataByXPath before a later
        /// Convert still describes the earlier tree. Ordinal comparison makes paths that differ
        /// only in case distinct keys.
        /// </summary>
        public XmlSchema Convert(SchemaNode rootNode)
        {
            metadataByXPath = new Dictionary<string, RefreshColumn>(StringComparer.Ordinal);
            return ConvertRoot(rootNode);
        }
        
        /// <summary>
        /// Null until Convert has run once. Afterwards it maps each leaf element and attribute path
        /// to the metadata built by ExtractMetadata, and the last conversion of a path wins.
        /// </summary>
        public Dictionary<string, RefreshColumn> MetadataByXPath
        {
            get
            {
                return metadataByXPath;
            }
        }
        
        /// <summary>
        /// Elements are namespace-qualified while attributes are not, and no target namespace is
        /// set. The root is converted with a null path, so GetXPath makes its path just its own
        /// name. The root must have fields or a list, because ConvertComplexElement reads node.list
        /// whenever fields is null.
        /// </summary>
        XmlSchema ConvertRoot(SchemaNode rootNode)
        {
            schema = new XmlSchema();
            schema.ElementFormDefault = XmlSchemaForm.Qualified;
            schema.AttributeFormDefault = XmlSchemaForm.Unqualified;

            schema.Namespaces.Add("xs", "http://www.w3.org/2001/XMLSchema");

            XmlSchemaElement root = ConvertComplexElement(rootNode, null);
            
            schema.Items.Add(root);
            root.Parent = schema;
            return schema;
        }

        /// <summary>
        /// Chooses the shape of a non-root node. Fields make a complex element unless
        /// IsArrayReferenceObject matches; in that case the single same-named leaf becomes the
        /// element and the attribute-prefixed children become its attributes. A list yields a
        /// repeating element with maxOccurs unbounded. A node with neither fields nor list is a
        /// typed leaf.
        /// </summary>
        private XmlSchemaElement ConvertElement(SchemaNode node, string pathFromRoot)
        {
            if (node.fields != null)
            {
                SchemaNode specialField;
                List<SchemaNode> attributes;
                if (IsArrayReferenceObject(node, out specialField, out attributes))
                {
                    // NetSuite passes down an array as a root element, with reference based attributes followed by array of elements
                    return ConvertElementWithMetadata(specialField, attributes, pathFromRoot);
                }
                
                return ConvertComplexElement(node, pathFromRoot); // by elements
            }

            if (node.list != null)
            {
                // A one-item list describes the shape of each repeated item, so the item itself is
                // inspected rather than the list.
                if (node.list.Count == 1)
                {
                    SchemaNode firstChild = node.list[0];

                    if (firstChild.fields != null)
                    {
                        SchemaNode specialField;
                        List<SchemaNode> attributes;
                        if (IsArrayReferenceObject(firstChild, out specialField, out attributes))
                        {
                            // NetSuite passes down an array, with reference based attributes followed by array of elements
                            XmlSchemaElement xmlSchemaElement = ConvertElementWithMetadata(specialField, attributes, pathFromRoot);
                            // pass down MaxOccurs="unbounded"
                            xmlSchemaElement.MaxOccursString = "unbounded";
                            return xmlSchemaElement;
                        }
                        
                        // ConvertComplexElement uses the single item's fields as the children and
                        // marks the element unbounded.
                        return ConvertComplexElement(node, pathFromRoot); // by elements
                    }

                    // A leaf item yields a repeating simple element named after the item, not
                    // after the list node. An item that is itself a list falls through to
                    // ConvertComplexElement.
                    if (firstChild.list == null)
                    {
                        XmlSchemaElement xmlSchemaElement = ConvertElementWithMetadata(firstChild, null, pathFromRoot);
                        // pass down MaxOccurs="unbounded"
                        xmlSchemaElement.MaxOccursString = "unbounded";
                        return xmlSchemaElement;
                    }
                }
                else
                {
                    // With zero or several list entries, the entries themselves are tested. An
                    // empty list has no attributes, so it fails the test and becomes a repeating
                    // complex element with no content.
                    SchemaNode specialField;
                    List<SchemaNode> attributes;
                    if (IsArrayReferenceObject(node, out specialField, out attributes))
                    {
                        // NetSuite passes down an array, with reference based attributes followed by array of elements
                        XmlSchemaElement xmlSchemaElement = ConvertElementWithMetadata(specialField, attributes, pathFromRoot);
                        // pass down MaxOccurs="unbounded"
                        xmlSchemaElement.MaxOccursString = "unbounded";
                        return xmlSchemaElement;
                    }
                }
                
                return ConvertComplexElement(node, pathFromRoot); // by elements
            }
            
            return ConvertElementWithMetadata(node, null, pathFromRoot);
        }
        
        /// <summary>
        /// attributes is null for a plain leaf; otherwise the element gets simple content with
        /// those attributes. The element's own path is passed on as the prefix for its attributes'
        /// paths.
        /// </summary>
        XmlSchemaElement ConvertElementWithMetadata(SchemaNode node, List<SchemaNode> attributes, string pathFromRoot)
        {
            XmlSchemaElement schemaElement = new XmlSchemaElement
                {
                    Name = XmlConvert.EncodeLocalName(node.name),
                };

            string xpath = GetXPath(pathFromRoot, node.name);
            RefreshColumn metadata = ExtractMetadata(node, xpath);
            
            // Indexer assignment, so a second node with the same path replaces the earlier
            // metadata instead of throwing.
            metadataByXPath[xpath] = metadata;
            
            // <xs:element name="name" nillable="true" type="xs:string">
            // or
            // <xs:element name="name" nillable="true" type="simpleType">

            SetupElementTypeAndMetadata(schemaElement, attributes, metadata, xpath);

            return schemaElement;
        }

        XmlSchemaAttribute ConvertAttribute(SchemaNode node, string pathFromRoot)
        {
            // The path uses the prefixed node name, so an attribute and a child element with the
            // same name get different keys in the metadata map.
            string xpath = GetXPath(pathFromRoot, node.name);
            
            // An attribute can only hold a simple value, so a node with fields or a list here
            // aborts the whole conversion with InvalidOperationException.
            if (node.fields != null || node.list != null)
            {
                throw new InvalidOperationException(string.Format(Res.XmlDestination.ImportGenericSchemaInvalidAttribute_1P, xpath));
            }

            RefreshColumn metadata = ExtractMetadata(node, xpath);
            
            metadataByXPath[xpath] = metadata;
            
            XmlSchemaAttribute attribute = new XmlSchemaAttribute
                {
                    // attribute names are prefixed by a dummy character (@) to deal with the special case where an attribute name equals its element
                    Name = XmlConvert.EncodeLocalName(metadata.Name.Substring(1)),
                }; 
            
            // <xs:attribute name="language" type="xs:int" nillable="true">
            // or
            // <xs:attribute name="language" type="stringSimpleType" nillable="true">

            SetupAttributeTypeAndMetadata(attribute, metadata);

            return attribute;
        }
        
        /// <summary>
        /// Builds an element with an anonymous complex type. For a list node the element repeats,
        /// and its children come from the list, or from the fields of a single list item that has
        /// fields; the item's own name never enters the child paths. Children with the attribute
        /// prefix become attributes of the complex type, and all others go, in order, into one
        /// sequence.
        /// </summary>
        XmlSchemaElement ConvertComplexElement(SchemaNode node, string pathFromRoot)
        {
            XmlSchemaElement schemaElement = new XmlSchemaElement
                {
                    Name = XmlConvert.EncodeLocalName(node.name),
                };
            
            XmlSchemaComplexType schemaType = new XmlSchemaComplexType();
            
            schemaElement.SchemaType = schemaType;
            schemaType.Parent = schemaElement;
            
            XmlSchemaSequence schemaSequence = null;

            // <xs:element name="Product">
            //   <xs:complexType>
            //     <xs:sequence>

            string currentPath = GetXPath(pathFromRoot, node.name);

            List<SchemaNode> childrenList;
            if (node.fields == null)
            {
                schemaElement.MaxOccursString = "unbounded";
                childrenList = node.list;
                if (node.list.Count == 1)
                {
                    SchemaNode singleChild = node.list[0];
                    if (singleChild.fields != null)
                    {
                        childrenList = singleChild.fields;
                    }
                }
            }
            else
            {
                childrenList = node.fields;
            }
            
            foreach (SchemaNode field in childrenList)
            {
                if (IsForXmlAttribute(field.name))
                {
                    // attributes special handling - can be on the first level only for more complex case

                    XmlSchemaAttribute childSchemaAttribute = ConvertAttribute(field, currentPath);
                    schemaType.Attributes.Add(childSchemaAttribute);
                    childSchemaAttribute.Parent = schemaType;
                }
                else
                {
                    // normal element processing - sequences only for now

                    if (schemaSequence == null)
                    {
                        // The sequence is created only when the first child element appears, so a
                        // node whose children are all attributes gets no empty sequence.
                        schemaSequence = new XmlSchemaSequence();
                        schemaType.Particle = schemaSequence;
                        schemaSequence.Parent = schemaType;
                    }

                    XmlSchemaElement childSchemaElement = ConvertElement(field, currentPath);
                    schemaSequence.Items.Add(childSchemaElement);
                    childSchemaElement.Parent = schemaSequence;
                }
            }
            
            return schemaElement;
        }
        
        /// <summary>
        /// A null or blank prefix marks the root. A root named Catalog therefore has the path
        /// Catalog, and its child Item has Catalog, then SchemaNodesDelimiter, then Item.
        /// </summary>
        string GetXPath(string pathFromRoot, string name)
        {
            if (string.IsNullOrWhiteSpace(pathFromRoot)) // root
                return name;
            
            return pathFromRoot + CommonConstants.SchemaNodesDelimiter + name;
        }

        /// <summary>
        /// pathFromRoot is the element's own path here. Without attributes, the element gets an
        /// anonymous restricted type or a reference to a built-in XSD type. With attributes, it
        /// gets a complex type with simple content whose extension base is a built-in type or a
        /// global simple type, and the attributes are converted with this path as their prefix.
        /// </summary>
        void SetupElementTypeAndMetadata(XmlSchemaElement element, List<SchemaNode> attributes, RefreshColumn metadata, string pathFromRoot)
        {
            CommonDataType dataType = CommonDataTypesProvider.GetByDataType(metadata.DataType, 0);
            
            if (attributes == null)
            {
                // Simple element with not more than metadata - just the element with a simple type like xs:int or xs:string
                if (CanAddSimpleType(dataType, metadata))
                {
                    XmlSchemaSimpleType simpleType = CreateSimpleType(metadata, dataType);
                    element.SchemaType = simpleType;
                    simpleType.Parent = element;
                }
                else
                {
                    element.SchemaTypeName = new XmlQualifiedName(dataType.XmlDataType, XmlConstants.NamespaceXmlSchema);
                }
            }
            else
            {
                // Element with attributes as a complex type containing a SimpleContent extension, itself based on the simple type or a custom simple type
                var schemaComplexType = new XmlSchemaComplexType();
                
              
                element.SchemaType = schemaComplexType;
                schemaComplexType.Parent = element;
                
                var schemaSimpleContent = new XmlSchemaSimpleContent();
                
                schemaComplexType.ContentModel = schemaSimpleContent;
                schemaSimpleContent.Parent = schemaComplexType;
                
                var schemaSimpleContentExtension = new XmlSchemaSimpleContentExtension();
                
                if (CanAddSimpleType(dataType, metadata))
                {
                    XmlSchemaSimpleType simpleType = CreateSimpleType(metadata, dataType);
                    // Global types need distinct names, so the element path with its delimiters
                    // swapped is used. This step writes to the schema field, so it only works
                    // during Convert.
                    string simpleTypeName = pathFromRoot.Replace(CommonConstants.SchemaNodesDelimiter, CommonConstants.SchemaNodeNameDelimiter);
                    simpleType.Name = simpleTypeName;
                    schema.Items.Add(simpleType);
                    simpleType.Parent = schema;
                    
                    // Referenced by an unqualified name, which matches the schema having no target
                    // namespace.
                    schemaSimpleContentExtension.BaseTypeName = new XmlQualifiedName(simpleTypeName);
                }
                else
                {
                    schemaSimpleContentExtension.BaseTypeName = new XmlQualifiedName(dataType.XmlDataType, XmlConstants.NamespaceXmlSchema);
                }
                
                schemaSimpleContent.Content = schemaSimpleContentExtension;
                schemaSimpleContentExtension.Parent = schemaSimpleContent;
                
                foreach (SchemaNode attribute in attributes)
                {
                    XmlSchemaAttribute schemaAttribute = ConvertAttribute(attribute, pathFromRoot);
                    schemaSimpleContentExtension.Attributes.Add(schemaAttribute);
                    schemaAttribute.Parent = schemaSimpleContentExtension;
                }
            }
        }

        void SetupAttributeTypeAndMetadata(XmlSchemaAttribute attribute, RefreshColumn metadata)
        {
            CommonDataType dataType = CommonDataTypesProvider.GetByDataType(metadata.DataType, 0);
            
            if (CanAddSimpleType(dataType, metadata))
            {
                // simple attribute with a alength, precision or scale: create a simpleType like stringSimpleType or decimalSimpleType
                XmlSchemaSimpleType simpleType = CreateSimpleType(metadata, dataType);
                
                attribute.SchemaType = simpleType;
                simpleType.Parent = attribute;
            }
            else
            {
                // attribute without restrictions
                
                attribute.SchemaTypeName = new XmlQualifiedName(dataType.XmlDataType, XmlConstants.NamespaceXmlSchema);
            }
        }

        /// <summary>
        /// Restricts the built-in type with one facet per flag on the data type: maxLength from
        /// Length, totalDigits from Precision, and fractionDigits only when Scale is above zero.
        /// For example, a type flagged for precision and scale, with Precision 10 and Scale 0, gets
        /// totalDigits 10 and no fractionDigits.
        /// </summary>
        XmlSchemaSimpleType CreateSimpleType(RefreshColumn metadata, CommonDataType commonDataType)
        {
            XmlSchemaSimpleType simpleType = new XmlSchemaSimpleType();
            
            XmlSchemaSimpleTypeRestriction restriction = new XmlSchemaSimpleTypeRestriction
                {
                    BaseTypeName = new XmlQualifiedName(commonDataType.XmlDataType, XmlConstants.NamespaceXmlSchema),
                };

            if (commonDataType.HasLength)
            {
                restriction.Facets.Add(new XmlSchemaMaxLengthFacet { Value = metadata.Length.ToString() });
            }
            
            if (commonDataType.HasPrecision)
            {
                restriction.Facets.Add(new XmlSchemaTotalDigitsFacet { Value = metadata.Precision.ToString() });
            }
            
            if (commonDataType.HasScale && metadata.Scale > 0)
            {
                restriction.Facets.Add(new XmlSchemaFractionDigitsFacet { Value = metadata.Scale.ToString() });
            }
            
            simpleType.Content = restriction;
            restriction.Parent = simpleType;
            return simpleType;
        }

        /// <summary>
        /// Uses the same conditions as the facets in CreateSimpleType. A restriction is therefore
        /// built only when it will hold at least one facet; otherwise callers reference the
        /// built-in type directly.
        /// </summary>
        static bool CanAddSimpleType(CommonDataType dataType, RefreshColumn metadata)
        {
            return dataType.HasLength ||
            dataType.HasPrecision ||
            (dataType.HasScale && metadata.Scale > 0);
        }

        /// <summary>
        /// The property array replaces any Properties set by GetRefreshColumn, leaving the path as
        /// the only property.
        /// </summary>
        RefreshColumn ExtractMetadata(SchemaNode node, string xpath)
        {
            RefreshColumn metadata = BaseFileHelper.GetRefreshColumn(node, node.name);
            
            // Set the column Properties to represent its xpathway
            // Required since the default mecanism for storing metadata is only by index
            metadata.Properties = new[]
                { 
                    new PropertyDefinition
                    {                      
                        Description = CommonConstants.AdditionalMetadataColumns.MappedXmlColumnPropertyDescription,
                        IsHidden = false,
                        Name = CommonConstants.AdditionalMetadataColumns.MappedXmlColumnPropertyName,
                        Value = xpath,
                    }
                };
            return metadata;
        }

        static bool IsForXmlAttribute(string name)
        {
            return name.StartsWith(CommonConstants.ForXml.AttributeNamePrefix, StringComparison.Ordinal);
        }
        
        /// <summary>
        /// True only when the parent has at least one attribute-prefixed child and exactly one leaf
        /// child, and that leaf has the parent's name; specialField is then that leaf. A Price node
        /// holding an attribute-prefixed currency child and a leaf also named Price becomes a Price
        /// element with simple content and a currency attribute. Fields take priority over list,
        /// and one of them must be set.
        /// </summary>
        static bool IsArrayReferenceObject(SchemaNode parent, out SchemaNode specialField, out List<SchemaNode> attributes)
        {
            // find a child element that has same name as the parent
            // it must have other attributes besides that one
            specialField = null;
            attributes = new List<SchemaNode>();

            var others = new List<SchemaNode>();
            
            foreach (SchemaNode child in parent.fields ?? parent.list)
            {
                // Attribute-prefixed children are collected even if they have nested content;
                // ConvertAttribute later rejects such a child with InvalidOperationException.
                if (IsForXmlAttribute(child.name))
                {
                    attributes.Add(child);
                }
                else if (child.fields == null && child.list == null)
                {
                    others.Add(child);
                    continue;
                }
                else
                {
                    return false; // child with name different than parent and attribute but it has more elements or list but is not array
                }
            }

            if (attributes.Count > 0 && others.Count == 1)
            {
                SchemaNode option = others[0];
                if (option.name == parent.name)
                {
                    specialField = option;
                    return true;
                }
            }

            return false;
        }
               
        /// <summary>
        /// Each Convert call rebuilds both fields, so one instance must not run two conversions at
        /// the same time.
        /// </summary>
        Dictionary<string, RefreshColumn> metadataByXPath;
        XmlSchema schema;
    }
}
