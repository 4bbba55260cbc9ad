/*
 * Consumer contract that reads one message or a batch, each bounded by a millisecond timeout.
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
