// Stand-in for the REST resource manager's hidden strings (written as Res.<Name> in the code): decodes nothing, each is a stable text built from its name.
namespace WelreRio.Rest
{
    internal static class RestStrings
    {
        internal const string ArrayItemIndicator = "ArrayItemIndicator";
        internal const string AttributeValueSeparator = "AttributeValueSeparator";
        internal const string BatchSize = "BatchSize";
        internal const string BatchSizeReference = "BatchSizeReference";
        internal const string ComposedSeparator = "ComposedSeparator";
        internal const string ConsoleProperty = "ConsoleProperty";
        internal const string CreateType = "CreateType";
        internal const string CurrentItemProperty = "CurrentItemProperty";
        internal const string DollarItem = "DollarItem";
        internal const string ErrBatchSize = "ErrBatchSize";
        internal const string ErrCreateNotSupported = "ErrCreateNotSupported";
        internal const string ErrDeleteNotSupported = "ErrDeleteNotSupported";
        internal const string ErrMissingEndpointPropertyName = "ErrMissingEndpointPropertyName";
        internal const string ErrParametersNotSet = "ErrParametersNotSet";
        internal const string ErrRegularDataMembersFromServiceInvocation = "ErrRegularDataMembersFromServiceInvocation";
        internal const string ErrUpdateNotSupported = "ErrUpdateNotSupported";
        internal const string ErrUpsertNotSupported = "ErrUpsertNotSupported";
        internal const string Exception = "Exception";
        internal const string FieldProperty = "FieldProperty";
        internal const string FieldsProperty = "FieldsProperty";
        internal const string HttpBody = "HttpBody";
        internal const string InvalidFieldName = "InvalidFieldName";
        internal const string InvalidInput = "InvalidInput";
        internal const string ItemProperty = "ItemProperty";
        internal const string ItemsProperty = "ItemsProperty";
        internal const string IteratorEnd = "IteratorEnd";
        internal const string MessageExternalUserParameters = "MessageExternalUserParameters";
        internal const string ResourceProperty = "ResourceProperty";
        internal const string Response = "Response";
        internal const string ResultProperty = "ResultProperty";
        internal const string SkipSource = "SkipSource";
        internal const string TemplateDefault = "TemplateDefault";
        internal const string TemplateDocumentation = "TemplateDocumentation";
        internal const string TemplateEditor = "TemplateEditor";
        internal const string TemplateEnumerable = "TemplateEnumerable";
        internal const string TemplateName = "TemplateName";
        internal const string TemplateNameAttribute = "TemplateNameAttribute";
        internal const string TemplateType = "TemplateType";
        internal const string UpdateType = "UpdateType";
        internal const string UpsertType = "UpsertType";
        internal const string UsersProperty = "UsersProperty";
    }
}
