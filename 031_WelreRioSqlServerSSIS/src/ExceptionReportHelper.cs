/*
 * Attaches a support-report link to an exception that has none, carrying the product, SQL Server
 * and Visual Studio versions plus the escaped exception text. BrowserHelper cuts the link to 2083
 * characters unless the user's default browser, read from the registry, is one treated as handling
 * longer links. A failed registry read counts as no long-link support.
 */
using System;
using Microsoft.Win32;

namespace WelreRio.SqlServer.SSIS
{
	internal static class ExceptionReportHelper
	{
		public static void SetHelpLinkIfMissing(Exception exception)
		{
			// Null exceptions and ones that already carry a HelpLink are left unchanged.
			if (exception == null)
			{
				return;
			}
			if (!string.IsNullOrEmpty(exception.HelpLink))
			{
				return;
			}
			// ToString includes the stack trace, so the escaped text can easily push the link past
			// the length limit.
			string url = string.Format("https://support.example/report?version={0}&sql={1}&vs={2}&error={3}",
				UtilsUI.GetProductVersionForDiagnostics(),
				Utils.GetSqlVersion(),
				UtilsUI.GetVisualStudioProductVersion(),
				Uri.EscapeDataString(exception.ToString()));
			exception.HelpLink = BrowserHelper.GetUrlThatDefaultBrowserCanOpen(url);
		}

		private sealed class BrowserHelper
		{
			public const int MaxUrlLengthMicrosoftBrowsers = 2083;

			/// <summary>
			/// A missing key, a missing value or an unrecognised value all give Unknown.
			/// </summary>
			internal static BrowserApplication GetSystemDefaultBrowser()
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey("BROWSER_CHOICE_KEY"))
				{
					if (key == null)
					{
						return BrowserApplication.Unknown;
					}
					object value = key.GetValue("BROWSER_CHOICE_VALUE");
					if (value == null)
					{
						return BrowserApplication.Unknown;
					}
					switch (value.ToString())
					{
						case "INTERNET_EXPLORER_ID":
							return BrowserApplication.InternetExplorer;
						case "FIREFOX_ID":
							return BrowserApplication.Firefox;
						case "CHROME_ID":
							return BrowserApplication.Chrome;
						case "OPERA_ID":
							return BrowserApplication.Opera;
						case "SAFARI_ID":
							return BrowserApplication.Safari;
						case "EDGE_ID":
							return BrowserApplication.Edge;
						default:
							return BrowserApplication.Unknown;
					}
				}
			}

			internal static string GetUrlThatDefaultBrowserCanOpen(string url)
			{
				// A 3000-character link with Edge or an unknown browser as default comes back as
				// its first 2083 characters; with Chrome as default it is returned whole.
				if (url.Length <= MaxUrlLengthMicrosoftBrowsers || IsLongUrlSupported())
				{
					return url;
				}
				return url.Substring(0, MaxUrlLengthMicrosoftBrowsers);
			}

			private static bool IsLongUrlSupported()
			{
				try
				{
					BrowserApplication browser = GetSystemDefaultBrowser();
					return browser == BrowserApplication.Chrome
						|| browser == BrowserApplication.Firefox
						|| browser == BrowserApplication.Safari
						|| browser == BrowserApplication.Opera;
				}
				catch
				{
					return false;
				}
			}
		}

		private enum BrowserApplication
		{
			Unknown = 0,
			InternetExplorer = 1,
			Firefox = 2,
			Chrome = 3,
			Opera = 4,
			Safari = 5,
			Edge = 6,
		}
	}
}
