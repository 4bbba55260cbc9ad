/*
 * Hidden from editor completion; Online is explicitly 0, then US is 1 through AU at 4.
 */
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum QbApplicationTypes
    {
        Online = 0,
        US,
        CA,
        UK,
        AU
    }
}
