/*
 * Adapts an optional Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents sink to both that interface
 * and the wrapper IDTSInfoEvents100, forwarding errors, warnings and information messages
 * unchanged. When built without a sink, every call does nothing and FireError reports no
 * cancellation.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class InfoEventSink : Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents, IDTSInfoEvents100
  {
    private Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents m_events;

    public InfoEventSink()
    {
    }

    public InfoEventSink(Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
    {
      m_events = events;
    }

    public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
    {
      bool cancel = false;
      // A missing sink leaves cancel false, so callers carry on.
      if (m_events != null)
        cancel = m_events.FireError(errorCode, subComponent, description, helpFile, helpContext);
      return cancel;
    }

    /// <summary>
    /// The wrapper-interface form returns the cancel flag through an out parameter and reuses the
    /// forwarding overload above.
    /// </summary>
    public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
    {
      cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
    }

    public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
    {
      if (m_events != null)
        m_events.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
    }

    public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
    {
      if (m_events != null)
        m_events.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
    }
  }
}
