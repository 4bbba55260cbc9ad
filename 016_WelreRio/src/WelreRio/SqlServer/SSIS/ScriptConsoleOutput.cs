/*
 * Sends Jurassic's Firebug console calls to five abstract log sinks that subclasses implement.
 * Each call turns its objects into strings through JavaScriptUtils and the stored script engine,
 * joins them with spaces, and prefixes the current indentation. Log then picks the sink that
 * matches the message style. Groups shift the indentation by IndentationDelta, kept between 0 and
 * 40. Count calls keep a tally for each message until Clear resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    public abstract class ScriptConsoleOutput : Jurassic.Library.IFirebugConsoleOutput
    {
        /// <summary>
        /// Indentation is a count of spaces added before the first object of each message.
        /// </summary>
        private int currentIndentation = 0;
        private int indentationDelta = 4;
        private Jurassic.ScriptEngine scriptEngine;
        /// <summary>
        /// Tallies are keyed by the trimmed message, so the same text logged at different group
        /// depths shares one count.
        /// </summary>
        private Dictionary<string, long> counters = new Dictionary<string, long>();

        protected abstract void LogInfo(string message);

        protected abstract void LogWarning(string message);

        protected abstract void LogError(string message);

        protected abstract void LogRegular(string message);

        protected abstract void LogProgress(int percentComplete, string message);


        public ScriptConsoleOutput(Jurassic.ScriptEngine scriptEngine)
        {
            this.scriptEngine = scriptEngine;
        }

        public int CurrentIndentation
        {
            get { return currentIndentation; }
            set
            {
                if (value < 0 || value > 40)
                    throw new ArgumentOutOfRangeException(Res.ScriptComponentPlus.ErrIndentationIsOutOfRange);
                currentIndentation = value;
            }
        }

        public int IndentationDelta
        {
            get { return indentationDelta; }
            set
            {
                if (value < 0 || value > 40)
                    throw new ArgumentOutOfRangeException(Res.ScriptComponentPlus.ErrDeltaIndentationIsOutOfRange);
                indentationDelta = value;
            }
        }

        public void Log(Jurassic.Library.FirebugConsoleMessageStyle style, params object[] objects)
        {
            var s = convert(objects);
            switch (style)
            {
                case Jurassic.Library.FirebugConsoleMessageStyle.Information:
                    LogInfo(s.ToString());
                    break;
                case Jurassic.Library.FirebugConsoleMessageStyle.Warning:
                    LogWarning(s.ToString());
                    break;
                case Jurassic.Library.FirebugConsoleMessageStyle.Error:
                    LogError(s.ToString());
                    break;
                case Jurassic.Library.FirebugConsoleMessageStyle.Regular:
                    LogRegular(s.ToString());
                    break;
                // Any style other than the four handled above produces no output.
                default:
                    {
                        break;
                    }
            }
        }

        private StringBuilder convert(object[] objects)
        {
            var s = new StringBuilder();

            for (var i = 0; i < objects.Length; i++)
            {
                // Only the first object gets the indentation; later ones get one space. With
                // indentation 4 and objects "a" and "b", the result is "    a b". An empty array
                // gives an empty string.
                if (i == 0)
                    s.Append(new string(' ', CurrentIndentation));
                else
                    s.Append(' ');
                s.Append(JavaScriptUtils.GetValueAsString(scriptEngine, objects[i], null, null));
            }
            return s;
        }

        public void LogProgress(int percentComplete, params object[] objects)
        {
            var s = convert(objects);
            LogProgress(percentComplete, s.ToString());
        }

        public void LogCount(params object[] objects)
        {
            var s = convert(objects).ToString();
            var hash = s.Trim();
            long count;
            // A first call misses here and stores 0, so it logs "text: 0". Each repeat adds one,
            // so the third identical call logs "text: 2". The logged text keeps its indentation.
            if (counters.TryGetValue(hash, out count))
            {
                count++;
            }

            counters[hash] = count;

            LogInfo(string.Format("{0}: {1}", s, count));
        }

        public void Clear()
        {
            counters = new Dictionary<string, long>();
        }

        public void StartGroup(string title, bool initiallyCollapsed)
        {
            Log(Jurassic.Library.FirebugConsoleMessageStyle.Information, title);
            // Math.Min caps the result, so the setter's range check cannot throw here: 38 plus 4
            // becomes 40.
            CurrentIndentation = Math.Min(CurrentIndentation + IndentationDelta, 40);
        }

        public void EndGroup()
        {
            // Math.Max stops at 0, so an EndGroup without a matching StartGroup leaves the
            // indentation at zero.
            CurrentIndentation = Math.Max(CurrentIndentation - IndentationDelta, 0);
        }


    }
}
