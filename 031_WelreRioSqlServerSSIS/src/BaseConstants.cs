namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The flat file destination's custom property names and connection type, as the editor names them: the runtime's
	/// own names (FlatFileDestination.Consts).
	/// </summary>
	internal static class BaseConstants
	{
		public const string Connection_FlatFile = FlatFileDestination.Consts.FileConnection;
		public const string FFDestination_OutputType = FlatFileDestination.Consts.DestinationTypeProperty;
		public const string FFDestination_FilenameVariable = FlatFileDestination.Consts.DestinationVariableProperty;
		public const string FFDestination_WriteMode = FlatFileDestination.Consts.WriteModeProperty;
		public const string FFDestination_SplittingMode = FlatFileDestination.Consts.OutputSplitTriggerProperty;
		public const string FFDestination_SplittingModeValue = FlatFileDestination.Consts.OutputSplitArgumentProperty;
	}
}
