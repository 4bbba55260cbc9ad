namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Messages of the Stream task editor for an action, read type or write type that the view does not know
	/// (the values of StreamTask.ActionTypes, ReadTypes and WriteTypes).
	/// </summary>
	internal static class UglyConstants
	{
		public const string WrongAction = "Unknown stream action.";
		public const string WrongReadType = "Unknown read type.";
		public const string WrongWriteType = "Unknown write type.";
	}
}
