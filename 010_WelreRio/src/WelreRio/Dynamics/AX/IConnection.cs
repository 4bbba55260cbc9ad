/*
 * Declares a COM-exposed connection contract and the field descriptions it returns: callers set
 * the server, proxy and session properties, call Connect, query table names, ids and field
 * descriptions, and then call Close. Connect returns an object whose type the contract leaves
 * open.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.AX
{
	/// <summary>
	/// The fixed Guid is this interface's COM identity, so COM clients registered against it stop
	/// binding if it changes.
	/// </summary>
	[ComVisible(true), Guid("55AE4303-92D2-49AF-A589-4316B922F3C7")]
	public interface IConnection
	{
		object Connect();
		void Close();
		bool IsConnected();
		string[] GetTables(int accessType);
		ITableField[] GetTableFields(string name);
		int GetTableId(string name);
		string ServerUser { get;set; }
		string ServerDomain { get;set; }
		bool RetainSameConnection { get;set; }
		string ConnectorAssembly { get;set; }
		string ProxyUser { get;set; }
		string ProxyPassword { get;set; }
		string ProxyDomain { get;set; }
		string Company { get;set; }
		string Language { get;set; }
		string ObjectServer { get;set; }
		string Configuration { get;set; }
	}

	[ComVisible(true), Guid("3621C531-CC0A-43EC-AC93-26CB3B927101")]
	public interface ITableField
	{
		int Id { get; }
		string Name { get; }
		int FieldType { get; }
		int Length { get; }
		int Rights { get; }
		int ArraySize { get; }
	}
}
