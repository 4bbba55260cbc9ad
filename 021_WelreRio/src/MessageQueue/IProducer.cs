/*
 * Sends one message. The key, headers and context default to null when they are omitted.
 */
using System.Collections.Generic;

namespace WelreRio.MessageQueue
{
    public interface IProducer
    {
        void Produce(byte[] value,
            byte[] key = null,
            Dictionary<string, byte[]> headers = null,
            Dictionary<string, string> messageContext = null);
    }
}
