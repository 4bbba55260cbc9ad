/*
 * Loads the entity names offered for the Entity property and caches them per connection manager
 * and action. It also rejects edits to the fixed input and output layout. Each rejected operation
 * fires its error and throws an HResult exception, so inputs change only through
 * ReinitializeMetaData. Output column data types remain editable.
 */
using System;
using System.Collections;
using System.Drawing.Design;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	public partial class SageDestination : PipelineComponent
	{
		#region Helpers

		internal ArrayList GetTables(ConnectionManager manager)
		{
			// Cache key such as "<managerID>_Update"; switching the manager or the action forces a
			// reload.
			string tableID = string.Format(
				"{0}_{1}",
				ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
				Action);

			// A cache hit returns the same list instance, not a copy.
			if(tableID == m_prevTablesID)
				return m_tables;

			// The list is replaced before loading; if loading throws, the cache key is not
			// updated, so the next call retries.
			m_tables = new ArrayList();

			// Uses its own connection from the given manager rather than m_connection, and closes
			// it in the finally block even when listing fails.
			WelreRio.Sage.IConnection connection = (WelreRio.Sage.IConnection)manager.AcquireConnection(null);
			connection.Connect();
			try
			{
				// Create and Update request the same filter value; Delete requests a different
				// one.
				UInt32 filter = UInt32.MaxValue;
				switch(Action)
				{
					case ActionTypes.Create:
					case ActionTypes.Update:
						filter = 1;
						break;

					case ActionTypes.Delete:
						filter = 2;
						break;

					default:
						// Reached only if the stored Action holds a value outside the enum.
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}
				m_tables.AddRange(connection.GetEntityList(filter));

				m_prevTablesID = tableID;
			}
			finally
			{
				connection.Close();
			}
			
			return m_tables;
		}

		#endregion

		#region NOT SUPPORTED

		/// <summary>
		/// Blocks adding inputs by hand; inputs are rebuilt from the chosen entity hierarchy in
		/// ReinitializeMetaData.
		/// </summary>
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn90 InsertOutputColumnAt(
			int outputID, 
			int outputColumnIndex,
			string name, 
			string description)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);
			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611880, out cancel);
			throw new PipelineComponentHResultException(-1071611880);
		}

		public override void SetOutputColumnDataTypeProperties(
			int outputID,
			int outputColumnID,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType,
			int length,
			int precision,
			int scale,
			int codePage)
		{
			IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn90 outputCol = output.OutputColumnCollection.GetObjectByID(outputColumnID);

			// Applies the requested type, length, precision, scale and code page unchanged to the
			// named column.
			outputCol.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion
	}
}
