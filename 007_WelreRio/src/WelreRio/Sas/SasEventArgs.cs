using System.Data;

namespace WelreRio.Sas
{
	/// <summary>
	/// Event data for SasRowUpdating event.
	/// </summary>
	public class SasRowUpdatingEventArgs : RowUpdatingEventArgs
	{
		/// <summary>
		/// Creates instance.
		/// </summary>
		/// <param name="row">DataRow to export</param>
		/// <param name="command">IDbCommand to export</param>
		/// <param name="statementType">DML statement type. Could be only Insert</param>
		/// <param name="tableMapping">DataTableMapping for table being updated</param>
		public SasRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType,
			DataTableMapping tableMapping) : base(row, command, statementType, tableMapping)
		{

		}
	}

	/// <summary>
	/// Event data for SasRowUpdated event.
	/// </summary>
	public class SasRowUpdatedEventArgs : RowUpdatedEventArgs
	{
		/// <summary>
		/// Creates instance.
		/// </summary>
		/// <param name="row">DataRow to export</param>
		/// <param name="command">IDbCommand to export</param>
		/// <param name="statementType">DML statement type. Could be only Insert</param>
		/// <param name="tableMapping">DataTableMapping for updated table</param>
		public SasRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType,
			DataTableMapping tableMapping) : base(row, command, statementType, tableMapping)
		{

		}
	}
}
