/*
 * Holds one received message's headers, key and raw byte-array value. The constructor leaves
 * MessageContext unset, so it stays null.
 */
using System.Collections.Generic;
using WelreRio.MessageQueue;

namespace WelreRio.Kafka
{
  partial class Connection
  {
    public sealed class QueueMessage : IMessage
    {
      public QueueMessage(Dictionary<string, byte[]> headers, byte[] key, byte[] value)
      {
        Headers = headers;
        Key     = key;
        Value   = value;
      }

      public Dictionary<string, byte[]> Headers { get; set; }
      public byte[]                     Key { get; set; }
      public object                     Value { get; set; }
      public Dictionary<string, string> MessageContext { get; set; }
    }
  }
}
