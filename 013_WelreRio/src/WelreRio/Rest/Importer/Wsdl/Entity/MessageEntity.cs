/*
 * Holds a message's name, documentation and part elements. The parts list is created by every
 * constructor and exposed without a setter, so callers add to it in place and it is never null.
 */
using System.Collections.Generic;

namespace WelreRio.Rest.Importer.Wsdl.Entity
{
    internal sealed class MessageEntity
    {
        private string name;
        private string documentation;
        private readonly List<SchemaElementEntity> parts;

        public MessageEntity()
        {
            parts = new List<SchemaElementEntity>();
        }

        public MessageEntity(string s) : this()
        {
            Name = s;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Documentation
        {
            get { return documentation; }
            set { documentation = value; }
        }

        public List<SchemaElementEntity> Parts
        {
            get { return parts; }
        }
    }
}
