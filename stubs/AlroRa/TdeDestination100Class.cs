// Stand-in for the maker's native extract writer AlroRa.TdeDestination100Class (the older Tableau driver, not in the
// tree): columns, then rows, written to an extract through the Hyper API stand-in's file store (stubs/HyperAPI), so the
// Tableau source reads them back. As in the product it is a COM object (Marshal.ReleaseComObject releases it): its COM half
// is a CCW of a plain object.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tableau.HyperAPI;

namespace AlroRa
{
	public enum TdeCollation
	{
		English_United_States_343 = 343
	}

	public enum TdeColumnTypes
	{
		TdeColType_Integer,
		TdeColType_Double,
		TdeColType_Boolean,
		TdeColType_Date,
		TdeColType_DateTime,
		TdeColType_Unicode_String
	}

	/// <summary>The extract writer's interface.</summary>
	public interface TdeDestination100
	{
		string Filename { get; set; }
		string Table { get; set; }
		TdeCollation Collation { get; set; }
		void AddColumn(string name, TdeColumnTypes type);
		void Init();
		void SendRow(ref object[] row);
	}

	/// <summary>The COM class behind the writer; its object comes from the creation callback that TdeDestination100Class registers.</summary>
	[ComImport, Guid("5B2E8D41-7C93-4A6F-9E10-3D4C8B2A7F65")]
	public class TdeDestination100NativeClass
	{
	}

	public class TdeDestination100Class : TdeDestination100NativeClass, TdeDestination100
	{
		delegate void NativeConstructor(IntPtr self);

		/// <summary>Mono has no code for a COM class's constructor; this one does nothing (the callback makes the object).</summary>
		static readonly NativeConstructor noConstructor = self => { };

		[DllImport("__Internal")]
		static extern void mono_add_internal_call(string name, IntPtr method);

		static TdeDestination100Class()
		{
			if (Type.GetType("Mono.Runtime") != null)
				mono_add_internal_call(typeof(TdeDestination100NativeClass).FullName + "::.ctor", Marshal.GetFunctionPointerForDelegate(noConstructor));
			ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
		}

		readonly List<KeyValuePair<string, TdeColumnTypes>> m_columns = new List<KeyValuePair<string, TdeColumnTypes>>();
		Connection m_connection;
		TableDefinition m_definition;

		public string Filename { get; set; }
		public string Table { get; set; }
		public TdeCollation Collation { get; set; }

		public void AddColumn(string name, TdeColumnTypes type)
		{
			m_columns.Add(new KeyValuePair<string, TdeColumnTypes>(name, type));
		}

		/// <summary>Creates the extract's table of the columns added (an existing table of that name stays).</summary>
		public void Init()
		{
			m_connection = new Connection(new HyperProcess(Telemetry.DoNotSendUsageDataToTableau, string.Empty, null).Endpoint, Filename, CreateMode.CreateIfNotExists);
			m_definition = new TableDefinition(Table);
			foreach (var c in m_columns)
				m_definition.AddColumn(c.Key, SqlTypeOf(c.Value), Nullability.Nullable);
			m_connection.Catalog.CreateTableIfNotExists(m_definition);
		}

		public void SendRow(ref object[] row)
		{
			using (var inserter = new Inserter(m_connection, m_definition))
			{
				inserter.AddRows(new[] { row });
				inserter.Execute();
			}
		}

		static SqlType SqlTypeOf(TdeColumnTypes type)
		{
			switch (type)
			{
				case TdeColumnTypes.TdeColType_Integer: return SqlType.Int();
				case TdeColumnTypes.TdeColType_Double: return SqlType.Double();
				case TdeColumnTypes.TdeColType_Boolean: return SqlType.Bool();
				case TdeColumnTypes.TdeColType_Date: return SqlType.Date();
				case TdeColumnTypes.TdeColType_DateTime: return SqlType.Time();
				default: return SqlType.Text();
			}
		}
	}
}
