/*
 * Builds a tree of BsonOutputProcessorNode keyed by path segments and places each array processor
 * at the node for its path; the reversed stack makes Pop return the first segment.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	sealed class BsonOutputProcessorBuilder
	{
		readonly BsonOutputProcessorNode m_rootNode = new BsonOutputProcessorNode(string.Empty);

		public BsonOutputProcessorBuilder(IEnumerable<BsonOutputProcessor> arrayProcessors)
		{
			foreach (var processor in arrayProcessors)
			{
				m_rootNode.AddChild(new Stack<string>(processor.Path.Items.Reverse()), processor);
			}
		}

		public List<BsonOutputProcessorNode> FirstLevelNodes => m_rootNode.ChildNodes;
	}
}
