/*
 * Flush does nothing unless CanFlush is set, and canFlush starts false, so flushing stays off
 * until a caller enables it. Name is only a stored label and has no effect on the stream.
 */
namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Pipe stream whose flushing can be switched off.
    /// </summary>
    sealed class PipeStreamEx : PipeStream
    {
        bool canFlush;
        string name;

        public PipeStreamEx()
        {
        }

        public override void Flush()
        {
            if (CanFlush)
                base.Flush();
        }

        public override void Close()
        {
            base.Close();
        }

        public bool CanFlush
        {
            get
            {
                return canFlush;
            }
            set
            {
                canFlush = value;
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
