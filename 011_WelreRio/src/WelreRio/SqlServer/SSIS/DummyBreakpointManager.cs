/*
 * A breakpoint manager with no breakpoints: creating or looking up a target returns null, every
 * breakpoint reports disabled, and clearing or removing does nothing.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    class DummyBreakpointManager : IDTSBreakpointManager100
    {
        public DummyBreakpointManager()
        {
        }

        public void ClearBreakpointTargets()
        {
        }

        public IDTSBreakpointTarget100 CreateBreakpointTarget(int breakpointID, string Description)
        {
            return null;
        }

        public IDTSBreakpointTarget100 GetBreakpointTarget(int breakpointID)
        {
            return null;
        }

        public bool IsBreakpointTargetEnabled(int breakpointID)
        {
            return false;
        }

        public void RemoveBreakpointTarget(int breakpointID)
        {
        }
    }
}
