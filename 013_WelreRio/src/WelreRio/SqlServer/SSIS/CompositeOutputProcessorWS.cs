/*
 * Routes column writes through a PipelineBufferWS wrapper, while adding and removing rows still
 * uses the wrapped buffer.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal abstract class CompositeOutputProcessorWS : CompositeOutputProcessor
    {
        protected PipelineBufferWS m_bufferWS;

        public void SetBuffer(PipelineBufferWS bufferWs)
        {
            m_bufferWS = bufferWs;
            // The base class keeps the unwrapped buffer for AddRow and RemoveRow.
            base.SetBuffer(m_bufferWS.Wrapped);
        }

        protected override void WriteColumnValue(int index, object value)
        {
            m_bufferWS[index] = value;
        }
    }
}
