using System;
using System.Data;
using System.Data.Common;
using System.IO;

namespace WelreRio.Sas
{
	/// <summary>
	/// Connection to a SAS data library: the connection string is the folder that holds the
	/// dataset files (one *.sas7bdat file a table).
	/// </summary>
	public class SasConnection : DbConnection
	{
		internal const string DataSetExtension = ".sas7bdat";

		private string _connectionString;
		private ConnectionState _state = ConnectionState.Closed;

		public SasConnection()
		{
		}

		public SasConnection(string connectionString)
		{
			_connectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		public override string Database { get { return _connectionString; } }

		public override string DataSource { get { return _connectionString; } }

		public override string ServerVersion { get { return string.Empty; } }

		public override ConnectionState State { get { return _state; } }

		public override void Open()
		{
			if (!Directory.Exists(_connectionString))
				throw new DirectoryNotFoundException("The data library " + _connectionString + " does not exist.");
			_state = ConnectionState.Open;
		}

		public override void Close()
		{
			_state = ConnectionState.Closed;
		}

		public override void ChangeDatabase(string databaseName)
		{
			_connectionString = databaseName;
		}

		/// <summary>
		/// Creates a command on this connection.
		/// </summary>
		public new SasCommand CreateCommand()
		{
			return new SasCommand(null, this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Path of the dataset file that holds the given table of this library.
		/// </summary>
		internal string GetDataSetPath(string table)
		{
			return Path.Combine(_connectionString, table + DataSetExtension);
		}
	}
}
