namespace WelreRio.SqlServer.SSIS
{
    // Names the dynamic components read and write (property names, column names, message parts). A value the code
    // shows elsewhere is used as is, a value its callers show (flag spellings, a log format) is written from them;
    // every other name stands for itself.
    public partial class DataFlowTaskPlus
    {
        // custom property that holds the owning DynamicComponent on a dynamic column (DynamicComponent.OnColumnAdded)
        internal const string Column_MetadataProperty = "Component";

        // pass-through columns and parameters of the lookup-style transforms
        internal const string TEMP_COL = "TEMP_COL";
        internal const string PASSTHROUGH_COLUMN_ID = "PASSTHROUGH_COLUMN_ID";
        internal const string PASSTHROUGH_JOIN_PARAM = "PASSTHROUGH_JOIN_PARAM";
        internal const string PASSTHROUGH_VALUE_COLUMN = "PASSTHROUGH_VALUE_COLUMN";
        internal const string PASSTHROUGH_DUMMY_NAME = "PASSTHROUGH_DUMMY_NAME";
        internal const string Component_ReferenceTableVarName = "Component_ReferenceTableVarName";
        internal const string Component_ReferenceColumnName = "Component_ReferenceColumnName";

        // input/output groups and component properties of the table-difference, template and term transforms
        internal const string LeftSource = "LeftSource";
        internal const string RightSource = "RightSource";
        internal const string ChangeSource = "ChangeSource";
        internal const string ErrorSource = "ErrorSource";
        internal const string PropertyTransferableComponent = Column_MetadataProperty;
        internal const string PropertyOutputUpdateID = "PropertyOutputUpdateID";
        internal const string PropertyKeyExpId = "PropertyKeyExpId";
        internal const string PropertyRightSourceID = "PropertyRightSourceID";
        internal const string PropertyOrder = "PropertyOrder";
        internal const string PropertyUpdateID = "PropertyUpdateID";
        internal const string PropertyOption = "PropertyOption";
        internal const string PropertyDynamicColumns = "PropertyDynamicColumns";
        internal const string PropertyIndex = "PropertyIndex";
        internal const string PropertyInputColumn = "PropertyInputColumn";
        internal const string PropertyExclusionTable = "PropertyExclusionTable";
        internal const string PropertyExclusionColumn = "PropertyExclusionColumn";

        internal abstract partial class DynamicComponent
        {
            internal const string PropertyInputGroupName = "PropertyInputGroupName";
            internal const string PropertyOutputGroupName = "PropertyOutputGroupName";

            // custom property names of the lookup component the dynamic lookups set up
            internal static class CustomPropertyNames
            {
                public const string SqlCommand = "SqlCommand";
                public const string ReferenceColumns = "ReferenceColumns";
                public const string ReferenceColumnName = "ReferenceColumnName";
                public const string JoinToReferenceColumn = "JoinToReferenceColumn";
                public const string ReferenceTableVariable = "ReferenceTableVariable";
                public const string ReferenceColumnsSelection = "ReferenceColumnsSelection";
                // the column property holding the DynamicComponent that added the column
                public const string OwnerComponent = Column_MetadataProperty;
                public const string CacheType = "CacheType";
            }
        }

        // column and property names of the fuzzy grouping transform
        internal static class Meta
        {
            internal static class Properties
            {
                public const string PinType = "PinType";
                public const string Input = "Input";
                public const string PassThrough = "PassThrough";
                public const string GroupingMatchType = "GroupingMatchType";
                public const string GroupingNumerals = "GroupingNumerals";
                public const string GroupingMinSimilarity = "GroupingMinSimilarity";
                public const string GroupingFlags = "GroupingFlags";
            }

            internal static class Columns
            {
                internal static class Names
                {
                    public const string Input_Thunk = "Input_Thunk";
                }
            }
        }

        // the XML destination's whole-document column
        internal static class XmlCommon
        {
            public const string DocumentColumnName = "DocumentColumnName";
        }

        internal static class DynamicResources
        {
            // the component ID key of DynamicComponentProperties (DynamicComponent.Create reads properties["ID"])
            public const string componentID = DynamicComponent.Consts.ID;
            // the column property holding the DynamicComponent that added the column
            public const string outputID = Column_MetadataProperty;
            // the sort-columns variable property (DynamicSortPlus.Consts.SortColsVariable)
            public const string sortColumnsVariable = "SortColumnsVariable";
            public const string idColumn = "idColumn";
            public const string sortKeyType = "sortKeyType";
            public const string sortKeyPosition = "sortKeyPosition";
            public const string inputColumnID = "inputColumnID";
            public const string encodedName = "encodedName";
            public const string mapID = "mapID";
            public const string Sort = "Sort";
            public const string variable = "variable";
            public const string syntaxError = "syntaxError";
            public const string helpSortSyntax = "helpSortSyntax";
        }

        // values of the configuration rows (read by DynamicTransformComponent)
        internal static class DataFlowDynamicComponent
        {
            // the two spellings of a true flag IsValueTrue accepts: the text and the number
            public const string TrueValue = "True";
            public const string TrueNumber = "1";
            // one key/value entry of a logged configuration row (the entries of a row are appended to one line)
            public const string ConfigEntryFormat = "{0}={1}; ";
            public const string None = "None";
        }

        internal static class PlusResources
        {
            public const string ThunkColumn = DynamicComponent.Consts.ThunkColumn;
            public const string DynamicTableDifference_DuplicateColumns = "DynamicTableDifference_DuplicateColumns";
        }
    }
}
