/*
 * Logging detail levels with explicit values Off 0, Basic 1 and Verbose 3.
 */
namespace WelreRio.SortPlus
{
    enum LoggingLevel
    {
        Off = 0,
        Basic = 1,
        Verbose = 3
    }
}
