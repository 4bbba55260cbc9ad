/*
 * Relays component events to an optional IDTSComponentEvents sink through both the current and the
 * 90 event interfaces. Errors, warnings and information go to the sink only when one is set.
 * Breakpoints, custom events and progress are dropped. Query-cancel always answers false. Each
 * out-parameter overload delegates to its bool-returning counterpart, so both interface forms give
 * the same answer.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal class EventSink : IDTSComponentEvents, IDTSComponentEvents90, IDTSInfoEvents90
	{
		//
		// ctors
		//
		#region ctor

		private EventSink()
		{
		}

		/// <summary>
		/// events may be null. Every forwarding member checks for this, so a null sink silences all
		/// output and FireError then reports no cancel.
		/// </summary>
		public EventSink(IDTSComponentEvents events)
		{
			this.m_events = events;
		}

		#endregion

		//
		// Membership
		//
		#region Membership

		public void FireBreakpointHit(BreakpointTarget breakpointTarget)
		{
		}

		public void FireBreakpointHit(IDTSBreakpointTarget90 breakpointTarget)
		{
		}

		public void FireCustomEvent(string name, string description, ref object[] arguments, string subComponent, ref bool fireAgain)
		{
		}

		/// <summary>
		/// Returns the sink's cancel request, or false when there is no sink.
		/// </summary>
		public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
		{
			bool cancel=false;

			if (this.m_events!=null)
			{
				cancel = this.m_events.FireError(errorCode, subComponent, description, helpFile, helpContext);
			}
			return cancel;
		}

		public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
		{
			cancel = this.FireError(errorCode, subComponent, description, helpFile, helpContext);
		}

		public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
		{
			if (this.m_events!=null)
			{
				this.m_events.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
			}
		}

		public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
		{

		}

		/// <summary>
		/// Never asks for cancellation, whatever the wrapped sink would say.
		/// </summary>
		public bool FireQueryCancel()
		{
			return false;
		}

		public void FireQueryCancel(out bool cancel)
		{
			cancel = this.FireQueryCancel();
		}

		public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
		{
			if (this.m_events!=null)
			{
				this.m_events.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
			}
		}

		#endregion

		//
		// Fields
		//
		#region Fields

		private IDTSComponentEvents m_events;

		#endregion Fields
	}
}
