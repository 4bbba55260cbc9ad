/*
 * Connects the shared writer base to a destination component. Init copies the component's
 * connection, table name, three events and buffer queue into the base parameters, then calls
 * _Init. The values are read when Init is called, so later changes on the component are not seen.
 */
using System.Data.Common;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
namespace WelreRio.SqlServer.SSIS
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Consider refactoring.")]
	internal sealed class InformixDestinationWriter : InformixDataWriter
	{
		public InformixDestinationWriter():base()
		{
		}//()

        public void Init(InformixDestination d)
        {
            m_destinationComponent = d;
            m_parameters.Connection = d.Connection;
            m_parameters.DestinationTableName = d.Table;

            m_parameters.EventRead = d.EventRead;
            m_parameters.EventFinished = d.EventFinished;
            m_parameters.EventAdvance = d.EventAdvance;
            m_parameters.BufferQueue = d.BufferQueue;

			_Init();
        }//Init()
    }//InformixDestinationWriter
}
