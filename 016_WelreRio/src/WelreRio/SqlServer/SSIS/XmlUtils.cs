/*
 * Splits slash-separated column paths whose last segment may carry an '@' attribute; blank or null
 * input gives false or "".
 */
using System;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    static class XmlUtils
    {
        public static bool IsAttribute(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
                return false;

            return (path.Split('/').LastOrDefault() ?? string.Empty).Contains('@');
        }

        public static string GetAttributeName(string columnPath)
        {
            if (string.IsNullOrWhiteSpace(columnPath))
                return "";

            // "a/b/@id" gives "id"; a path without '@' comes back whole.
            return columnPath.Split('@').DefaultIfEmpty("").LastOrDefault();
        }

        public static string GetElementXpath(string columnPath)
        {
            if (string.IsNullOrWhiteSpace(columnPath))
                return "";

            // "a/b/@id" splits at '@' into "a/b/" and "id", giving "a/b".
            return columnPath.TrimEnd('/').Split('@').DefaultIfEmpty("").FirstOrDefault()?.TrimEnd('/');
        }
    }
}
