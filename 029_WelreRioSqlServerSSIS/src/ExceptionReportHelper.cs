/*
 * Fills in an exception's HelpLink with a diagnostics URL and shortens that URL when the user's
 * default browser may not accept long addresses. The URL is built from the product, SQL and Visual
 * Studio version strings plus the escaped full exception text. The nested BrowserHelper reads the
 * current user's http URL association from the registry to classify the default browser. An
 * over-long URL is left whole only when that lookup succeeds and names one of the four
 * non-Microsoft entries.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    internal static class ExceptionReportHelper
    {
        public static void SetHelpLinkIfMissing(Exception ex)
        {
            if (ex == null)
                return;

            // An existing HelpLink is kept, so a second call on the same exception leaves the
            // first link in place.
            if (!string.IsNullOrEmpty(ex.HelpLink))
                return;

            // ex.ToString() includes the message and stack trace, and EscapeDataString turns each
            // reserved character into a three-character %XX sequence, so this last segment can
            // make the URL very long.
            string helpLink = string.Format("http://www.vendor.example/{0}/{1}/{2}/{3}",
                                UtilsUI.GetProductVersionForDiagnostics(),
                                Utils.GetSqlVersion(),
                                UtilsUI.GetVisualStudioProductVersion(),
                                Uri.EscapeDataString(ex.ToString()));

            ex.HelpLink = BrowserHelper.GetUrlThatDefaultBrowserCanOpen(helpLink);
        }

        private enum BrowserApplication
        {
            Unknown,
            InternetExplorer,
            Firefox,
            Chrome,
            Opera,
            Safari,
            Edge
        }

        private sealed class BrowserHelper
        {
            /// <summary>
            /// URLs up to this many characters are returned unchanged whatever the default browser
            /// is.
            /// </summary>
            public const int MaxUrlLengthMicrosoftBrowsers = 2083;

            internal static BrowserApplication GetSystemDefaultBrowser()
            {
                // The key is opened read-only; a missing key or a missing Progid value yields
                // Unknown rather than an exception.
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
                {
                    if (key == null)
                        return BrowserApplication.Unknown;

                    object value = key.GetValue("Progid");

                    if (value == null)
                        return BrowserApplication.Unknown;

                    string progId = value.ToString();
                    // Any ProgId not listed here, including other browsers, maps to Unknown.
                    switch (progId)
                    {
                        case "IE.HTTP":
                            return BrowserApplication.InternetExplorer;
                        case "FirefoxURL":
                            return BrowserApplication.Firefox;
                        case "ChromeHTML":
                            return BrowserApplication.Chrome;
                        case "OperaStable":
                            return BrowserApplication.Opera;
                        case "SafariHTML":
                            return BrowserApplication.Safari;
                        case "AppXq0fevzme2pys62n3e0fbqa7peapykr8v":
                            return BrowserApplication.Edge;
                        default:
                            return BrowserApplication.Unknown;
                    }
                }
            }

            internal static string GetUrlThatDefaultBrowserCanOpen(string url)
            {
                if (url.Length <= MaxUrlLengthMicrosoftBrowsers)
                    return url;

                if (IsSystemDefaultBrowserNotMicrosoft())
                    return url;

                // Example: a 2500-character URL with an Unknown default browser is cut to its
                // first 2083 characters, which can split a trailing %XX escape.
                return url.Substring(0, MaxUrlLengthMicrosoftBrowsers);
            }

            /// <summary>
            /// Edge, InternetExplorer and Unknown all count as not non-Microsoft, so they lead to
            /// truncation.
            /// </summary>
            private static bool IsSystemDefaultBrowserNotMicrosoft()
            {
                try
                {
                    BrowserApplication browserApplication = GetSystemDefaultBrowser();
                    return browserApplication == BrowserApplication.Chrome
                        || browserApplication == BrowserApplication.Firefox
                        || browserApplication == BrowserApplication.Safari
                        || browserApplication == BrowserApplication.Opera;
                }
                catch
                {
                    // Any failure while reading the registry is treated like an unrecognised
                    // browser, so the URL is truncated.
                    return false;
                }
            }
        }
    }

}
