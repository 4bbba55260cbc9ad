namespace WelreRio.Intuit.QuickBooks
{
	partial class QboObject
	{
		/// <summary>
		/// Names and markers the online object reads: field paths, the choice property pair, the entity
		/// members it sets by name, and the paging end marker.
		/// </summary>
		private static class Constants
		{
			// field paths ("Parent.Child", custom fields "CustomField.name") and composite keys "id1;id2"
			public const string ITEM_SEPERATOR = Connection.Consts.FieldSep;
			public const string CSV_SEPERATOR = Connection.Consts.ParamSep;
			public const string CUSTOMFLD_KEY = "CustomField";
			// XmlSerializer choice: the value and the element name that tells it apart
			public const string ITEM_KEY = Connection.Consts.ItemProp;
			public const string ITEM_TYPE = Connection.Consts.ItemElementNameProp;
			public const string SPECIFIED_KEY = Connection.Consts.SpecifiedSuffix;
			// the cursor after the last page; also the simple-content element of a field ("...Value"),
			// which no numeric cursor equals
			public const string CURSOR_EOF = Connection.Consts.Value;
			// entity members
			public const string ID_KEY = "Id";
			public const string SYNC_TOKEN_KEY = "SyncToken";
			public const string ACTIVE_KEY = "Active";
			public const string SPARSE_KEY = "sparse";
			// one error of a batch fault: code, element, message, detail
			public const string ERR_MSG_FORMAT = "{0} ({1}): {2} {3}";
		}
	}
}
