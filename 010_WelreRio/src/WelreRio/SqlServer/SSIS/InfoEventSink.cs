/*
 * Adapts SSIS info-event calls between the managed IDTSInfoEvents interface and the wrapper
 * IDTSInfoEvents90 interface. Both classes implement both interfaces, so one instance can be
 * handed to a caller expecting either shape. InfoEventSink forwards to a managed target and
 * ReverseInfoEventSink to a wrapper target. The target is fixed at construction and may be null;
 * in that case every event is dropped and FireError reports no cancellation.
 */
using Microsoft.SqlServer.Dts.Runtime;
using W = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Both FireError shapes funnel into the bool-returning overload, so the managed target
    /// receives every error through that single call.
    /// </summary>
    internal class InfoEventSink : IDTSInfoEvents, W.IDTSInfoEvents90
    {
        /// <summary>
        /// Null when built with the parameterless constructor; each method checks it before
        /// forwarding.
        /// </summary>
        private IDTSInfoEvents m_events;

        public InfoEventSink()
            : this(null)
        { }

        public InfoEventSink(IDTSInfoEvents events)
        {
            m_events = events;
        }

        #region IDtsInfoEvents Members

        public bool FireError(
            int errorCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext)
        {
            // Defaults to false, so a sink without a target never asks the caller to cancel.
            bool cancel = false;

            if (m_events != null)
                cancel = m_events.FireError(errorCode, subComponent, description, helpFile, helpContext);

            return cancel;
        }

        public void FireError(
            int errorCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext,
            out bool cancel)
        {
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        /// <summary>
        /// fireAgain is passed through by reference, so the target can change it; with no target
        /// the caller's value comes back untouched.
        /// </summary>
        public void FireInformation(
            int informationCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext,
            ref bool fireAgain)
        {
            if (m_events != null)
                m_events.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
        }

        public void FireWarning(
            int warningCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext)
        {
            if (m_events != null)
                m_events.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
        }

        #endregion
    }

    /// <summary>
    /// Mirror of InfoEventSink whose target speaks the wrapper interface, so errors reach it
    /// through the out-parameter form.
    /// </summary>
    internal class ReverseInfoEventSink : IDTSInfoEvents, W.IDTSInfoEvents90
    {
        private W.IDTSInfoEvents90 m_events;

        public ReverseInfoEventSink()
            : this(null)
        { }

        public ReverseInfoEventSink(W.IDTSInfoEvents90 events)
        {
            m_events = events;
        }

        #region IDtsInfoEvents Members

        public bool FireError(
            int errorCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext)
        {
            // Stays false if the target is null; otherwise the target's out argument overwrites
            // it.
            bool cancel = false;

            if (m_events != null)
                m_events.FireError(errorCode, subComponent, description, helpFile, helpContext, out cancel);

            return cancel;
        }

        public void FireError(
            int errorCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext,
            out bool cancel)
        {
            // Routes through the bool-returning overload so the null check lives in one place.
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        public void FireInformation(
            int informationCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext,
            ref bool fireAgain)
        {
            if (m_events != null)
                m_events.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
        }

        public void FireWarning(
            int warningCode,
            string subComponent,
            string description,
            string helpFile,
            int helpContext)
        {
            if (m_events != null)
                m_events.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
        }

        #endregion
    }
}
