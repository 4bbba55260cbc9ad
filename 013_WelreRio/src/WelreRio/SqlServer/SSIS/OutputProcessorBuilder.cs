/*
 * Builds a tree of data file output processors from their paths, with one node per path item, so
 * processors that share a path prefix sit under a common node. The root has an empty path and is
 * not exposed; callers get copies of its child list. AddChildrenReferencesRecursive then links
 * each node's processor to its children's processors.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace WelreRio.SqlServer.SSIS 
{
    /// <summary>
    /// Builds a tree of file output processors to be evaluated later.
    /// </summary>
    internal sealed class OutputProcessorBuilder 
    {
        readonly OutputProcessorNode root = new OutputProcessorNode(string.Empty);

        public OutputProcessorBuilder(IEnumerable<IDataFileOutputProcessor> processors) 
        {
            // Path items are reversed into a stack so the first item pops first. Items a, b, c
            // create nodes a, a/b and a/b/c, with the processor placed on c.
            foreach (DataFileOutputProcessor p in processors) 
            {
                root.AddChild(new Stack<string>(Enumerable.Reverse(p.Path.Items)), p);
            }
        }

        public List<OutputProcessorNode> FirstLevelNodes 
        {
            get { return root.ChildNodes; }
        }

    }

    /// <summary>
    /// A representation of a folder that contains <see cref="IDataFileOutputProcessor"/>.
    /// </summary>
    [DebuggerDisplay("{Summary}")]
    internal sealed class OutputProcessorNode 
    {
        readonly string path;
        public DataFileOutputProcessor Processor;
        readonly List<OutputProcessorNode> children = new List<OutputProcessorNode>();

        public OutputProcessorNode(string path) 
        {
            this.path = path;
        }

        public string Path 
        {
            get { return path; }
        }

        public List<OutputProcessorNode> ChildNodes 
        {
            // Returns a copy, so callers cannot change this node's children.
            get { return new List<OutputProcessorNode>(children); }
        }

        /// <summary>
        /// Consumes the stack: the top item selects or creates a child, and the last item receives
        /// the processor, replacing any earlier processor at the same path.
        /// </summary>
        internal void AddChild(Stack<string> items, DataFileOutputProcessor processor) 
        {
            string path = items.Pop();
            OutputProcessorNode child = children.FirstOrDefault(c => c.Path == path);
            if (child == null) 
            {
                child = new OutputProcessorNode(path);
                children.Add(child);
            }
            if (items.Count == 0) 
            {
                child.Processor = processor;
            }
            else 
            {
                child.AddChild(items, processor);
            }
        }

        string Summary 
        {
            get 
            {
                string summary = path;
                summary += string.Format(" ({0} children)", children.Count);

                if (Processor == null) 
                {
                    summary += " ()";
                }
                return summary;
            }
        }

        public static void AddChildrenReferencesRecursive(OutputProcessorNode node) 
        {
            foreach (OutputProcessorNode child in node.ChildNodes) 
            {
                node.Processor.AddChildReference(child.Processor);
                AddChildrenReferencesRecursive(child);
            }
        }
    }
}
