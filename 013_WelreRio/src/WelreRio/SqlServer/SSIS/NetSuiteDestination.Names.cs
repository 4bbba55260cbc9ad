namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The NetSuite destination's own error codes (HRESULTs), fired where it cannot process an input or acquire its
	/// connection.
	/// </summary>
	internal enum ComponentErrorCodes
	{
		ERROR_PROCESSINPUT = unchecked((int)0xC0F30010),
		ERROR_ACQUIRECONNECTION = unchecked((int)0xC0F30011),
		ERROR_ACQUIRECONNECTION_COLLECTION = unchecked((int)0xC0F30012),
		ERROR_ACQUIRECONNECTION_NULL = unchecked((int)0xC0F30013)
	}

	/// <summary>
	/// Names of the NetSuite destination's inputs and columns: the root type that heads a composite child input of
	/// the destination record itself, and the column prefix of custom fields with the record's own custom field list path.
	/// </summary>
	internal static class RecordDataSet
	{
		public const string ROOT_TYPE = "Root";
		public const string CUSTOM_FIELD_PREFIX = "CustomField.";
		public const string CUSTOM_FIELD_INTERNAL_PREFIX = "customFieldList.";
	}

	/// <summary>
	/// The NetSuite operations whose record types a connection lists (Connection.GetRecordList): 0 is search, any
	/// other a write.
	/// </summary>
	internal enum ETypes : uint
	{
		search,
		createList,
		updateList,
		deleteList,
		upsertList
	}
}
