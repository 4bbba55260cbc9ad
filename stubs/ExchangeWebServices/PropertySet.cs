// Stand-in for the EWS managed API's property sets and schema definitions (names of the properties a Bind asks for).
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum BasePropertySet
    {
        IdOnly,
        FirstClassProperties
    }

    public abstract class PropertyDefinitionBase
    {
    }

    public sealed class PropertyDefinition : PropertyDefinitionBase
    {
        internal PropertyDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public sealed class PropertySet
    {
        public PropertySet(BasePropertySet basePropertySet, params PropertyDefinitionBase[] additionalProperties)
        {
            BasePropertySet = basePropertySet;
            AdditionalProperties = new List<PropertyDefinitionBase>(additionalProperties);
        }

        public BasePropertySet BasePropertySet { get; }

        public List<PropertyDefinitionBase> AdditionalProperties { get; }
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinition Subject = new PropertyDefinition("Subject");
        public static readonly PropertyDefinition Body = new PropertyDefinition("Body");
        public static readonly PropertyDefinition MimeContent = new PropertyDefinition("MimeContent");
        public static readonly PropertyDefinition DateTimeSent = new PropertyDefinition("DateTimeSent");
        public static readonly PropertyDefinition DateTimeReceived = new PropertyDefinition("DateTimeReceived");
        public static readonly PropertyDefinition Size = new PropertyDefinition("Size");
        public static readonly PropertyDefinition HasAttachments = new PropertyDefinition("HasAttachments");
        public static readonly PropertyDefinition Attachments = new PropertyDefinition("Attachments");
        public static readonly PropertyDefinition InternetMessageHeaders = new PropertyDefinition("InternetMessageHeaders");
    }

    public static class EmailMessageSchema
    {
        public static readonly PropertyDefinition From = new PropertyDefinition("From");
        public static readonly PropertyDefinition ToRecipients = new PropertyDefinition("ToRecipients");
        public static readonly PropertyDefinition CcRecipients = new PropertyDefinition("CcRecipients");
        public static readonly PropertyDefinition ReplyTo = new PropertyDefinition("ReplyTo");
        public static readonly PropertyDefinition IsRead = new PropertyDefinition("IsRead");
    }
}
