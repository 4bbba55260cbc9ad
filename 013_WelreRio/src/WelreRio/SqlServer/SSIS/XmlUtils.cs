using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Xml utils.
	/// </summary>
	internal static class XmlUtils
	{
		/// <summary>
		/// Determines whether the specified string is attribute.
		/// </summary>
		/// <param name="xpath">The string to check.</param>
		/// <returns>true if is attribute; otherwise, false.</returns>
		public static bool IsAttribute(this string xpath)
		{
			if (string.IsNullOrWhiteSpace(xpath))
				return false;
			// Only the last path step is inspected, so an '@' earlier in the path does not count;
			// for example, "a/@b/c" is not an attribute.
			string text = (xpath.Split(new char[] { '/' }).LastOrDefault<string>() ?? string.Empty);
			return text.Contains<char>('@');
		}

		/// <summary>
		/// Gets the attribute name.
		/// </summary>
		/// <param name="xpath">The xpath string.</param>
		/// <returns>The attribute name.</returns>
		public static string GetAttributeName(this string xpath)
		{
			if (string.IsNullOrWhiteSpace(xpath))
			{
				return string.Empty;
			}
			// Returns the text after the last '@'. A path with no '@' is returned whole.
			return xpath.Split(new char[] { '@' }).DefaultIfEmpty<string>(string.Empty).LastOrDefault<string>();
		}

		/// <summary>
		/// Gets the element xpath.
		/// </summary>
		/// <param name="xpath">The xpath string.</param>
		/// <returns>The path to element.</returns>
		public static string GetElementXpath(this string xpath)
		{
			if (string.IsNullOrWhiteSpace(xpath))
			{
				return string.Empty;
			}
			// Trailing slashes are removed both before and after the cut, so "a/b/@c" yields
			// "a/b".
			return xpath.TrimEnd(new char[] { '/' }).Split(new char[] { '@' }).DefaultIfEmpty(string.Empty).FirstOrDefault<string>() ?.TrimEnd(new char[] { '/' });
		}
	}
}
