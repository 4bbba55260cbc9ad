/*
 * Tree node for one path segment, holding the processor whose path ends there. AddChild pops one
 * segment per level and reuses a child with the same name or creates one, so processors for a and
 * a.b share the node a. Nodes on the way where no processor ends keep a null Processor.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	[DebuggerDisplay("{Summary}")]
	sealed class BsonOutputProcessorNode
	{
		private readonly string m_path;
		private readonly List<BsonOutputProcessorNode> m_children = new List<BsonOutputProcessorNode>();

		public BsonOutputProcessor Processor;

		public BsonOutputProcessorNode(string path)
		{
			m_path = path;
		}

		public string Path => m_path;

		/// <summary>
		/// Returns a copy, so callers cannot change this node's children.
		/// </summary>
		public List<BsonOutputProcessorNode> ChildNodes => new List<BsonOutputProcessorNode>(m_children);

		public void AddChild(Stack<string> path, BsonOutputProcessor processor)
		{
			string nextStep = path.Pop();
			BsonOutputProcessorNode child = m_children.FirstOrDefault(c => c.Path == nextStep);
			if (child == null)
			{
				child = new BsonOutputProcessorNode(nextStep);
				m_children.Add(child);
			}
			if (path.Count == 0)
			{
				child.Processor = processor;
			}
			else
			{
				child.AddChild(path, processor);
			}
		}

		private string GetOutputStringPrefix()
		{
			string ret = m_path;
			ret += $" - ({m_children.Count})";
			if (Processor == null) ret += " (!)";
			return ret;
		}

		public static void AddChildrenReferencesRecursive(BsonOutputProcessorNode node)
		{
			// Links processors from parent to child, depth first. Every node with children must
			// have a Processor, and so must each child, or the calls fail with a null reference.
			foreach (BsonOutputProcessorNode child in node.ChildNodes)
			{
				node.Processor.AddChildReference(child.Processor);
				AddChildrenReferencesRecursive(child);
			}
		}
	}
}
