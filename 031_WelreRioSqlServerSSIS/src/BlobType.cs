using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>The values a preview cell stands for that are no text of their own (record details dialog).</summary>
	internal static class BlobType
	{
		// a null cell shows the preview page's null text
		public static readonly string SqlNull = Resources.NULLValue;
	}
}
