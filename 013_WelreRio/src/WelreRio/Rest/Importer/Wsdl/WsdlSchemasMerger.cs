#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using WelreRio.SqlServer.SSIS;

#endregion

namespace WelreRio.Rest.Importer.Wsdl
{
    /// <summary> 
    /// Merges the schemas imported by a WSDL document into the document itself.
    /// </summary>
    internal sealed class WsdlSchemasMerger
    {
        #region Private Constants

        /// <summary>
        /// Holds the two namespace URIs bound to the "wsdl" and "xsd" prefixes used in every XPath
        /// query of this class.
        /// </summary>
        private sealed class Consts
        {
            public const string WsdlNamespace = "http://schemas.xmlsoap.org/wsdl/";
            public const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Base address for resolving relative schemaLocation values; it must be an absolute URI or
        /// ParseImport throws when it builds the Uri.
        /// </summary>
        private readonly string url;

        #endregion

        #region Constructor

        /// <summary>
        /// The url is not checked here, so an invalid address only fails once an import with a
        /// schemaLocation is parsed.
        /// </summary>
        public WsdlSchemasMerger(string url)
        {
            this.url = url;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Takes ownership of the input and disposes it after loading; the caller owns the returned
        /// stream, which is rewound to position zero so it can be read at once.
        /// </summary>
        public Stream Merge(Stream input)
        {
            // Load WSDL.
            XmlDocument wsdlDoc = new XmlDocument();
            using (input)
            {
                wsdlDoc.Load(input);
            }

            // Create Namespace manager.
            XmlNamespaceManager namespaceManager = CreateNamespaceManager(wsdlDoc);

            // Move all embedded schema elements to their own schema element.
            XmlElement importSchema = FindOrCreateImportSchema(wsdlDoc, namespaceManager);
            // Runs after the import element exists, because the schemas to merge are searched
            // beneath it.
            MoveEmbeddedSchemaElements(wsdlDoc, importSchema, namespaceManager);

            //Save back to the memory and return
            MemoryStream outStream = new MemoryStream();
            wsdlDoc.Save(outStream);
            outStream.Position = 0;
            return outStream;
        }

        #endregion

        #region Private Methods

        private XmlNamespaceManager CreateNamespaceManager(XmlDocument wsdlDoc)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(wsdlDoc.NameTable);
            namespaceManager.AddNamespace("wsdl", Consts.WsdlNamespace);
            namespaceManager.AddNamespace("xsd", Consts.XsdNamespace);
            return namespaceManager;
        }

        /// <summary>
        /// Reuses an existing wsdl:import with location "XMLSchema", so running Merge twice does
        /// not add a second one.
        /// </summary>
        private XmlElement FindOrCreateImportSchema(XmlDocument wsdlDoc, XmlNamespaceManager
            namespaceManager)
        {
            //if we already have inserted it, return and no need to reinsert
            XmlNode oldImportSchema = wsdlDoc.SelectSingleNode("//wsdl:import[@location='XMLSchema']",
                namespaceManager);
            if (oldImportSchema != null)
            {
                return oldImportSchema as XmlElement;
            }

            //First we need to create the new importSchema
            XmlElement wsdlImportSchema = wsdlDoc.CreateElement("wsdl", "import", Consts.WsdlNamespace);
            // Only the first wsdl:types in the document is used, wherever it occurs.
            XmlNode firstWsdlChildNode = wsdlDoc.SelectSingleNode("//wsdl:types", namespaceManager);
            //we the wsdl:types node is not definded we need to insert it first so the new importSchema can be correctly identified as child of wsdl:definitions
            if (firstWsdlChildNode == null)
            {
                // Without wsdl:types the new import is empty and placed as the first child of the
                // root, so later searches find no schema and nothing is merged.
                wsdlDoc.DocumentElement.InsertBefore(wsdlImportSchema, wsdlDoc.DocumentElement.FirstChild);
            }
            else
            {
                //the new importSchema holds a schema with an import built from the wsdl:types attributes
                XmlElement xsdImportSchema = wsdlDoc.CreateElement("xsd", "schema", Consts.XsdNamespace);
                xsdImportSchema.SetAttribute("xmlns", Consts.XsdNamespace);
                XmlElement xsdImportSchemaImport = wsdlDoc.CreateElement("xsd", "import", Consts.XsdNamespace);

                // Copies the wsdl:types attributes onto the xsd:import: "location" becomes
                // schemaLocation, "namespace" also sets the schema's targetNamespace, and all
                // others are copied unchanged.
                for (int i = 0; i < firstWsdlChildNode.Attributes.Count; i++)
                {
                    if (firstWsdlChildNode.Attributes[i].Name.Equals("location",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        xsdImportSchemaImport.SetAttribute("schemaLocation", firstWsdlChildNode.Attributes[i].Value);
                    }
                    else if (firstWsdlChildNode.Attributes[i].Name.Equals("namespace",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        xsdImportSchema.SetAttribute("targetNamespace", firstWsdlChildNode.Attributes[i].Value);
                        xsdImportSchemaImport.SetAttribute(firstWsdlChildNode.Attributes[i].Name,
                            firstWsdlChildNode.Attributes[i].Value);
                    }
                    else
                    {
                        xsdImportSchemaImport.SetAttribute(firstWsdlChildNode.Attributes[i].Name,
                            firstWsdlChildNode.Attributes[i].Value);
                    }
                }
                xsdImportSchema.AppendChild(xsdImportSchemaImport);
                wsdlImportSchema.AppendChild(xsdImportSchema);
                // InsertAfter needs wsdl:types to be a direct child of the root element, otherwise
                // the DOM throws.
                wsdlDoc.DocumentElement.InsertAfter(wsdlImportSchema, firstWsdlChildNode);
            }
            return wsdlImportSchema;
        }

        /// <summary>
        /// Returns "//" (search all descendants) for nested levels or when the first child is
        /// prefixed, otherwise an empty prefix that keeps the search to direct children.
        /// </summary>
        private static string SelectNodeDefaultNamespace(XmlElement xmlElement, int level)
        {
            string xmlPrefix = String.Empty;
            //Search the whole document for any element below the first level or with prefixed children.
            if (level > 0 || (xmlElement.FirstChild != null && !String.IsNullOrWhiteSpace(xmlElement.FirstChild.Prefix)))
            {
                xmlPrefix = "//";
            }

            return xmlPrefix;
        }

        private void MoveEmbeddedSchemaElements(XmlDocument wsdlDoc, XmlElement importSchema,
            XmlNamespaceManager namespaceManager)
        {
            // Keyed by namespace plus location so each referenced schema is loaded once, even when
            // several schemas import it or imports form a cycle.
            Dictionary<string, XmlElement> importedXmlElements = new Dictionary<string, XmlElement>();
            //apply in order elements move, we need them in order
            XmlNodeList schemas = importSchema.SelectNodes("xsd:schema", namespaceManager);
            // Falls back to a wider search only when no direct xsd:schema child exists.
            if (schemas.Count == 0)
            {
                String xmlPrefix = SelectNodeDefaultNamespace(importSchema, 0);
                schemas = importSchema.SelectNodes(xmlPrefix + "xsd:schema", namespaceManager);
            }
            List<XmlNode> schemasToRemove = new List<XmlNode>();
            foreach (XmlElement schema in schemas)
            {
                if (MoveSchemaChildren(wsdlDoc, schema, namespaceManager, importedXmlElements, 0))
                {
                    schemasToRemove.Add(schema);
                }
            }

            //remove old children from wsdl definition
            foreach (XmlNode schemaToRemove in schemasToRemove)
            {
                // Removal waits until the loop ends so the node list being iterated is not
                // changed.
                schemaToRemove.ParentNode.RemoveChild(schemaToRemove);
            }

            //add new children to items in order
            foreach (XmlElement newSchema in importedXmlElements.Values)
            {
                // Each merged schema is appended once, after the removals, so it ends up as a
                // child of the import element.
                importSchema.AppendChild(newSchema);
            }
        }

        /// <summary>
        /// Returns true only when this schema itself had at least one new import merged; results
        /// from nested levels are not passed up.
        /// </summary>
        private bool MoveSchemaChildren(XmlDocument wsdlDoc, XmlElement schema, XmlNamespaceManager
            namespaceManager,
            Dictionary<string, XmlElement> importedXmlElements, int recursiveMarks)
        {
            bool somethingChanged = false;
            //Find imports in the embedded schema
            XmlNodeList imports = schema.SelectNodes("xsd:import", namespaceManager);
            if (imports.Count == 0)
            {
                String xmlPrefix = SelectNodeDefaultNamespace(schema, recursiveMarks);
                imports = schema.SelectNodes(xmlPrefix + "xsd:import", namespaceManager);
            }
            foreach (XmlNode import in imports)
            {
                string location;
                bool isFilePath;
                string key;
                ParseImport(import, out key, out location, out isFilePath);
                // A missing namespace gives a null key, which concatenates as an empty string, so
                // the key is still a valid dictionary key.
                string sanitizedKey = key + ":" + location + "~$";
                // Imports without a schemaLocation have a null location and are skipped.
                if (!importedXmlElements.ContainsKey(sanitizedKey) && location != null)
                {
                    XmlDocument importedXmlDoc = new XmlDocument();
                    //Load the new schema from its location
                    using (Stream importStream = GetImportStream(isFilePath, location))
                    {
                        importedXmlDoc.Load(importStream);
                    }
                    XmlElement importedXmlElement =
                        wsdlDoc.ImportNode(importedXmlDoc.DocumentElement, true) as XmlElement;

                    //remove imports
                    RemoveImports(namespaceManager, recursiveMarks, importedXmlElement);

                    //move details from new schema to wsdl scheme
                    //we also need to consider that new schema might have imports as well, so we move it recursivly
                    MoveSchemaLevelDetailsDownToDetails(namespaceManager, wsdlDoc, importedXmlElement);
                    // The key is added before recursing so that an import cycle back to this
                    // schema ends at the ContainsKey check.
                    importedXmlElements.Add(sanitizedKey, importedXmlElement);
                    // Recurses over the loaded document, not the imported copy, with its own
                    // namespace manager and one level deeper.
                    MoveSchemaChildren(wsdlDoc, importedXmlDoc.DocumentElement, CreateNamespaceManager(
                        importedXmlDoc),
                        importedXmlElements, recursiveMarks + 1);

                    somethingChanged = true;
                }
            }
            return somethingChanged;
        }

        //Replaces each matching node with the children of the document it references.
        private void MoveSchemaLevelDetailsDownToDetails(XmlNamespaceManager namespaceManager, XmlDocument wsdlDoc,
            XmlElement importedSchemaElement)
        {

            // The "//" query searches the whole owning document, not only this element.
            foreach (XmlElement importedSchemaElementChild in importedSchemaElement.SelectNodes(
                "//xsd:include", namespaceManager))
            {
                string location;
                bool isFilePath;
                string key;
                ParseImport(importedSchemaElementChild, out key, out location, out isFilePath);
                XmlDocument tmpDoc = new XmlDocument();
                using (Stream importStream = GetImportStream(isFilePath, location))
                {
                    tmpDoc.Load(importStream);
                }
                XmlElement importedXmlElement = wsdlDoc.ImportNode(tmpDoc.DocumentElement, true) as XmlElement;
                // We need to avoid moving the collection immediately 
                XmlNode[] list = new XmlNode[importedXmlElement.ChildNodes.Count];
                for (int i = 0; i < importedXmlElement.ChildNodes.Count; i++)
                {
                    list[i] = importedXmlElement.ChildNodes[i];
                }

                foreach (XmlNode sourceNodeChild in list)
                {
                    //Insert each node after the existing import node
                    importedSchemaElementChild.ParentNode.InsertAfter(sourceNodeChild, importedSchemaElementChild);
                }

                // The original node is removed only after all its children are in place.
                importedSchemaElementChild.ParentNode.RemoveChild(importedSchemaElementChild);
            }
        }

        private void RemoveImports(XmlNamespaceManager namespaceManager, int level,
            XmlElement importedXmlElement)
        {
            // The "//" query matches xsd:import elements anywhere in the owning document.
            foreach (XmlElement node in importedXmlElement.SelectNodes("//xsd:import", namespaceManager).Cast<XmlElement>().ToList())
            {
                //remove the root node, since we do not support nested schemas
                if (level == 0)
                {
                    // At the top level, matching import nodes are removed outright.
                    node.ParentNode.RemoveChild(node);
                    continue;
                }
                //remove the schema location, because the referenced schema is merged into the wsdl
                if (node.Attributes["schemaLocation"] != null)
                {
                    node.Attributes.RemoveNamedItem("schemaLocation");
                }
            }
        }

        private void ParseImport(XmlNode node, out string key, out string
            location, out bool isFilePath)
        {
            XmlElement element;
            if ((element = node as XmlElement) != null)
            {
                // Defaulted first, because the out parameter must be set before the early return.
                isFilePath = false;

                //Identify unique imports by the namespace (e.g. if we find the same import twice we consider it as duplicate).
                XmlAttribute namespaceAttribute = element.Attributes["namespace"];
                key = namespaceAttribute != null ? namespaceAttribute.Value : null;

                //if no schemaLocation is defined we cannot do anything
                if (element.Attributes["schemaLocation"] == null)
                {
                    location = null;
                    return;
                }

                //Normalize the url (e.g. build absolute uri and detect if it is a local file)
                Uri baseUri = new Uri(url);
                string uri = element.Attributes["schemaLocation"].Value;

                // A relative location is resolved against the document URL; an absolute one
                // replaces it.
                var resultUri = new Uri(baseUri, uri);
                isFilePath = resultUri.Scheme == Uri.UriSchemeFile;
                //a document that was not loaded from the file system may only reference schemas outside of it
                if (isFilePath && !baseUri.IsFile)
                {
                    throw new InvalidOperationException("The schema location '" + uri +
                        "' refers to the file system, which is not supported for a document loaded from '" +
                        url + "'.");
                }
                // File locations are passed on as local paths for File.Open, and others as
                // absolute URIs for the web read.
                location = isFilePath ? resultUri.LocalPath : resultUri.AbsoluteUri;

                return;
            }
            // Only element nodes can be parsed.
            throw new InvalidOperationException();
        }

        private Stream GetImportStream(bool isFilePath, string location)
        {
            // FileMode.Open throws when the file is missing; the caller disposes the stream.
            return (isFilePath) ? File.Open(location, FileMode.Open, FileAccess.Read, FileShare.ReadWrite) : Utils.ReadTextFromWeb(location).ToStream();
        }

        #endregion
    }
}
