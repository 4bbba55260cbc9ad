namespace WelreRio.SqlServer.SSIS
{
	partial class SforceSource
	{
		// SOQL parsing and partner-API response names the source reads
		internal static partial class Consts
		{
			public static readonly string HackIconLocation = typeof(SforceSource).AssemblyQualifiedName;

			// SOQL
			public const string Select = "SELECT";
			public const string FromKeyword = "FROM";
			// FROM of the outer statement (not one inside a subquery's brackets), kept at the start of the next part
			public const string From = @"(?=\bFROM\b(?![^(]*\)))";
			public const string FromClauseCleanupPattern = @"\([^()]*\)";
			public const string FromEndKeyword1 = "WHERE";
			public const string FromEndKeyword2 = "WITH";
			public const string FromEndKeyword3 = "LIMIT";
			public const string FromEndKeyword4 = "OFFSET";
			public const string FromEndPhrase1 = "ORDER BY";
			public const string FromEndPhrase2 = "GROUP BY";
			public const string FromEndPhrase3 = "USING SCOPE";
			public const string WordSeparator = " ";
			public const string FieldSplitter = ",";
			public const string ChildQueryBegin = "(";
			public const string ChildQueryEnd = ")";
			public const string WhereCheck = @"\bLIMIT\s+\d+";
			public const string OrderByCheck = @"\bORDER\s+BY\b";
			public const string OrderBy = @"\bORDER\s+BY\b";
			public const string OrderByClause = @"(?=\bORDER\s+BY\b(?![^(]*\)))";
			public const string GroupBy = @"(?=\bGROUP\s+BY\b(?![^(]*\)))";
			public const string LimitFormat = " LIMIT {0} ";
			public const string ObjectQueryFormat = "SELECT {0} FROM {1}";
			public const string WhereByFormat = " WHERE {0}";
			public const string FieldsPatternFormat = @"\b{0}\.\w+";
			public const string TableNameRegEx = @"(?<=\bFROM\s+)\w+";
			public const string NestedQueryPattern = @"\(\s*SELECT\b[^()]*\)";
			public const string FlattenedParentPattern = @"^\s*SELECT\s+(.*?)\s+FROM\b";

			// statements the Bulk API does not take
			public const string AggregateFunctionName = "GROUP";
			public const string AggregateFunctionPattern = @"\bGROUP\s+BY\b|\b(COUNT|COUNT_DISTINCT|SUM|AVG|MIN|MAX)\s*\(";
			public const string SkipDeletedFunctionName = "ALL ROWS";
			public const string SkipDeletedFunctionPattern = @"\bALL\s+ROWS\b";
			public const string ConvertCurrencyFunctionName = "convertCurrency";
			public const string ConvertCurrencyFunctionPattern = @"\bconvertCurrency\s*\(";
			public const string DateFieldsName = "date functions";
			public const string DateFieldsPattern = @"\b(CALENDAR_MONTH|CALENDAR_QUARTER|CALENDAR_YEAR|DAY_IN_MONTH|DAY_IN_WEEK|DAY_IN_YEAR|DAY_ONLY|FISCAL_MONTH|FISCAL_QUARTER|FISCAL_YEAR|HOUR_IN_DAY|WEEK_IN_MONTH|WEEK_IN_YEAR)\s*\(";
			public const string GeolocationName = "DISTANCE";
			public const string GeolocationPattern = @"\b(DISTANCE|GEOLOCATION)\s*\(";

			// partner API response
			public const string TypeAttrName = "xsi:type";
			public const string XsiNil = "xsi:nil";
			public const string TrueValue = "true";
			public const string XsdString = "xsd:string";
			public const string SoapTypeXml = "sf:sObject";
			public const string SoapTypeJson = "address";
			public const string SoapTypeNestedQuery = "QueryResult";
			public const string ResultTypeReturnedForPolymorphicQuery = "Name";
			public const string SForceTypeField = "type";
			public const string SForceRecord = "records";
			public const string Id = "Id";
			public const string Metadata = "queryLocator";
			public const string Message = "done";
			public const string AttributesOrMeta = "size";
			public const string Latitude = "latitude";
			public const string Longitude = "longitude";

			// output and relationship names
			public const string OutputNameFormat = "{0}.{1}";
			public const string MetaDataColomnSeparator = ".";
			public const string Relationship = "__r";
			public const string PluralSuffix = "s__r";
			public const string SingularSuffix = "__r";
			public const string CustomNameEnding = "__r";
			public const string CustomObjectSuffix = "_c";
		}
	}
}
