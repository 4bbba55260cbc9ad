/*
 * Shows a component's documentation text, and blank or whitespace-only text shows a default
 * message instead. Each line that parses as an absolute http or https URL is opened with
 * Process.Start. If any other non-empty line remains, the whole text is also shown in an info box,
 * so "See docs" followed by a web link opens the link and shows both lines.
 */
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using System;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
  internal static class DocUtils
  {
    internal static void DisplayDocumentation(string doc)
    {
      doc = (doc ?? string.Empty).Trim();
      if (doc.Length == 0)
      {
        UtilsUI.ShowInfo(Res.ScriptTaskMerlin.DocDefaultValue);
        return;
      }

      // auto detect all full URLs and open the browser
      string[] u = doc.Split(new string[] { Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
      bool txt = false;
      foreach (string url in u)
      {
        string _url = url.Trim();
        if (DocUtils.IsValidUrl(_url) && DocUtils.IsWebUrl(_url))
          System.Diagnostics.Process.Start(_url);
        else if (_url.Length > 0)
          txt = true;
      }

      // display text within a messagebox
      if (txt)
        UtilsUI.ShowInfo(doc);
    }

    internal static bool IsValidUrl(string url)
    {
      // Accepts any absolute URI, including file or mailto ones, so IsWebUrl is needed to keep
      // only web links.
      return Uri.TryCreate(url, UriKind.Absolute, out var _);
    }

    private static bool IsWebUrl(string url)
    {
      Uri uri;
      return Uri.TryCreate(url, UriKind.Absolute, out uri)
        && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
  }
}
