using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	static class DocUtils
	{
		/// <summary>The documentation pages the editors' help buttons open.</summary>
		internal static class OnlineDoc
		{
			internal const string JSON_SOURCE_EDITOR = "Json-Source";
		}

		/// <summary>The documentation pages of the data file editors.</summary>
		internal static class Pages
		{
			internal const string AVROSOURCE = "Avro-Source";
		}

		/// <summary>
		/// Display documentation(s) to the user. 
		/// Each URL (separated by separator) is opened in a separate process.
		/// </summary>
		internal static void DisplayDocumentation(string urls)
		{
			// Null, empty or whitespace-only input shows a "no documentation" notice instead.
			urls = (urls ?? string.Empty).Trim();
			if (urls.Length == 0)
			{
				UtilsUI.ShowInfo(Res.Common.InfoNoDocumentation);
				return;
			}

			// Only Environment.NewLine separates entries, so a line break that differs from it
			// leaves the lines joined.
			string[] urlArr = urls.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

			bool needToDisplayUrl = false;

			foreach (string url1 in urlArr)
			{
				string url = url1.Trim();
				// Each line that is an absolute URI is opened in its own process. If any other
				// non-empty line exists, the whole text is also shown once.
				if (IsValidUrl(url))
				{
					Process.Start(url);
				}
				else if (url.Length > 0)
				{
					// We do not display invalid urls but just text, if it was not only text.
					needToDisplayUrl = true;
				}
			}

			if (needToDisplayUrl)
			{
				UtilsUI.ShowInfo(urls);
			}
		}

		/// <summary>
		/// Any absolute URI passes, including a rooted file path.
		/// </summary>
		internal static bool IsValidUrl(string url)
		{
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri);
		}
	}
}
