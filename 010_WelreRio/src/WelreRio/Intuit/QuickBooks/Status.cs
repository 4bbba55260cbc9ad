/*
 * Holds the outcome of one request: identifier, edit sequence, numeric code, severity and message,
 * each set and read through a plain property with no checks.
 */
namespace WelreRio.Intuit.QuickBooks
{
    internal class Status : IStatus
    {
        private string m_id;
        private string m_editSequence;
        /// <summary>
        /// Stays 0 until a caller sets it, since the constructor assigns nothing.
        /// </summary>
        private int    m_code;
        private string m_severity;
        private string m_message;

        public Status()
        {;}

        public string ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string EditSequence
        {
            get { return m_editSequence; }
            set { m_editSequence = value; }
        }

        public int Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public string Severity
        {
            get { return m_severity; }
            set { m_severity = value; }
        }

        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }
    }
}
