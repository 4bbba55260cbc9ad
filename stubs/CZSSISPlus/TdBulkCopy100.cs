// Stand-in for the maker's native Teradata loader CZSSISPlus.TdBulkCopy100 (over Teradata's parallel transporter, not in
// the tree): the members TeradataBulkCopy (load side) and TeradataSource (export side) set and call. No Teradata client or server exists here, so Init ends at the
// connection error.
using System;

namespace CZSSISPlus
{
	public enum TdOperatorTypes
	{
		Load,
		Update,
		Stream,
		Export
	}

	public interface TdBulkCopy100
	{
		string Server { get; set; }
		string Username { get; set; }
		string Password { get; set; }
		string Database { get; set; }
		string LogonMech { get; set; }
		string LogonMechData { get; set; }
		string AccountId { get; set; }
		string Charset { get; set; }
		TdOperatorTypes OperatorType { get; set; }
		string DestinationTable { get; set; }
		int ErrorLimit { get; set; }
		bool DataEncryption { get; set; }
		string ErrorTable { get; set; }
		int MinSessions { get; set; }
		int MaxSessions { get; set; }
		string TraceFile { get; set; }
		int TenacityHours { get; set; }
		int TenacitySleep { get; set; }
		bool AppendErrorTable { get; set; }
		string SelectStatement { get; set; }
		int BlockSize { get; set; }
		void AddColumn(string name, AlroRa.TdColumnTypes type, uint size, uint precision, uint scale);
		void IgnoreColumn(string name, string value);
		void Init();
		void SendRow(ref byte[] data, uint size);
		void Done();
		byte[] GetRow();
	}

	public class TdBulkCopy100Class : TdBulkCopy100
	{
		public string Server { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string Database { get; set; }
		public string LogonMech { get; set; }
		public string LogonMechData { get; set; }
		public string AccountId { get; set; }
		public string Charset { get; set; }
		public TdOperatorTypes OperatorType { get; set; }
		public string DestinationTable { get; set; }
		public int ErrorLimit { get; set; }
		public bool DataEncryption { get; set; }
		public string ErrorTable { get; set; }
		public int MinSessions { get; set; }
		public int MaxSessions { get; set; }
		public string TraceFile { get; set; }
		public int TenacityHours { get; set; }
		public int TenacitySleep { get; set; }
		public bool AppendErrorTable { get; set; }
		public string SelectStatement { get; set; }
		public int BlockSize { get; set; }

		public void AddColumn(string name, AlroRa.TdColumnTypes type, uint size, uint precision, uint scale)
		{
		}

		public void IgnoreColumn(string name, string value)
		{
		}

		public void Init()
		{
			throw new InvalidOperationException("Unable to log on to the Teradata server " + Server + ": the Teradata parallel transporter is not installed.");
		}

		public void SendRow(ref byte[] data, uint size)
		{
			throw new InvalidOperationException("The Teradata loader is not initialized.");
		}

		public void Done()
		{
		}

		public byte[] GetRow()
		{
			throw new InvalidOperationException("The Teradata loader is not initialized.");
		}
	}
}
