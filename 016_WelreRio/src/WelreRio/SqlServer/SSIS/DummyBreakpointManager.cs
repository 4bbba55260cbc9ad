/*
 * Meets the SSIS breakpoint manager interface while offering no breakpoints: creation and lookup
 * return null, every target reports disabled, and clear and remove do nothing.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Breakpoint manager that provides no breakpoints.
    /// </summary>
    internal sealed class DummyBreakpointManager : IDTSBreakpointManager100
    {
        public DummyBreakpointManager()
        {
        }

        public void ClearBreakpointTargets()
        {
        }

        /// <summary>
        /// Callers get null instead of a target, whatever the type and location.
        /// </summary>
        public IDTSBreakpointTarget100 CreateBreakpointTarget(int type, string location)
            => null;

        public IDTSBreakpointTarget100 GetBreakpointTarget(int index)
            => null;

        public bool IsBreakpointTargetEnabled(int index)
            => false;

        public void RemoveBreakpointTarget(int index)
        {
        }
    }
}
