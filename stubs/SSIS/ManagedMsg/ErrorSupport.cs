// Stand-in for SSIS: fires events by message code. The host's message table is not had, so a message is its arguments (or its code).
using System;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.ManagedMsg
{
    public class ErrorSupport
    {
        readonly IDTSComponentEvents100 events;
        readonly IDTSComponentMetaData100 component;
        readonly string subComponent;
        readonly string helpFile;
        readonly int helpContext;

        public ErrorSupport(IDTSComponentEvents100 events) : this(events, null, string.Empty, 0) { }

        public ErrorSupport(IDTSComponentEvents100 events, string subComponent, string helpFile, int helpContext)
        {
            this.events = events;
            this.subComponent = subComponent;
            this.helpFile = helpFile;
            this.helpContext = helpContext;
        }

        public ErrorSupport(IDTSComponentMetaData100 component)
        {
            this.component = component;
            helpFile = string.Empty;
        }

        /// <summary>The text of a message: its arguments, or its code when it has none (the event carries the code too).</summary>
        static string Format(int messageId, object[] args)
        {
            if (args != null && args.Length > 0)
                return string.Join("; ", args.Select(a => Convert.ToString(a)));
            return "0x" + messageId.ToString("X8");
        }

        /// <summary>Looks a code up in the host's message table; the stand-in has none, so it finds nothing (non-zero).</summary>
        public static int GetFormattedMessageEx(int messageId, out string message)
        {
            message = null;
            return 1;
        }

        public void FireError(int messageId, out bool cancel) { FireErrorWithArgs(messageId, out cancel); }

        public void FireErrorWithArgs(int messageId, out bool cancel, params object[] args)
        {
            var text = Format(messageId, args);
            cancel = false;
            if (component != null) component.FireError(messageId, component.Name, text, helpFile, helpContext, out cancel);
            else events?.FireError(messageId, subComponent, text, helpFile, helpContext, out cancel);
        }

        public void FireWarning(int messageId) { FireWarningWithArgs(messageId); }

        public void FireWarningWithArgs(int messageId, params object[] args)
        {
            var text = Format(messageId, args);
            if (component != null) component.FireWarning(messageId, component.Name, text, helpFile, helpContext);
            else events?.FireWarning(messageId, subComponent, text, helpFile, helpContext);
        }

        public void FireInformationWithArgs(int messageId, ref bool fireAgain, params object[] args)
        {
            var text = Format(messageId, args);
            if (component != null) component.FireInformation(messageId, component.Name, text, helpFile, helpContext, ref fireAgain);
            else events?.FireInformation(messageId, subComponent, text, helpFile, helpContext, ref fireAgain);
        }
    }
}
