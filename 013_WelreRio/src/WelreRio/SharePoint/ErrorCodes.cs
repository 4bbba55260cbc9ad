namespace WelreRio.SharePoint
{
	/// <summary>
	/// Error numbers the Lists service reports in a batch result's ErrorCode, named for Connection.GetErrorString.
	/// ItemDeleted is the service's "item does not exist" code; the other names have no number in any part, so they
	/// hold values the service never sends and such codes come back as bracketed hex.
	/// </summary>
	internal enum ErrorCodes : uint
	{
		ItemDeleted = 0x81020016,
		BadUrl = 0xFFFFFF01,
		Connect = 0xFFFFFF02,
		DenyDoc = 0xFFFFFF03,
		FileNotFound = 0xFFFFFF04,
		FileExists = 0xFFFFFF05,
		Find = 0xFFFFFF06,
		ListNotFound = 0xFFFFFF07,
		MetaDataObsolete = 0xFFFFFF08,
		NoDocBarCode = 0xFFFFFF09,
		SoapSrvException = 0xFFFFFF0A,
	}
}
