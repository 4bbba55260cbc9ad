/*
 * Describes one action parameter: its name and where it is carried, which is fixed at
 * construction. It also holds a type, value, default, editor, and required and REST-only flags
 * that callers set afterwards.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal sealed class ParameterEntity : BaseEntity, IParameterEntity
    {
        private string type;
        private string value;

        private string defaultValue;
        private string editor;
        private readonly DataLocation location;
        private bool isRequired;
        private bool isRestOnly;

        /// <summary>
        /// Only name and location are required. The strings stay null and the flags false until
        /// assigned.
        /// </summary>
        public ParameterEntity(string name, DataLocation location) 
            : base(name)
        {
            this.location = location;
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public string Editor
        {
            get { return editor; }
            set { editor = value; }
        }

        /// <summary>
        /// There is no setter, so a parameter found in another location needs a new instance.
        /// </summary>
        public DataLocation Location
        {
            get { return location; }
        }

        public bool IsRequired
        {
            get { return isRequired; }
            set { isRequired = value; }
        }

        public bool IsRestOnly
        {
            get { return isRestOnly; }
            set { isRestOnly = value; }
        }
    }
}
