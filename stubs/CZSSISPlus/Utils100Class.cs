// Stand-in for the maker's designer helper CZSSISPlus.Utils100Class (native, not in the tree): finds the package that holds an object.
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace CZSSISPlus
{
	public class Utils100Class
	{
		/// <summary>The package the given container belongs to, or null when it belongs to none.</summary>
		public IDTSPackage100 Activate(object parent)
		{
			for (var container = parent as DtsContainer; container != null; container = container.Parent)
			{
				if (container is IDTSPackage100 package)
					return package;
			}
			return null;
		}

		/// <summary>Registers a stream under a virtual file name (the native file hook that opens it is not had; the table keeps it).</summary>
		public void SetupVirtualFile(string name, bool read, System.Runtime.InteropServices.ComTypes.IStream stream)
		{
			lock (VirtualFiles)
				VirtualFiles[name] = stream;
		}

		/// <summary>The streams registered by SetupVirtualFile, by name.</summary>
		public static readonly System.Collections.Generic.Dictionary<string, System.Runtime.InteropServices.ComTypes.IStream> VirtualFiles =
			new System.Collections.Generic.Dictionary<string, System.Runtime.InteropServices.ComTypes.IStream>(System.StringComparer.OrdinalIgnoreCase);
	}
}
