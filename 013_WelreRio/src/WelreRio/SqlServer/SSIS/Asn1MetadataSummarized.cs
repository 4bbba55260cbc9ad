namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Name and type tree without values, used to describe the structure.
    /// </summary>
    public class Asn1MetadataOutput
    {
        /// <summary>
        /// Gets or sets the field name.
        /// </summary>     
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the field type.
        /// </summary>       
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the field's subfields.
        /// </summary>       
        public System.Collections.Generic.List<Asn1MetadataOutput> Fields { get; set; }
    }

    /// <summary>
    /// Flat, single-level copy of an Asn1Metadata node. GroupName may be inherited from the
    /// preceding container, and Level is one more than the source node's level.
    /// </summary>
    public class Asn1MetadataSummarized
    {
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
    }
}
