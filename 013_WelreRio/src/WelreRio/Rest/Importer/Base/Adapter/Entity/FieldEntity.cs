/*
 * Represents one field of an imported schema. It carries optional references to other schemas by
 * name, typing hints (template, SSIS type, length), flags and a list of child fields.
 * BaseAdapter.FlattenFields walks it through ReferenceName, AdditionalReferenceNames and
 * GetChildren.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal class FieldEntity<TChildren> : BaseEntity, IFieldEntity 
        where TChildren : IFieldEntity
    {
        private string referenceName;
        private List<string> additionalReferenceNames;

        private string template;
        private string ssisType;

        private readonly List<TChildren> children;
        private bool isArray;
        private bool isUnspecified;
        private bool isKey;
        private int length;

        public FieldEntity(string name) : base(name)
        {
            // -1 is the length until a caller sets one.
            Length = -1;
            children = new List<TChildren>();
        }

        public string ReferenceName
        {
            get { return referenceName; }
            set { referenceName = value; }
        }

        /// <summary>
        /// This is null by default, and FlattenFields checks for null before iterating it.
        /// </summary>
        public List<string> AdditionalReferenceNames
        {
            get { return additionalReferenceNames; }
            set { additionalReferenceNames = value; }
        }

        public string Template
        {
            get { return template; }
            set { template = value; }
        }

        public string SSISType
        {
            get { return ssisType; }
            set { ssisType = value; }
        }

        /// <summary>
        /// The list itself cannot be replaced, but callers add children to it directly.
        /// </summary>
        public List<TChildren> Children
        {
            get { return children; }
        }

        public bool IsArray
        {
            get { return isArray; }
            set { isArray = value; }
        }

        public bool IsUnspecified
        {
            get { return isUnspecified; }
            set { isUnspecified = value; }
        }

        public bool IsKey
        {
            get { return isKey; }
            set { isKey = value; }
        }

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public System.Collections.Generic.ICollection<IFieldEntity> GetChildren()
        {
            // Returns a fresh list of the children typed as IFieldEntity, so changes to that list
            // do not reach Children.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<IFieldEntity>(Children));
        }
    }
}
