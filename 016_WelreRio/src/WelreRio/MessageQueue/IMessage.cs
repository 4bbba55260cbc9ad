/*
 * Message shape with an untyped value, a byte-array key, byte-array header values and a string
 * message context.
 */
using System.Collections.Generic;

namespace WelreRio.MessageQueue
{
  public interface IMessage
  {
    object Value { get; set; }
    byte[] Key { get; set; }
    Dictionary<string, byte[]> Headers { get; set; }
    Dictionary<string, string> MessageContext { get; set; }
  }
}
