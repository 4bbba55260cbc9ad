namespace WelreRio.NetSuite
{
	/// <summary>
	/// The operations a record list is asked for (IConnection.GetRecordList): search (0) lists the search types,
	/// the write operations list the record types.
	/// </summary>
	internal enum ETypes
	{
		search,
		createList,
		updateList,
		deleteList,
		upsertList
	}
}
