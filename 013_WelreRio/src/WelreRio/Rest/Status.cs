/*
 * Implements IStatus as a mutable record of an ID, numeric code, message and untyped result. Each
 * property is a plain get and set over its own field with no checks, and every field starts at its
 * type's default.
 */
namespace WelreRio.Rest
{
    internal sealed class Status : IStatus
    {
        private string m_id;
        private int m_code;
        private string m_message;
        private object m_result;

        public Status()
        { }

        public string ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public int Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        public object Result
        {
            get { return m_result; }
            set { m_result = value; }
        }
    }
}
