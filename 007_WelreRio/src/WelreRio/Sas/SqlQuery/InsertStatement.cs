namespace WelreRio.Sas.SqlQuery
{
	/// <summary>
	/// Result of parsing an insert statement; inserts are not parsed yet (Query.ParseInsert gives null).
	/// </summary>
	class InsertStatement
	{
	}
}
