// Stand-in for the maker's native helper AlroRa.Utils100Class (not in the tree): creates the empty package a parallel loop copy runs in.
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace AlroRa
{
	public class Utils100Class
	{
		/// <summary>A new package holding a connection manager for each prototype (same kind, name and connection string).</summary>
		public object CreateParallelPackage(ref object[] prototypes)
		{
			var package = new Package();
			foreach (IDTSConnectionManager100 prototype in prototypes)
			{
				var cm = package.Connections.Add(prototype.CreationName);
				cm.Name = prototype.Name;
				cm.ConnectionString = prototype.ConnectionString;
			}
			return (IDTSPackage100)package;
		}
	}
}
