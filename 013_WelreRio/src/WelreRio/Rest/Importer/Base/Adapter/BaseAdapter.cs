/*
 * Shared base for importer adapters that holds the parser and builder passed in at construction
 * and leaves two steps to subclasses: parsing a specification stream and producing a
 * ConnectionManager. It also flattens a tree of field entities into one collection, following
 * schema references through a name map so that each referenced schema is expanded at most once per
 * shared reference set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer.Base.Builder;
using WelreRio.Rest.Importer.Base.Parser;
using WelreRio.Rest.Importer.Base.Adapter.Entity;
using System.Linq;

namespace WelreRio.Rest.Importer.Base.Adapter
{
    internal abstract class BaseAdapter<TParser, TBuilder> : IAdapter 
        where TParser : IParser 
        where TBuilder : IBuilder
    {
        protected const string MissingSchema_1P = "Missing '{0}' schema definition! ";

        private readonly TParser parser;
        private readonly TBuilder builder;

        public abstract void ParseSpecification(Stream stream);

        public abstract ConnectionManager BuildRcm();

        protected BaseAdapter(TParser parser, TBuilder builder)
        {
            this.parser = parser;
            this.builder = builder;
        }

        protected TParser Parser
        {
            get { return parser; }
        }

        protected TBuilder Builder
        {
            get { return builder; }
        }

        /// <summary>
        /// Works depth-first. The field itself is added first, then its primary reference, then its
        /// additional references, then its children, each handled recursively. The caller supplies
        /// and keeps the collections, and the returned sequence is that same fields collection.
        /// Example: A references "B" and B references "B" again, which gives [A, B], because the
        /// second "B" is already in referenceNames.
        /// </summary>
        protected IEnumerable<TField> FlattenFields<TField>(TField field, ICollection<TField> fields,
            ISet<string> referenceNames, IDictionary<string, TField> fieldsMap) where TField : IFieldEntity
        {
            fields.Add(field);

            var referenceName = field.ReferenceName;
            if (!string.IsNullOrEmpty(referenceName))
                FlattenReference(fields, referenceNames, fieldsMap, referenceName);

            if (field.AdditionalReferenceNames != null)
            {
                foreach (var fieldAdditionalReferenceName in field.AdditionalReferenceNames)
                {
                    FlattenReference(fields, referenceNames, fieldsMap, fieldAdditionalReferenceName);
                }
            }

            foreach (var item in field.GetChildren())
            {
                // Every child must be a TField, otherwise this cast throws InvalidCastException.
                var childField = (TField)item;
                FlattenFields(childField, fields, referenceNames, fieldsMap);
            }

            return fields;
        }

        private void FlattenReference<TField>(ICollection<TField> fields, ISet<string> referenceNames, IDictionary<string, TField> fieldsMap, string referenceName) where TField : IFieldEntity
        {
            // Known names are skipped and a new name is recorded before recursing, which keeps
            // reference cycles from looping forever.
            if (referenceNames.Contains(referenceName))
                return;

            referenceNames.Add(referenceName);

            if (!fieldsMap.ContainsKey(referenceName))
                throw new Exception(string.Format(MissingSchema_1P, referenceName));

            var referenceField = fieldsMap[referenceName];
            FlattenFields(referenceField, fields, referenceNames, fieldsMap);
        }
    }
}
