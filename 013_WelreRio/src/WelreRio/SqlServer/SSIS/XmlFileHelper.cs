/*
 * Implements the XML source's file helper. It parses a JSON schema description into SchemaNode
 * trees with LitJson, normalizes them with TransformNodes, and hands out an XmlFileReader for a
 * file and an XmlOutputProcessor. The ComponentHelper given to the constructor is passed to each
 * reader it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class XmlFileHelper : BaseFileHelper, IDataFileSource, IDataFileHelper
    {
        // the output property (and schema-table extended property) naming the XML table an output reads
        internal const string TableName = "RowsetID";

        private readonly ComponentHelper _componentHelper;

        public XmlFileHelper(ComponentHelper componentHelper)
        {
            _componentHelper = componentHelper;
        }

        /// <summary>
        /// Nodes with these names are dropped from parsed schemas by TransformNodes.
        /// </summary>
        private static string[] _remove = new[] {"$reltask", "$relposition", "$relposition"};

        #region IDataFileSource Implementation

        public override string GetFormatName()
        {
            return Res.XmlSource.FormatName;
        }

        public override List<SchemaNode> ExtractSchemaNodes(string schemaString)
        {
            try
            {
                var schema = LitJson.JsonMapper.ToObject<List<SchemaNode>>(schemaString);

                TransformNodes(schema);

                return schema;
            }
            catch (LitJson.JsonException exc)
            {
                // JSON syntax errors report only their message, while any other failure reports
                // its full ToString text; both are wrapped in the same schema-string error.
                throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P,
                    exc.Message));
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P,
                    exc.ToString()));
            }
        }

        public IDataFileReader GetDataFileReaderInstance(string fileName)
        {
            return new XmlFileReader(fileName, _componentHelper, this);
        }

        public IDataFileOutputProcessor GetOutputProcessor()
        {
            return new XmlOutputProcessor();
        }

        #endregion IDataFileSource Implementation

        #region BaseFileHelper Implementation

        protected override string _EmptySchemaError => Res.XmlDestination.NoGenericSchemaInClipboard;
        /// <summary>
        /// "int" is what this helper reports to its base class as an unsupported type.
        /// </summary>
        protected override string[] _NotSupportedTypes => new[] { "int" };

        #endregion BaseFileHelper Implementation
        
        public static void TransformNodes(List<SchemaNode> nodes)
        {
            // Iterating backwards lets RemoveAt run without skipping nodes: for [a, $reltask, b]
            // it visits b, then removes $reltask, then visits a. A removed node's children go with
            // it. Kept nodes have "boolean" renamed to "bool" and "number" to "double", and their
            // fields and list subtrees are processed the same way.
            for (var i = nodes.Count - 1; i >= 0; i--)
            {
                var node = nodes[i];
                if(_remove.Contains(node.name)) {
                    nodes.RemoveAt(i);
                } else {
                    // clean up booleans and numbers
                    if (node.type == "boolean") {
                        node.type = "bool";
                    } else if (node.type == "number") {
                        node.type = "double";
                    }

                    if (node.fields != null) {
                        TransformNodes(node.fields);
                    }

                    if (node.list != null) {
                        TransformNodes(node.list);
                    }

                }
            }
        }
    }
}
