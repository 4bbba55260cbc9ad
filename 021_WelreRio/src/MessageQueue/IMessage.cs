/*
 * One queue message: an object value, a byte-array key, byte-array headers by name and string
 * context entries, all settable.
 */
using System.Collections.Generic;

namespace WelreRio.MessageQueue
{
    public interface IMessage
    {
        object Value
        {
            get;
            set;
        }

        byte[] Key
        {
            get;
            set;
        }

        Dictionary<string, byte[]> Headers
        {
            get;
            set;
        }

        Dictionary<string, string> MessageContext
        {
            get;
            set;
        }
    }
}
