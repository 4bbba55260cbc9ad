/*
 * Logging detail levels; Verbose is 3, which includes Basic's bit 1.
 */
namespace WelreRio.SortPlus
{
    internal enum LoggingLevel
    {
        Off = 0,

        Basic = 1,

        Verbose = 3,
    }
}
