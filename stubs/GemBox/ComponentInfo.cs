// Stand-in for the GemBox.Pdf / GemBox.Document licence entry point (paid libraries, not served): keeps the key it is given.
namespace GemBox.Pdf
{
	public static class ComponentInfo
	{
		private static string s_licenseKey;

		public static void SetLicense(string serialKey)
		{
			s_licenseKey = serialKey;
		}
	}
}

namespace GemBox.Document
{
	public static class ComponentInfo
	{
		private static string s_licenseKey;

		public static void SetLicense(string serialKey)
		{
			s_licenseKey = serialKey;
		}
	}
}
