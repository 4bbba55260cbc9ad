/*
 * Common base for named importer entities. The name is fixed at construction, while the
 * description stays null until it is set and can be changed later.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal class BaseEntity
    {
        private readonly string name;
        private string description;

        public BaseEntity(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
