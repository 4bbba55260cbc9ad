/*
 * Models the path of configuration pages as a stack. Each RestConfigNode holds a display name, the
 * page type and the object it edits, and RestConfigPagePath pushes and pops nodes and joins their
 * names with Delimiter into one display path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[DebuggerDisplay("{LocalName}")]
	internal sealed class RestConfigNode
	{
		public const string EmptyNameDisplayText = "[no name]";

		public RestConfigNode(string localName, Type pageType, object dataSource)
		{
			this.localName = localName;
			this.PageType = pageType;
			this.DataSource = dataSource;
		}

		public string LocalName
		{
			// Null, empty or whitespace-only names display as EmptyNameDisplayText.
			get => String.IsNullOrEmpty(localName?.Trim()) ? EmptyNameDisplayText : localName;
		}

		public Type PageType;
		public object DataSource;

		string localName;
	}

	[DebuggerDisplay("{FullDisplayPath}")]
	internal sealed class RestConfigPagePath
	{
		public string Delimiter = " \u2794 ";

		public string FullDisplayPath
		{
			get => String.Join(Delimiter, LocalNames.ToArray());
		}

		public IEnumerable<string> LocalNames
		{
			get => nodes.Select(a => a.LocalName);
		}

		public void Push(string localName, Type type, object dataSource)
		{
			nodes.Add(new RestConfigNode(localName, type, dataSource));
		}

		public RestConfigNode Pop()
		{
			// Pop and CurrentNode throw InvalidOperationException on an empty path, since Last()
			// requires an element.
			var node = nodes.Last();
			nodes.RemoveAt(nodes.Count - 1);
			return node;
		}

		public RestConfigNode CurrentNode
		{
			get => nodes.Last();
		}

		public RestConfigNode PreviousNode
		{
			// This is the second node from the end, or null when there are fewer than two nodes.
			get => Nodes.Reverse().Skip(1).Take(1).FirstOrDefault();
		}

		public IEnumerable<RestConfigNode> Nodes
		{
			get => nodes;
		}

		readonly List<RestConfigNode> nodes = new List<RestConfigNode>();
	}
}
