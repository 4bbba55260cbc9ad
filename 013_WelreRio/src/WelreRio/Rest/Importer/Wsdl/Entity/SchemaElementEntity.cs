/*
 * Represents a schema element as a field entity with a template flag, a type name and a link to
 * its parent element.
 */
using WelreRio.Rest.Importer.Base.Adapter.Entity;

namespace WelreRio.Rest.Importer.Wsdl.Entity
{
    internal sealed class SchemaElementEntity : FieldEntity<SchemaElementEntity>
    {
        private bool isTemplate;
        private string type;
        private SchemaElementEntity parent;

        /// <summary>
        /// A name equal to id in any letter case marks the element as a key; a null name throws at
        /// ToLower.
        /// </summary>
        public SchemaElementEntity(string name)
            : base(name)
        {
            if (name.ToLower() == "id")
                IsKey = true;
        }

        public bool IsTemplate
        {
            get { return isTemplate; }
            set { isTemplate = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public SchemaElementEntity Parent
        {
            get { return parent; }
            set { parent = value; }
        }
    }
}
