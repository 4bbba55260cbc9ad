namespace WelreRio.Intuit.QuickBooks
{
	sealed internal partial class QbxObject
	{
		/// <summary>
		/// The connection serves the desktop and online editions only (ApplicationTypes); none of them is
		/// point of sale, so the point-of-sale paths (id/name paging, requested fields) compare against no
		/// edition the connection reports.
		/// </summary>
		private const ApplicationTypes PointOfSale = (ApplicationTypes)(-1);

		/// <summary>
		/// qbXML names and markers the object reads; those the connection already holds are taken from
		/// Connection.Consts.
		/// </summary>
		private static class Consts
		{
			// object and field paths: "Parent.Child", composite keys "id1;id2"
			public const string ParentSeparator = Connection.Consts.FieldSep;
			public const string ChoiceSeparator = Connection.Consts.ParamSep;
			// XmlSerializer choice: the values and the element names that tell them apart
			public const string ChoiceNodeName = Connection.Consts.ItemsProp;
			public const string ChoiceChildeNodeName = Connection.Consts.ItemsNameProp;
			public const string SpecifiedSuffix = Connection.Consts.SpecifiedSuffix;
			// simple-content element of a field ("...Value")
			public const string ElementNameSuffix = Connection.Consts.Value;
			public const string QueryObjectSuffix = Connection.Consts.QueryType;
			public const string RqSuffix = "Type";
			// the marker that ends paging
			public const string MarkerEOF = Connection.Consts.IteratorNotSupported;

			public const string StatusCode = Connection.Consts.StatusCode;
			public const string StatusSeverity = Connection.Consts.StatusSeverity;
			public const string StatusMessage = Connection.Consts.StatusMessage;
			public const string StatusTypeError = "Error";

			public const string ListID = Connection.Consts.ListIdProp;
			public const string TxnID = Connection.Consts.TxnIdProp;
			public const string TxnLineID = Connection.Consts.TxnLineIdProp;
			public const string EditSequence = Connection.Consts.EditSeqProp;
			public const string IncludeRetElement = Connection.Consts.IncludeRetProp;
			// reports share one response element
			public const string InventoryObjectName = Connection.Consts.ReportType;

			// paging: page size filter, the query's own iterator, and the filters that page without it
			public const string Iterator = Connection.Consts.MaxReturnedFilter;
			public const string ApplicationType = Connection.Consts.IteratorProp;
			public const string NewIterator = "iteratorSpecified";
			public const string GetIterator = Connection.Consts.IteratorIdProp;
			public const string IterType_Start = "Start";
			public const string IterType_Continue = "Continue";
			public const string IteratorContinue = Connection.Consts.IteratorIdProp;
			public const string IteratorRemaining = "iteratorRemainingCount";
			public const string Continue = "ModifiedDateRangeFilter";
			public const string IteratorIDPredicate = "TxnDateRangeFilter";
			public const string IteratorIDMatch = "TransactionDateRangeFilter";
			public const string IteratorID = Connection.Consts.ToTxnDateProp;
			public const string TimeModified = Connection.Consts.TxnDateProp;
			public const string IteratorNameMatch = "NameRangeFilter";
			public const string IteratorName = Connection.Consts.FromNameProp;
			// the name a record pages by: a sales rep by its entity's full name, other lists by Name
			public const string TransactionObjectName = Connection.Consts.SalesRepObject;
			public const string TxnType = "SalesRepEntityRef";
			public const string TxnTypeValue = "FullName";
			public const string NameValue = "Name";

			public const string QBDateFormat = Connection.Consts.DateFormat;
			public const string QBDateTimeFormat = Connection.Consts.DateTimeFormat;
		}
	}
}
