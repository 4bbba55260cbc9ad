/*
 * These constants are composite format strings, and String.Format fills {0}, {1} and {2} in
 * argument order. DataContent formats TooLargeBufferRequested with its cursor plus run length and
 * its buffer length. For example, 1030 and 1024 produce "Read buffer size requested '1030' exceeds
 * the maximum buffer size '1024'!".
 */
using System.Linq;

namespace OftpConnector.data
{
    public class Messages
    {
        public const string UnexpectedEnd = "Unexpected end of input stream!";
        public const string WrongCommand = "Wrong command code: {0}!";
        public const string IncompleteField = "Incomplete data for field '{0}'!";
        public const string WrongFieldFormat = "Wrong characters in {0} field '{1}': \"{2}\"!";
        public const string IncompatibleSizeType = "Incompatible type for size {0} for field: '{1}'";
        public const string TooLargeBufferRequested = "Read buffer size requested '{0}' exceeds the maximum buffer size '{1}'!";
        public const string InvalidVariableFieldData = "Invalid data type of variable length field '{0}': '{1}'!";
        public const string TooMuchBinaryData = "Too big buffer stored for binary field '{0}': {1}!";
        public const string InvalidFieldValue = "Field value outside of allowed range for '{0}': {1}!";
        public const string InvalidStateOperation = "Unexpected user monitor command received: '{0}', from state '{1}'!";
        public const string SpecialNotSupported = "Special logic is not supported with TCP/IP networks!";
    }
}
