/*
 * Logging levels stored as integers; Verbose is 3, so no member has the value 2.
 */
namespace WelreRio.SortPlus
{
    internal enum LoggingLevel
    {
        Off = 0,
        Basic = 1,
        Verbose = 3
    }
}
