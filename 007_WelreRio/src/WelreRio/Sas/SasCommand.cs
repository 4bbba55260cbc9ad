using System;
using System.Data;
using System.Data.Common;
using WelreRio.Sas.SqlQuery;

namespace WelreRio.Sas
{
	/// <summary>
	/// A select statement on a table of a SAS data library.
	/// </summary>
	public class SasCommand : DbCommand
	{
		private SasConnection _connection;
		private readonly SasParameterCollection _parameters = new SasParameterCollection();

		public SasCommand()
		{
		}

		public SasCommand(string commandText, SasConnection connection)
		{
			CommandText = commandText;
			_connection = connection;
		}

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; } = CommandType.Text;
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }

		public new SasConnection Connection
		{
			get { return _connection; }
			set { _connection = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return _connection; }
			set { _connection = (SasConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }
		protected override DbTransaction DbTransaction { get; set; }

		/// <summary>
		/// Parses the select statement, opens the dataset of its table and reads the observations
		/// that satisfy its where clause.
		/// </summary>
		public new SasDataReader ExecuteReader(CommandBehavior behavior)
		{
			if (_connection == null || _connection.State != ConnectionState.Open)
				throw new InvalidOperationException("The command needs an open connection.");

			Query query = new Query();
			query.ReadDataSet(CommandText, _connection);

			SasDataSet dataSet = new SasDataSet();
			dataSet.Open(_connection.GetDataSetPath(query.SelectClause.TableToQuery));
			return new SasDataReader(dataSet, query.SelectClause.VariablesToSelect, query.SelectClause.WhereClauses);
		}

		public new SasDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ExecuteReader(behavior);
		}

		public override object ExecuteScalar()
		{
			using (SasDataReader reader = ExecuteReader(CommandBehavior.Default))
				return reader.Read() ? reader.GetValue(0) : null;
		}

		public override int ExecuteNonQuery()
		{
			throw new NotSupportedException("Only select statements are supported.");
		}

		public override void Cancel()
		{
		}

		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			throw new NotSupportedException();
		}

		private class SasParameterCollection : DbParameterCollection
		{
			private readonly System.Collections.ArrayList _items = new System.Collections.ArrayList();

			public override int Count { get { return _items.Count; } }
			public override object SyncRoot { get { return _items.SyncRoot; } }
			public override int Add(object value) { return _items.Add(value); }
			public override void AddRange(Array values) { _items.AddRange(values); }
			public override void Clear() { _items.Clear(); }
			public override bool Contains(object value) { return _items.Contains(value); }
			public override bool Contains(string value) { return IndexOf(value) >= 0; }
			public override void CopyTo(Array array, int index) { _items.CopyTo(array, index); }
			public override System.Collections.IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
			public override int IndexOf(object value) { return _items.IndexOf(value); }
			public override int IndexOf(string parameterName)
			{
				for (int i = 0; i < _items.Count; i++)
					if (((DbParameter)_items[i]).ParameterName == parameterName)
						return i;
				return -1;
			}
			public override void Insert(int index, object value) { _items.Insert(index, value); }
			public override void Remove(object value) { _items.Remove(value); }
			public override void RemoveAt(int index) { _items.RemoveAt(index); }
			public override void RemoveAt(string parameterName) { _items.RemoveAt(IndexOf(parameterName)); }
			protected override DbParameter GetParameter(int index) { return (DbParameter)_items[index]; }
			protected override DbParameter GetParameter(string parameterName) { return GetParameter(IndexOf(parameterName)); }
			protected override void SetParameter(int index, DbParameter value) { _items[index] = value; }
			protected override void SetParameter(string parameterName, DbParameter value) { _items[IndexOf(parameterName)] = value; }
		}
	}
}
