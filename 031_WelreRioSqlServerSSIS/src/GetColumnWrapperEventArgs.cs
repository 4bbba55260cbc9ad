/*
 * Event data bundling a pipeline output column, an output index and a properties wrapper as plain
 * settable fields without validation. The index defaults to 0 and the references default to null.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	public class GetColumnWrapperEventArgs : EventArgs
	{
		public IDTSOutputColumn100 Column
		{
			get { return m_column; }
			set { m_column = value; }
		}

		public int OutputIndex
		{
			get { return m_outputIndex; }
			set { m_outputIndex = value; }
		}

		public PipelinePropertiesWrapper Wrapper
		{
			get { return m_wrapper; }
			set { m_wrapper = value; }
		}

		private IDTSOutputColumn100			m_column;
		private int							m_outputIndex;
		private PipelinePropertiesWrapper	m_wrapper;
	}
}
