using System.Windows.Forms;
using System.Runtime.InteropServices;

//The value that is passed in the dwOption parameter is used to enumerate the type of option to set. This value must be URLMON_OPTION_USERAGENT.
namespace WelreRio.SqlServer.SSIS
{
	internal static class WebBrowserHacks
	{
		public const string IE11_UA = "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko";
		public const string IE10_UA = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; WOW64; Trident/6.0)o";
		public const string IE9_UA = "Mozilla/4.0 (compatible; MSIE 9.0; Windows NT 6.1)";
		public const string Chrome = "Mozilla/5.0 (Windows NT 6.2; WOW64) AppleWebKit/537.36 (KHTML like Gecko) Chrome/44.0.2403.155 Safari/537.36";

		[DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
		private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

		public static void ChangeUserAgent(string newUA)
		{
			// The first call with a null buffer clears the current option before the new user
			// agent is set.
			UrlMkSetSessionOption((0x10000002), null, 0, 0);
			// The length is counted in characters, which matches the ANSI bytes only for
			// single-byte text.
			UrlMkSetSessionOption((0x10000001), newUA, newUA.Length, 0);
		}

		public static void ResetUserAgent()
		{
			// An empty string is passed instead of a real agent string.
			WebBrowserHacks.ChangeUserAgent(string.Empty);
		}
	}
}
