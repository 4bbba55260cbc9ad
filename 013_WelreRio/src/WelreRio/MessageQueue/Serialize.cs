using System;


namespace WelreRio.MessageQueue
{
    /// <summary>
    /// Custom attribute that alters how properties attached to message queue connections are <c>serialized</c>.
    /// </summary>
    sealed class Serialize : Attribute
    {
        private string m_brokerName;

        /// <summary>
        /// An empty name makes the property's own name serve as the parameter key.
        /// </summary>
        public Serialize(string brokerName = "")
        {
            m_brokerName = brokerName;
        }

        public string BrokerSpecificParameterName
        {
            get { return m_brokerName; }
            set { m_brokerName = value; }
        }
    }
}
