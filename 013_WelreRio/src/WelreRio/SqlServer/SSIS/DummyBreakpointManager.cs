using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// This is a dummy breakpoint manager that has a 2005 container persisted and it has break points on it.
	/// It should be safe to serialize though it shouldn't be used to actually create break points.
	/// </summary>
	internal sealed class DummyBreakpointManager : IDTSBreakpointManager100
	{

		public DummyBreakpointManager()
		{
		}

		#region IDTSBreakpointManager100 Members

		public void ClearBreakpointTargets()
		{
			// empty
		}

		public IDTSBreakpointTarget100 CreateBreakpointTarget(int breakCondition, string breakConditionParameter)
		{
			return null;
		}

		public IDTSBreakpointTarget100 GetBreakpointTarget(int breakCondition)
		{
			return null;
		}

		public bool IsBreakpointTargetEnabled(int breakCondition)
		{
			return false;
		}

		public void RemoveBreakpointTarget(int breakCondition)
		{
			// empty
		}

		#endregion
	}
}
