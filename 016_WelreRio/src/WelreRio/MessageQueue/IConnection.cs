/*
 * Internal broker connection contract. It hands out consumers and producers for a queue, built
 * from a string parameter dictionary, and exposes UI properties. It reports delivery confirmation
 * as a bool, with the pending count returned through an out parameter.
 */
using System.Collections.Generic;

namespace WelreRio.MessageQueue
{
  internal interface IConnection
  {
    IConsumer GetConsumer(Dictionary<string, string> parameters, string queueName, bool autoAcknowledge, string consumerGroup);
    IProducer GetProducer(Dictionary<string, string> parameters, string queueName, string routingKey);
    IConnectionUIPropertiesSet GetProperties();
    void Close();
    bool ConfirmMessagesDelivery(string queueName, bool waitForConfirmation, out long pendingCount);

    bool RetainSameConnection { get; set; }
    int ServerTimeoutInSeconds { get; set; }
  }
}
