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
	}
}
