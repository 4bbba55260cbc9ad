/*
 * A stack of RestConfigNode steps describing a navigation path. Push and Pop work at the end,
 * CurrentNode is the top, and FullDisplayPath joins the names with Delimiter, for example "A > B".
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{FullDisplayPath}")]
    internal sealed class RestConfigPagePath
    {
        public string Delimiter = " > ";

        private readonly List<RestConfigNode> nodes = new List<RestConfigNode>();

        public string FullDisplayPath => string.Join(Delimiter, LocalNames.ToArray());

        public IEnumerable<string> LocalNames
        {
            get
            {
                return nodes.Select(n => n.LocalName);
            }
        }

        public void Push(string name, System.Type pageType, object dataSource)
        {
            nodes.Add(new RestConfigNode(name, pageType, dataSource));
        }

        public RestConfigNode Pop()
        {
            // Last() throws on an empty path, and CurrentNode does the same.
            var lastNode = nodes.Last();
            nodes.RemoveAt(nodes.Count - 1);
            return lastNode;
        }

        public RestConfigNode CurrentNode => nodes.Last();
        /// <summary>
        /// Returns the node below the top, or null when the path holds fewer than two nodes.
        /// </summary>
        public RestConfigNode PreviousNode => Nodes.Reverse<RestConfigNode>().Skip(1).Take(1).FirstOrDefault();
        public IEnumerable<RestConfigNode> Nodes => nodes;
    }
}
