/*
 * Produces a version of a WSDL document in which externally referenced XML schemas are copied in
 * under wsdl:types. Merge loads the WSDL and makes sure a wsdl:types element exists, building one
 * from the first top-level wsdl:import if needed. It then walks the schema imports found there,
 * loading each referenced schema from disk or the web and recursing into that schema's own
 * imports. All levels share one dictionary keyed by namespace and location, so each import is
 * loaded once. Schema elements that pulled in imports are removed, and the loaded schemas are
 * appended in their place.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Rest.Importer.Wsdl
{
    sealed class WsdlSchemasMerger
    {
        /// <summary>
        /// Base for resolving every relative schemaLocation, including those found in nested
        /// schemas; it must be an absolute URI or file path, since it is parsed with new
        /// Uri(string).
        /// </summary>
        readonly string uri;

        public WsdlSchemasMerger(string uri)
        {
            this.uri = uri;
        }

        public Stream Merge(Stream stream)
        {
            //load the WSDL
            XmlDocument xmlDoc = new XmlDocument();
            // The caller's stream is disposed once loaded, so it cannot be reused after Merge.
            using (stream)
            {
                xmlDoc.Load(stream);
            }

            //create a namespace manager
            XmlNamespaceManager xmlnsManager = CreateNamespaceManager(xmlDoc);

            //try to get a reference to the wsdl:types element
            //- also, create one of it doesn´t exist
            XmlElement types = EnsureTypesElement(xmlDoc, xmlnsManager);

            //go through all imports
            AppendSchemaImports(xmlDoc, types, xmlnsManager);

            //save the changes into a memorystream
            var result = new MemoryStream();
            xmlDoc.Save(result);
            // Rewound so the caller reads the merged WSDL from the start.
            result.Position = 0;
            return result;
        }

        XmlNamespaceManager CreateNamespaceManager(XmlDocument doc)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            // XPath matches by namespace URI, so these bindings work whatever prefixes the
            // document itself declares.
            manager.AddNamespace(Consts.WsdlPrefix, Consts.WsdlNamespace);
            manager.AddNamespace(Consts.XsdPrefix, Consts.XsdNamespace);
            return manager;
        }

        XmlElement EnsureTypesElement(XmlDocument doc, XmlNamespaceManager manager)
        {
            // Only a types element directly under the definitions root counts.
            XmlNode typesElement = doc.SelectSingleNode("/wsdl:definitions/wsdl:types", manager);
            if (typesElement != null)
                return typesElement as XmlElement;

            //create type element
            XmlElement type = doc.CreateElement(Consts.WsdlPrefix, Consts.TypesElement, Consts.WsdlNamespace);

            //insert before all other elements
            XmlNode extensibilityElement = doc.SelectSingleNode("/wsdl:definitions/wsdl:import", manager);
            if (extensibilityElement == null)
            {
                // If the root has no children, FirstChild is null and InsertBefore then appends
                // the new element.
                doc.DocumentElement.InsertBefore(type, doc.DocumentElement.FirstChild);
            }
            else
            {
                //schema element
                XmlElement schemaElement = doc.CreateElement(Consts.SchemaElement);
                // The element is created with no namespace, so the unqualified "schema" and
                // "import" queries in AppendSchemaImports find it in memory. For example,
                // wsdl:import namespace="urn:a" location="a.xsd" becomes schema
                // targetNamespace="urn:a" holding import namespace="urn:a" schemaLocation="a.xsd".
                schemaElement.SetAttribute(Consts.XmlnsAttribute, Consts.XsdNamespace);
                //import element
                XmlElement xsdImport = doc.CreateElement(Consts.ImportElement);

                //copy attributes
                for (int i = 0; i < extensibilityElement.Attributes.Count; i++)
                {
                    // checks if attribute is location
                    if (extensibilityElement.Attributes[i].Name.Equals(Consts.LocationAttribute, System.StringComparison.OrdinalIgnoreCase))
                    {
                        //copies it as schemaLocation
                        xsdImport.SetAttribute(Consts.SchemaLocationAttribute, extensibilityElement.Attributes[i].Value);
                    }
                    // checks if attribute is namespace
                    else if (extensibilityElement.Attributes[i].Name.Equals("namespace", System.StringComparison.OrdinalIgnoreCase))
                    {
                        // modifies the schema tag
                        schemaElement.SetAttribute(Consts.TargetNamespaceAttribute, extensibilityElement.Attributes[i].Value);
                        // The namespace is kept on the import as well, since a schema import names
                        // the namespace it brings in.
                        xsdImport.SetAttribute(extensibilityElement.Attributes[i].Name, extensibilityElement.Attributes[i].Value);
                    }
                    else
                    {
                        xsdImport.SetAttribute(extensibilityElement.Attributes[i].Name, extensibilityElement.Attributes[i].Value);
                    }
                }

                //append it
                schemaElement.AppendChild(xsdImport);
                type.AppendChild(schemaElement);
                // The new types element goes directly after the first wsdl:import, which is still
                // left in place.
                doc.DocumentElement.InsertAfter(type, extensibilityElement);
            }

            return type;
        }


        /// <summary>
        /// Unlike Consts.XsdPrefix, this carries the colon, so it can be prepended to a local name
        /// to form an XPath step such as "xsd:import" resolved through the manager.
        /// </summary>
        const string XsdPrefix = "xsd:";

        /// <summary>
        /// Decides whether the fallback query needs "xsd:". Below the top level the parent is the
        /// root of a loaded schema, so qualification is always used; at the top level it is used
        /// only when the parent's first child carries a prefix.
        /// </summary>
        static string GetXsdPrefix(XmlElement parent, int level)
        {
            string prefix = string.Empty;
            if (level > 0 || (parent.FirstChild != null && !string.IsNullOrWhiteSpace(parent.FirstChild.Prefix)))
            {
                prefix = XsdPrefix;
            }

            return prefix;
        }

        void AppendSchemaImports(XmlDocument doc, XmlElement types, XmlNamespaceManager manager)
        {
            Dictionary<string, XmlElement> loadedRefs = new Dictionary<string, XmlElement>();
            // Unqualified names match only elements without a namespace, such as the schema built
            // in EnsureTypesElement.
            XmlNodeList xsdImports = types.SelectNodes(Consts.SchemaElement, manager);

            if (xsdImports.Count == 0)
            {
                string prefix = GetXsdPrefix(types, 0);
                xsdImports = types.SelectNodes(prefix + Consts.SchemaElement, manager);
            }

            var nodesToBeDeleted = new List<XmlNode>();
            foreach (XmlElement schemaImport in xsdImports)
            {
                // True when the schema had at least one import loaded; the whole schema element is
                // then removed.
                if (AppendSchemaImports(doc, schemaImport, manager, loadedRefs, 0))
                {
                    nodesToBeDeleted.Add(schemaImport);
                }
            }

            //remove old schema imports
            foreach (XmlNode nodeToBeDeleted in nodesToBeDeleted)
            {
                nodeToBeDeleted.ParentNode.RemoveChild(nodeToBeDeleted);
            }

            // Every schema loaded at any depth ends up as a direct child of wsdl:types.
            foreach (var appendedSchemaImport in loadedRefs.Values)
            {
                types.AppendChild(appendedSchemaImport);
            }
        }

        /// <summary>
        /// Returns whether any import under this element was loaded. Loaded schemas go into
        /// loadedRefs rather than into the tree, and level counts the recursion depth.
        /// </summary>
        bool AppendSchemaImports(XmlDocument doc, XmlElement xsdImportToMerge, XmlNamespaceManager manager, Dictionary<string, XmlElement> loadedRefs, int level)
        {
            bool isChanged = false;

            XmlNodeList imports = xsdImportToMerge.SelectNodes(Consts.ImportElement, manager);

            if (imports.Count == 0)
            {
                string prefix = GetXsdPrefix(xsdImportToMerge, level);
                imports = xsdImportToMerge.SelectNodes(prefix + Consts.ImportElement, manager);
            }

            foreach (XmlNode import in imports)
            {
                string location;
                string nameSpace;
                bool isFile;

                GetNamespaceAndLocation(import, out nameSpace, out location, out isFile);
                var key = nameSpace + "||" + location + "||";

                // The key is added before recursing, so a schema that imports itself, directly or
                // through others, is not loaded again. Imports without schemaLocation have nothing
                // to load.
                if (loadedRefs.ContainsKey(key) || location == null)
                    continue;

                //load the external schema
                XmlDocument externalSchema = new XmlDocument();
                using (Stream stream = GetOpenStreamFromUriString(isFile, location))
                {
                    externalSchema.Load(stream);
                }

                //get the schema element
                XmlElement externalSchemaElement = doc.ImportNode(externalSchema.DocumentElement, true) as XmlElement;

                PurgeSchema(manager, level, externalSchemaElement);

                AddSchemaImports(manager, doc, externalSchemaElement);

                loadedRefs.Add(key, externalSchemaElement);

                //search for nested imports
                AppendSchemaImports(doc, externalSchema.DocumentElement, CreateNamespaceManager(externalSchema), loadedRefs, level + 1);
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// Replaces each xsd:include in a loaded schema with the children of the included schema's
        /// root. The included schema's own includes are not expanded.
        /// </summary>
        void AddSchemaImports(XmlNamespaceManager manager, XmlDocument doc, XmlElement externalSchemaElement)
        {
            foreach (XmlNode schemaImport in externalSchemaElement.SelectNodes(XsdPrefix + Consts.IncludeElement, manager))
            {
                string location;
                string nameSpace;
                bool isFile;
                XmlDocument schemaImportExternalSchema;
                XmlElement schemaImportExternalSchemaElement;
                XmlNode[] schemaImportExternalSchemaElementChildNodes;
                string key;
                GetNamespaceAndLocation(schemaImport, out key, out location, out isFile);
                schemaImportExternalSchema = new XmlDocument();
                using (Stream stream = GetOpenStreamFromUriString(isFile, location))
                {
                    schemaImportExternalSchema.Load(stream);
                }
                //get the schema element
                schemaImportExternalSchemaElement =
                    doc.ImportNode(schemaImportExternalSchema.DocumentElement, true) as XmlElement;

                // The children are copied to an array first, because InsertAfter moves each node
                // out of its parent, which would shift the live ChildNodes list.
                schemaImportExternalSchemaElementChildNodes = new XmlNode[schemaImportExternalSchemaElement.ChildNodes.Count];
                for (int n = 0; n < schemaImportExternalSchemaElement.ChildNodes.Count; n++)
                {
                    schemaImportExternalSchemaElementChildNodes[n] = schemaImportExternalSchemaElement.ChildNodes[n];
                }
                foreach (XmlNode xmlNode in schemaImportExternalSchemaElementChildNodes)
                {
                    schemaImport.ParentNode.InsertAfter(xmlNode, schemaImport);
                }
                schemaImport.ParentNode.RemoveChild(schemaImport);
            }
        }

        void PurgeSchema(XmlNamespaceManager manager, int level, XmlElement externalSchemaElement)
        {
            //purge nested imports
            foreach (XmlNode nonSchemaElement in externalSchemaElement.SelectNodes(XsdPrefix + Consts.ImportElement, manager).Cast<XmlNode>().ToList())
            {
                // Top-level copies lose their imports entirely. Deeper copies keep the import but
                // drop schemaLocation, leaving a namespace-only reference; the schema at that
                // location is itself appended under wsdl:types.
                if (level == 0)
                    externalSchemaElement.RemoveChild(nonSchemaElement);
                else if (nonSchemaElement.Attributes[Consts.SchemaLocationAttribute] != null)
                    nonSchemaElement.Attributes.RemoveNamedItem(Consts.SchemaLocationAttribute);
            }
        }

        /// <summary>
        /// Reads the import's namespace and resolves its schemaLocation; location is null when
        /// there is no schemaLocation, and isFile says whether the result is a local path.
        /// </summary>
        void GetNamespaceAndLocation(XmlNode schemaImport, out string xmlNamespace, out string location, out bool isFile)
        {
            XmlElement schemaImportElement = schemaImport as XmlElement;
            if (schemaImportElement != null)
            {
                isFile = false;
                var xmlNamespaceNode = schemaImportElement.Attributes["namespace"];
                xmlNamespace = xmlNamespaceNode != null ? xmlNamespaceNode.Value : null;

                if (schemaImportElement.Attributes[Consts.SchemaLocationAttribute] == null)
                {
                    location = null;
                    return;
                }

                Uri uriParent = new Uri(this.uri);
                string schemaLocation = schemaImportElement.Attributes[Consts.SchemaLocationAttribute].Value;
                Uri uriChild = new Uri(uriParent, schemaLocation);
                isFile = uriChild.IsFile;
                location = isFile ? uriChild.LocalPath : uriChild.AbsoluteUri;
                return;
            }
            // Only element nodes can carry these attributes.
            throw new System.InvalidOperationException();
        }

        Stream GetOpenStreamFromUriString(bool isFile, string absoluteUriString)
        {
            // Read-only access with ReadWrite sharing lets the file be read while another process
            // has it open for writing. Callers dispose the returned stream.
            if (isFile)
                return File.Open(absoluteUriString, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            else
                return Utils.ReadTextFromWeb(absoluteUriString).ToStream();
        }

        sealed class Consts
        {
            public const string WsdlNamespace = @"http://schemas.xmlsoap.org/wsdl/";
            public const string XsdNamespace = @"http://www.w3.org/2001/XMLSchema";
            public const string WsdlPrefix = "wsdl";
            public const string XsdPrefix = "xsd";
            public const string TypesElement = "types";
            public const string SchemaElement = "schema";
            public const string ImportElement = "import";
            public const string IncludeElement = "include";
            public const string XmlnsAttribute = "xmlns";
            public const string LocationAttribute = "location";
            public const string SchemaLocationAttribute = "schemaLocation";
            public const string TargetNamespaceAttribute = "targetNamespace";
        }
    }
}
