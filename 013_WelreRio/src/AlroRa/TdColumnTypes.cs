namespace AlroRa
{
	/// <summary>
	/// Column types of the bulk loader, as TdUtils maps the SSIS data types onto them.
	/// </summary>
	public enum TdColumnTypes
	{
		tdByte = 1,
		tdInt16,
		tdInt32,
		tdInt64,
		tdDouble,
		tdDecimal,
		tdText,
		tdDate,
		tdDateTime,
		tdByteArray
	}
}
