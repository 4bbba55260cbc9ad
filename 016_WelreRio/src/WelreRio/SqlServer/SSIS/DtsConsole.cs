/*
 * Exposes a JavaScript console object to Jurassic scripts that run inside an SSIS script task.
 * Each JS-visible method is registered under its console name and forwards its arguments to the
 * matching FirebugConsole base method, so output goes through whatever Output the base console
 * holds. The progress and count functions work differently: they format their items themselves and
 * pass them to that Output viewed as a ScriptConsoleOutput, which calls its progress and count
 * handlers.
 */
using Jurassic;
using Jurassic.Library;
using System;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class DtsConsole : FirebugConsole
    {
        /// <summary>
        /// PopulateFunctions scans this class's JSFunction attributes and installs them as
        /// properties, so the console names below exist on the object only after construction.
        /// </summary>
        public DtsConsole(ScriptEngine engine)
            : base(engine) => PopulateFunctions();

        [JSFunction(Name = "log")]
        public void DtsLog(params object[] items) => Log(items);

        [JSFunction(Name = "debug")]
        public void DtsDebug(params object[] items) => Debug(items);

        [JSFunction(Name = "info")]
        public void DtsInfo(params object[] items) => Info(items);

        [JSFunction(Name = "warn")]
        public void DtsWarn(params object[] items) => Warn(items);

        [JSFunction(Name = "error")]
        public void DtsError(params object[] items) => Error(items);

        [JSFunction(Name = "assert")]
        public void DtsAssert(bool expression, params object[] items) => Assert(expression, items);

        [JSFunction(Name = "clear")]
        public void DtsClear(params object[] items) => Clear(items);

        [JSFunction(Name = "group")]
        public void DtsGroup(params object[] items) => Group(items);

        [JSFunction(Name = "groupCollapsed")]
        public void DtsGroupCollapsed(params object[] items) => GroupCollapsed(items);

        [JSFunction(Name = "groupEnd")]
        public void DtsGroupEnd() => GroupEnd();

        /// <summary>
        /// time and timeEnd share timer state kept on the console, which is why both carry the
        /// MutatesThisObject flag.
        /// </summary>
        [JSFunction(Name = "time", Flags = JSFunctionFlags.MutatesThisObject)]
        public void DtsTime(string name = "") => Time(name);

        [JSFunction(Name = "timeEnd", Flags = JSFunctionFlags.MutatesThisObject)]
        public void DtsTimeEnd(string name = "") => TimeEnd(name);

        /// <summary>
        /// percentComplete is passed through unchanged, and FormatObjects joins the items into one
        /// message before it reaches the output's LogProgress.
        /// </summary>
        [JSFunction(Name = "progress")]
        public void DTsProgress(int percentComplete, params object[] items)
            => ScriptEngineOutput.LogProgress(percentComplete, FormatObjects(items));

        [JSFunction(Name = "count")]
        public void DTsCount(params object[] items) => ScriptEngineOutput.LogCount(FormatObjects(items));

        /// <summary>
        /// This uses an as cast, so progress and count need Output to be a ScriptConsoleOutput; any
        /// other output type gives null here.
        /// </summary>
        private ScriptConsoleOutput ScriptEngineOutput => Output as ScriptConsoleOutput;

        #region Debugger Display

        /// <summary>
        /// Makes the debugger show this object as console, typed as DtsConsole, instead of listing
        /// its members.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override string DebuggerDisplayValue => "console";

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override string DebuggerDisplayShortValue => DebuggerDisplayValue;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override string DebuggerDisplayType => nameof(DtsConsole);

        #endregion
    }
}
