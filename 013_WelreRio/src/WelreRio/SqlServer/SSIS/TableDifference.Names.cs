namespace WelreRio.SqlServer.SSIS
{
    public partial class TableDifference
    {
        // The names the component gives its inputs, input types, check options and custom properties (the component
        // reads them under this class name). No part holds their texts: each name stands for itself.
        internal static class assemblyQualifiedName
        {
            internal const string TableDifferenceNewInput = "TableDifferenceNewInput";
            internal const string TableDifferenceOldInput = "TableDifferenceOldInput";
            internal const string TableDifferenceNEW = "TableDifferenceNEW";
            internal const string TableDifferenceOLD = "TableDifferenceOLD";
            internal const string TableDifferenceInputTypeProp = "TableDifferenceInputTypeProp";
            internal const string TableDifferenceOutputTypeProp = "TableDifferenceOutputTypeProp";
            internal const string TableDifferenceUpdateIDProp = "TableDifferenceUpdateIDProp";
            internal const string TableDifferenceOldLineageIDProp = "TableDifferenceOldLineageIDProp";
            internal const string TableDifferenceNewLineageIDProp = "TableDifferenceNewLineageIDProp";
            internal const string TableDifferenceKeyOrderProp = "TableDifferenceKeyOrderProp";
            internal const string TableDifferenceCommonOptionTypeProp = "TableDifferenceCommonOptionTypeProp";
            internal const string ListEntryIgnore = "ListEntryIgnore";
            internal const string ListEntryKey = "ListEntryKey";
            internal const string ListEntryNew = "ListEntryNew";
            internal const string ListEntryOld = "ListEntryOld";
            internal const string TDNewInputColumns = "TDNewInputColumns";
            internal const string TDOldInputColumns = "TDOldInputColumns";
            internal const string TDKeyOrders = "TDKeyOrders";
            internal const string TDUpdateIDs = "TDUpdateIDs";
            internal const string TDCheckOptions = "TDCheckOptions";
            internal const string TDOldNames = "TDOldNames";
            internal const string TDUpdateID = "TDUpdateID";
            internal const string TDIndex = "TDIndex";
            internal const string TDUseCulture = "TDUseCulture";
            internal const string TDIgnoreCase = "TDIgnoreCase";
            internal const string TDIgnoreKana = "TDIgnoreKana";
            internal const string TDIgnoreWidth = "TDIgnoreWidth";
            internal const string TDIgnoreNon = "TDIgnoreNon";
            internal const string TDIgnoreSymbol = "TDIgnoreSymbol";
            internal const string TDStringSort = "TDStringSort";
            internal const string TDUseMinCol = "TDUseMinCol";
            internal const string TDIncludeInput = "TDIncludeInput";
        }
    }
}
