/*
 * Wraps PipeStream so that flushing can be switched off: while CanFlush is false, Flush does
 * nothing. CanFlush starts as true, so Flush passes through to the base stream until a caller sets
 * it to false.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal class CanFlushPipeStream : PipeStream
    {
        private bool mCanFlush = true;

        public CanFlushPipeStream() : base()
        {
        }

        public override void Flush()
        {
            if (CanFlush)
            {
                base.Flush();
            }
        }

        public override void Close()
        {
            base.Close();
        }

        public bool CanFlush
        {
            get
            {
                return mCanFlush;
            }
            set
            {
                mCanFlush = value;
            }
        }
    }
}
