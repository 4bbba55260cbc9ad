namespace WelreRio.SqlServer.SSIS
{
    using System.Collections.Generic;

    /// <summary>
    /// Decoded ASN.1 node as a tree. Fields holds the child nodes and may be null or empty for leaf
    /// nodes.
    /// </summary>
    public class Asn1Metadata
    {
        private List<Asn1Metadata> fields;

        /// <summary>
        /// Gets or sets the complex field name.
        /// </summary>     
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the field name.
        /// </summary>     
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the field type.
        /// </summary>       
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>       
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the field level.
        /// </summary>       
        public int Level { get; set; }

        /// <summary>
        /// Gets or sets the field's subfields.
        /// </summary>       
        public List<Asn1Metadata> Fields { get => this.fields; set => this.fields = value; }
    }
}
