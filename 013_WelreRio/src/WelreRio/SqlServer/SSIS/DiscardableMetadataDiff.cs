using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Type changes found on the external-backed outputs of a component, which the user may keep
	/// (smart refresh) or discard.
	/// </summary>
	internal class DiscardableMetadataDiff
	{
		public List<DiscardableOutputDiff> ColumnsCollectionsDifferences { get; } = new List<DiscardableOutputDiff>();

		/// <summary>Number of changed columns over all outputs.</summary>
		public int ItemsCount
		{
			get { return ColumnsCollectionsDifferences.Sum(o => o.ItemsCount); }
		}
	}

	/// <summary>
	/// The changed columns of one output.
	/// </summary>
	internal class DiscardableOutputDiff
	{
		public DiscardableOutputDiff(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public List<ColumnMetadataDifference> ColumnsDifferences { get; } = new List<ColumnMetadataDifference>();

		public int ItemsCount
		{
			get { return ColumnsDifferences.Count; }
		}
	}
}
