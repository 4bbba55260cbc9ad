/*
 * Producer contract in which key, headers and message context default to null, so only the value
 * is required.
 */
using System.Collections.Generic;

namespace WelreRio.MessageQueue
{
  public interface IProducer
  {
    void Produce(byte[] value, byte[] key = null, Dictionary<string, byte[]> headers = null, Dictionary<string, string> messageContext = null);
  }
}
