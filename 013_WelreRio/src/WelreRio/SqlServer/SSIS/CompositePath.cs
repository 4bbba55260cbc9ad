/*
 * Holds an ordered list of sub-path names that locate an output in a nested document, with helpers
 * to compare paths, parse a path from a component property and turn a path into an object name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{FullDisplayPath}")]
    internal sealed class CompositePath
    {
        // Separates the element names of a document path ("a.b.c"); the escape replaces it in
        // input names made from a path.
        public const string ElementSeparator = ".";
        public const string EscapePrefix = "_";

        private readonly List<string> _items;

        public CompositePath()
        {
            _items = new List<string>();
        }

        public CompositePath(IEnumerable<string> items)
        {
            _items = new List<string>(items);
        }

        public string FullDisplayPath
        {
            get
            {
                return String.Join(CommonConstants.SchemaNodeNameDelimiter, _items.ToArray());
            }
        }

        // A composite path is a collection of collections (outputs)
        // Example: [Customer-Phones]-[Phones-Phone]
        public List<string> Items
        {
            get
            {
                return _items;
            }
        }

        public string FirstSubPath
        {
            get
            {
                return _items.FirstOrDefault();
            }
        }

        public string LastSubPath
        {
            get
            {
                return _items.LastOrDefault();
            }
        }

        /// <summary>
        /// True only when childPath has exactly one more item and repeats every item of this path
        /// in order, compared ordinally. [A, B] precedes [A, B, C] but not [A, B, C, D] or [A, X,
        /// C].
        /// </summary>
        public bool IsImmediatePredecessorOf(CompositePath childPath)
        {
            if (childPath._items.Count - _items.Count != 1)
                return false;

            for (int i = 0; i < _items.Count; i++)
            {
                if (childPath._items[i] != _items[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The property value must be a string. Empty entries are dropped, so doubled, leading or
        /// trailing delimiters produce no empty items. A null property gives null.
        /// </summary>
        public static CompositePath GetArrayElementPath(IDTSCustomProperty100 customProperty, string delimiter)
        {
            if (customProperty == null)
                return null;
            return new CompositePath(((string)customProperty.Value).Split(new[] { delimiter }, StringSplitOptions.RemoveEmptyEntries)); // double delimiter prevention
        }

        /// <summary>
        /// Replaces each delimiter with sourceSchemaName and drops one trailing character when the
        /// result ends with sourceSchemaName. It then turns SchemaNodeNameDelimiter into
        /// underscores and passes the result through Utils.GetObjectName.
        /// </summary>
        public static string GetValidObjectName(string compositePath, string delimiter, string sourceSchemaName)
        {
            string name = compositePath.Replace(delimiter, sourceSchemaName);
            if (name.EndsWith(sourceSchemaName))
                name = name.Substring(0, name.Length - 1);

            name = name.Replace(CommonConstants.SchemaNodeNameDelimiter, "_");
            name = Utils.GetObjectName(name);

            return name;
        }
    }
}
