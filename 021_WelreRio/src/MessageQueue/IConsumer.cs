/*
 * Reads one message or a batch, each call taking a timeout in milliseconds.
 */
using System.Collections.Generic;

namespace WelreRio.MessageQueue
{
    public interface IConsumer
    {
        IMessage Consume(int messageTimeoutInMS);
        List<IMessage> ConsumeBatch(int batchCount, int messageTimeoutInMS);
    }
}
