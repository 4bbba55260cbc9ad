/*
 * Provides XML Schema helpers for the SSIS XML components: it names schema objects, builds their
 * slash-separated XPath and composite names by walking each object's Parent chain up to null, and
 * decides which elements repeat. GetName is the base of every path builder, and IsArray decides
 * where a composite name stops or gets a "!" marker. The TreeNode extensions read the schema
 * object kept in each importer tree node's Tag and search a subtree for nodes bound to one model
 * type. GetRootElement picks the one global complex-typed element that no other global element
 * nests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Schema;

namespace WelreRio.SqlServer.SSIS
{
    public static class XmlExtensions
    {
        // The properties the schema importer gives each input/output it builds: the XML destination reads them under
        // these names (its path in the model, its XPath, and whether it is an array group).
        public const string PROPERTY_NAME = XmlDestination.Consts.ArrayPathPropertyName;
        public const string PROPERTY_XPATH = XmlDestination.Consts.ArrayXPathPropertyName;
        public const string PROPERTY_ARRAY = XmlDestination.Consts.ArrayGroupPropertyName;

        // The schema object a node of the importer's tree stands for (kept in its Tag).
        internal static ElementWrapper GetElementWrapper(this System.Windows.Forms.TreeNode node)
        {
            return node.Tag as ElementWrapper;
        }

        // The nodes below a node of the importer's tree (at any depth) whose schema object is bound to a model object of that type.
        internal static IEnumerable<System.Windows.Forms.TreeNode> GetAllNodes(this System.Windows.Forms.TreeNode node, ElementWrapper.ModelElementType type)
        {
            foreach (System.Windows.Forms.TreeNode child in node.Nodes)
            {
                if (child.GetElementWrapper()?.ModelType == type)
                    yield return child;
                foreach (System.Windows.Forms.TreeNode descendant in child.GetAllNodes(type))
                    yield return descendant;
            }
        }

        public static string GetXPath(this XmlSchemaObject xmlSchemaObject)
        {
            // Objects with no name, such as anonymous types and sequences, add nothing, so an
            // attribute "id" on element "item" under "root" yields "root/item/@id".
            return GetParentPath(xmlSchemaObject, new List<string>());
        }

        public static string GetCompositeNameForColumn(this XmlSchemaObject xmlSchemaObject)
        {
            // Column names start at the nearest repeating ancestor, so an attribute "id" on a
            // repeating "order" under "orders" gives "order!id".
            return GetCompositePathImpl(xmlSchemaObject, new List<string>());
        }

        public static string GetCompositeNameForInput(this XmlSchemaObject xmlSchemaObject)
        {
            // Input names keep the full path and mark each repeating element with "!", so the same
            // attribute gives "orders/order!!id": "order!" then "/@id" folded into "!id".
            return GetCompositePathImpl(xmlSchemaObject, new List<string>(), true);
        }

        public static string GetCompositeValidNameForInput(this XmlSchemaObject xmlSchemaObject)
        {
            // Takes the input-mode composite name and passes it to
            // CompositePath.GetValidObjectName with "!" and "_".
            return CompositePath.GetValidObjectName(GetCompositePathImpl(xmlSchemaObject, new List<string>(), true), "!", "_");
        }

        public static string GetName(this XmlSchemaObject xmlSchemaObject)
        {
            var returnValue = string.Empty;

            new TypeSwitch(xmlSchemaObject).Case<XmlSchemaAttribute>(a =>
            {
                // An attribute given by ref has an empty Name, so the name is taken from its
                // QualifiedName; the "@" prefix is what later turns "/@" into "!" in composite
                // names.
                returnValue = "@" + (!string.IsNullOrEmpty(a.Name) ? a.Name : a.QualifiedName.Name);
            })
            .Case<XmlSchemaElement>(a =>
            {
                returnValue = !string.IsNullOrEmpty(a.Name) ? a.Name : a.QualifiedName.Name;
            });

            // Some strange bug in XmlSchemaSet leaving some type declarations behind and mess it up
            // For now resorting to reflection
            if (string.IsNullOrEmpty(returnValue) && xmlSchemaObject != null)
            {
                // The fallback covers objects that neither case handles, such as named types, by
                // reading any public "Name" property they have.
                var propertyInfo = xmlSchemaObject.GetType().GetProperty("Name");
                if (propertyInfo != null)
                    returnValue = propertyInfo.GetValue(xmlSchemaObject, null) as string;
            }

            return returnValue;
        }

        static string GetParentPath(XmlSchemaObject xmlSchemaObject, List<string> paths)
        {
            // Names are collected leaf first, and the list is reversed only once the walk passes
            // the topmost object.
            var name = xmlSchemaObject.GetName();
            if (!string.IsNullOrWhiteSpace(name))
                paths.Add(name);

            if (xmlSchemaObject == null)
            {
                paths.Reverse();
                return string.Join("/", paths);
            }

            return GetParentPath(xmlSchemaObject.Parent, paths);
        }

        static string GetCompositePathImpl(XmlSchemaObject xmlSchemaObject, List<string> paths, bool destinationMode = false)
        {
            // In column mode the walk stops at the first repeating element, after adding its name;
            // in destination mode it adds "!" and carries on to the top.
            var name = xmlSchemaObject.GetName();

            if (IsArray(xmlSchemaObject))
            {
                if (destinationMode)
                    name += "!";
                else
                {
                    AddNameToPaths(name);

                    return GetCompositePath();
                }
            }

            AddNameToPaths(name);

            if (xmlSchemaObject == null)
                return GetCompositePath();

            return GetCompositePathImpl(xmlSchemaObject.Parent, paths, destinationMode);

            string GetCompositePath()
            {
                paths.Reverse();
                // Joining with "/" and replacing "/@" with "!" turns ["@id", "order"] reversed
                // into "order/@id" and then "order!id".
                return string.Join("/", paths).Replace("/@", "!");
            }

            void AddNameToPaths(string pathName)
            {
                if (!string.IsNullOrWhiteSpace(pathName))
                    paths.Add(pathName);
            }
        }

        public static bool IsArray(this XmlSchemaObject xmlSchemaObject)
        {
            // Only elements can repeat. An element counts as repeating if its own particle repeats
            // or if the particle of its inline complex type does (e.g. an unbounded sequence).
            // Non-elements and null give false.
            var schemaElement = xmlSchemaObject as XmlSchemaElement;
            if (schemaElement != null)
            {
                if (!schemaElement.IsDirectArray())
                {
                    var complexType = schemaElement.SchemaType as XmlSchemaComplexType;
                    if (complexType != null && complexType.Particle != null)
                        return complexType.Particle.IsDirectArray();

                    return false;
                }

                return true;
            }

            return false;
        }

        public static bool IsDirectArray(this XmlSchemaParticle particle)
        {
            // For example, minOccurs 0 with maxOccurs 1 is not an array, while maxOccurs
            // "unbounded" or minOccurs 2 is.
            return particle.MaxOccursString == "unbounded" ||
                   particle.MinOccurs > decimal.One ||
                   particle.MaxOccurs > decimal.One;
        }

        static IEnumerable<XmlSchemaElement> GetRecursivelyNestedElements(XmlSchemaGroupBase group)
        {
            // Flattens a sequence, choice or all into its elements. It descends into nested groups
            // but not into the elements' own types. Items of other kinds are skipped.
            if (group == null)
                yield break;

            foreach (var child in @group.Items)
            {
                var element = child as XmlSchemaElement;
                if (element != null)
                {
                    yield return element;
                    continue;
                }

                var parentElement = child as XmlSchemaGroupBase;
                if (parentElement != null)
                {
                    foreach (var el in GetRecursivelyNestedElements(parentElement))
                        yield return el;
                }
            }
        }

        static XmlSchemaObject GetRootElement(XmlSchema schema)
        {
            // Extacting XML root node to throw away references to child nodes that are defined as children qualified types

            var returnValues =
                (from xsdElement in schema.Elements.Values.OfType<XmlSchemaElement>()
                 where xsdElement.ElementSchemaType is XmlSchemaComplexType
                 select xsdElement).ToList();

            // These are the elements that appear directly inside the content of each complex-typed
            // global element.
            var nestedTypes = returnValues
                .Select(rootElement => rootElement.ElementSchemaType)
                .OfType<XmlSchemaComplexType>()
                .Select(complexType => complexType.ContentTypeParticle)
                .OfType<XmlSchemaGroupBase>()
                .SelectMany(group => GetRecursivelyNestedElements(group))
                .ToList();


            // A global element is the root only if no nested element shares its type, by object or
            // by qualified type name. Single throws unless exactly one global element qualifies.
            var rootNode = returnValues.Single(ele => !nestedTypes.Any(r => r.ElementSchemaType == ele.ElementSchemaType ||
                (!ele.SchemaTypeName.IsEmpty && r.ElementSchemaType.QualifiedName == ele.SchemaTypeName)));

            return rootNode;
        }
    }

    // The names of the XML Schema namespace and of the kinds of schema entity, as the importer's keys give them.
    internal static class XmlConstants
    {
        public const string NamespaceXmlSchema = XmlSchema.Namespace;
    }

    internal static class XmlSchemaNames
    {
        internal static class EntityName
        {
            // An attribute's key is its name after "@" (see XmlExtensions.GetName).
            public const string attribute = "@";
        }
    }
}
