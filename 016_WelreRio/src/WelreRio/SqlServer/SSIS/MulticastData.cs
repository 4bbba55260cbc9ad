/*
 * Holds one buffer, its row counts, a volatile validity flag read across threads, and a shared
 * counter.
 */
namespace WelreRio.SqlServer.SSIS
{
    public class MulticastData
    {
        internal WelreRio.SqlServer.SSIS.Patch.IDTSBufferR RawBuffer;
        internal int BufferSentRowsCount;
        internal int BufferProcessedRowsCount;
        internal int BufferRowsCount;
        internal volatile bool BufferValid;
        internal FinishedCounter SharedCounter;
    }
}
