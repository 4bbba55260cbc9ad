
/*
 * A field entity with type, format and enum or composite flags; a property named "id" in any
 * letter case becomes the key.
 */
namespace WelreRio.Rest.Importer.OpenApi.Entity
{
    internal sealed class PropertyEntity : Base.Adapter.Entity.FieldEntity<PropertyEntity>
    {
        public PropertyEntity(string name) : base(name)
        {
            if (name.ToLower() == "id")
            {
                IsKey = true;
            }
        }

        public bool IsEnum { get; set; }
        public bool IsComposite { get; set; }

        public string Type { get; set; }
        public string Format { get; set; }
    }
}
