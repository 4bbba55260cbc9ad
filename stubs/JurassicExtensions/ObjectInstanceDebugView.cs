// Stand-in for Jurassic.Library.ObjectInstanceDebugView (the debugger view the script objects name in DebuggerTypeProxy; not in Jurassic 3.2.9).
using System.Diagnostics;
using System.Linq;

namespace Jurassic.Library
{
    internal sealed class ObjectInstanceDebugView
    {
        private readonly ObjectInstance instance;

        public ObjectInstanceDebugView(ObjectInstance instance)
        {
            this.instance = instance;
        }

        public ObjectInstance __proto__ => instance.Prototype;

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public PropertyNameAndValue[] Properties => instance.Properties.ToArray();
    }
}
