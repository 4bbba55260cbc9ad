/*
 * Prepares a DB2 bulk-copy writer for a DB2Destination component. Init copies the connection, the
 * table and three events from the sender into the shared parameters. It also copies a buffer queue
 * instead of a single pipeline buffer, then calls _Init.
 */
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	sealed class DB2DestinationWriter : DB2DataWriter
	{
		#region constructors

		public DB2DestinationWriter()
			: base()
		{
		}
		#endregion

		#region public methods

		public void Init(DB2Destination sender)
		{
			m_destinationComponent = sender;

			m_parameters.Connection = sender.Connection;
			m_parameters.DestinationTableName = sender.Table;
			m_parameters.EventRead = sender.EventRead;
			m_parameters.EventFinished = sender.EventFinished;
			m_parameters.EventAdvance = sender.EventAdvance;
			m_parameters.BufferQueue = sender.BufferQueue;

			_Init();
		}
		#endregion
	}
}
