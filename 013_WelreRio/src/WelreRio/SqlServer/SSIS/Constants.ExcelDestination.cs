namespace WelreRio.SqlServer.SSIS
{
	internal static partial class Constants
	{
		/// <summary>The Excel destination editor's names for the destination's properties (ExcelDestination.Consts).</summary>
		public const string DestinationType = ExcelDestination.Consts.DestinationType;
		public const string Filename = ExcelDestination.Consts.DestinationVariable;
		public const string FilenameExpression = ExcelDestination.Consts.Sheet;
		public const string FileVersion = ExcelDestination.Consts.Format;
		public const string StartOnRow = ExcelDestination.Consts.StartRow;
		public const string StartOnCol = ExcelDestination.Consts.StartCol;
		public const string WriteHeaders = ExcelDestination.Consts.FirstRowHasColName;
		public const string InMemory = ExcelDestination.Consts.SaveAtEnd;
		public const string InputType = ExcelDestination.Consts.InputType;
		public const string ExistingData = ExcelDestination.Consts.ExistingData;
		public const string ExcelConnNames = ExcelDestination.Consts.ExcelConnection;

		/// <summary>The sheet a new workbook starts with, which the destination renames to its Worksheet.</summary>
		public const string NewTableName = "Sheet1";

		/// <summary>The new destination variable's default name and namespace.</summary>
		public const string ExpressionVariable = "DestinationData";
		public const string ExpressionDescription = "User";

		/// <summary>Help keyword of the Excel destination editor's column mappings page.</summary>
		public const string ExcelMapTab = "Column Mappings";
	}
}
