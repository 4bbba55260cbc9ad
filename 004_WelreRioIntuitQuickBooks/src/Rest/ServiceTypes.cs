using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.Rest
{
    /// <summary>An error answer of the REST service: one or more errors.</summary>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://schema.intuit.com/finance/v3")]
    public class Fault
    {
        [XmlElementAttribute("Error")]
        public Error[] Error { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://schema.intuit.com/finance/v3")]
    public class Error
    {
        public string Message { get; set; }

        public string Detail { get; set; }

        [XmlAttributeAttribute()]
        public string code { get; set; }

        [XmlAttributeAttribute()]
        public string element { get; set; }
    }

    /// <summary>The company preferences; the sales form preferences hold the custom field definitions.</summary>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://schema.intuit.com/finance/v3")]
    public class Preferences : IntuitEntity
    {
        public SalesFormsPrefs SalesFormsPrefs { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://schema.intuit.com/finance/v3")]
    public class CustomFieldDefinition : IntuitEntity
    {
        [XmlElementAttribute("CustomField")]
        public CustomField[] CustomField { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://schema.intuit.com/finance/v3")]
    public class BooleanTypeCustomFieldDefinition : CustomFieldDefinition
    {
    }

    /// <summary>A batch of entity operations sent in one call.</summary>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://schema.intuit.com/finance/v3")]
    [XmlRootAttribute(Namespace = "http://schema.intuit.com/finance/v3", IsNullable = false)]
    public class IntuitBatchRequest
    {
        [XmlElementAttribute("BatchItemRequest")]
        public BatchItemRequest[] BatchItemRequest { get; set; }
    }

    /// <summary>The operation of a batch item.</summary>
    [XmlTypeAttribute(Namespace = "http://schema.intuit.com/finance/v3")]
    public enum OperationEnum
    {
        create,
        update,
        delete,
        @void,
    }
}
