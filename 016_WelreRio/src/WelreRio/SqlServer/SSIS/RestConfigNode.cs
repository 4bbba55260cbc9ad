/*
 * One step of a navigation path, holding a name plus the page type and data object it refers to.
 * LocalName substitutes "[no name]" for a null, empty or whitespace-only name, and otherwise
 * returns the name untrimmed.
 */
using System;
using System.Diagnostics;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{LocalName}")]
    internal sealed class RestConfigNode
    {
        public const string EmptyNameDisplayText = "[no name]";

        private readonly string name;
        public Type PageType;
        public object DataSource;

        public RestConfigNode(string name, Type pageType, object dataSource)
        {
            this.name = name;
            PageType = pageType;
            DataSource = dataSource;
        }

        public string LocalName
        {
            get
            {
                return !string.IsNullOrEmpty(name?.Trim()) ? name : EmptyNameDisplayText;
            }
        }
    }
}
