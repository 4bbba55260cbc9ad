/*
 * Internal broker connection contract. It returns consumers and producers for a queue, built from
 * a dictionary of broker parameters, exposes UI property sets and checks message delivery.
 */
using System.Collections.Generic;

namespace WelreRio.MessageQueue
{
    internal interface IConnection
    {
        bool RetainSameConnection { get; set; }
        int ServerTimeoutInSeconds { get; set; }

        IConsumer GetConsumer(Dictionary<string, string> brokerParameters, string queueName, bool includeHeaders, string readPosition);

        IProducer GetProducer(Dictionary<string, string> brokerParameters, string queueName, string writePosition);

        IConnectionUIPropertiesSet GetProperties();

        void Close();

        /// <summary>
        /// messageCount is an out parameter, so it is assigned whenever the call returns normally.
        /// </summary>
        bool ConfirmMessagesDelivery(string queueName, bool testOnly, out long messageCount);
    }
}
