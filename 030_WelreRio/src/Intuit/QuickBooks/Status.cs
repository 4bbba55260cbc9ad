namespace WelreRio.Intuit.QuickBooks
{
    /// <summary>
    /// Plain mutable holder: each property just reads and writes its own backing field with no
    /// checks, so strings stay null and Code stays 0 until a caller sets them.
    /// </summary>
    internal sealed class Status : IStatus
    {
        public Status()
        {
        }

        private string m_id;
        public string ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        private string m_editSequence;
        /// <summary>
        /// Stored exactly as given; nothing in this class links it to ID.
        /// </summary>
        public string EditSequence
        {
            get { return m_editSequence; }
            set { m_editSequence = value; }
        }

        #region IStatus

        /// <summary>
        /// Code, Severity and Message are the members exposed through IStatus.
        /// </summary>
        private int m_code;
        public int Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        private string m_severity;
        public string Severity
        {
            get { return m_severity; }
            set { m_severity = value; }
        }

        private string m_message;
        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        #endregion
    }
}
