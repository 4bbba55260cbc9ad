/*
 * Evaluates SSIS expressions through the native evaluator, but only for text that begins with
 * "$Project" or "$Package". Any other text comes back trimmed and otherwise unchanged. Evaluate
 * and Validate share one path and differ only in the flag passed to the native call. Errors and
 * warnings go to a private ErrorSink, and when evaluation throws they are rethrown together as one
 * ApplicationException message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    sealed class ExpressionEvaluator
    {
        private readonly IDTSExpressionEvaluator100 m_evaluator;
        private readonly IDTSVariableDispenser100 m_locked_variables;
        private readonly ErrorSink m_events;

        /// <summary>
        /// The evaluator is bound to the given locale and to the sink, and variables are resolved
        /// through the dispenser passed in.
        /// </summary>
        public ExpressionEvaluator(int localeID, IDTSVariableDispenser100 lockedVariables)
        {
            m_evaluator = new ExpressionEvaluatorClass();
            m_evaluator.LocaleID = localeID;
            m_events = new ErrorSink();
            m_evaluator.Events = m_events;
            m_locked_variables = lockedVariables;
        }

        public string Evaluate(string expression)
        {
            return EvaluateExpr(expression, true);
        }

        public string Validate(string expression)
        {
            return EvaluateExpr(expression, false);
        }

        string EvaluateExpr(string expression, bool evaluate)
        {
            // The result starts as the trimmed text, so for "  C:\\x " the method returns "C:\\x"
            // without calling the evaluator. A null expression throws at Trim.
            var result = (object)(expression = expression.Trim());
            if (expression.StartsWith("$Project")
                || expression.StartsWith("$Package"))
            {
                try
                {
                    // The evaluator and the sink are shared fields, so the lock keeps the clear,
                    // set and evaluate steps of one call from interleaving with another.
                    lock (m_evaluator)
                    {
                        // Clearing first means the message reflects only this call's events.
                        m_events.Clear();
                        m_evaluator.Expression = expression;
                        m_evaluator.Evaluate(m_locked_variables, out result, evaluate);
                    }
                }
                catch
                {
                    // The original exception is replaced by the collected text. If nothing was
                    // fired, the message is empty.
                    throw new ApplicationException(m_events.GetErrorMessage());
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Collects error and warning descriptions in arrival order. Informational events are
        /// dropped.
        /// </summary>
        private sealed class ErrorSink : IDTSInfoEvents100
        {
            private readonly List<string> m_errors;

            public ErrorSink()
            {
                m_errors = new List<string>();
            }

            public void Clear()
            {
                m_errors.Clear();
            }

            public string GetErrorMessage()
            {
                var sb = new StringBuilder();
                foreach (var e in m_errors)
                {
                    sb.AppendLine(e);
                }
                return sb.ToString();
            }

            void IDTSInfoEvents100.FireError(int errorCode, string subComponent, string errorDescription, string helpFile, int helpContext, out bool fireAgain)
            {
                // Setting this to false asks the caller not to send further error events for this
                // error.
                fireAgain = false;
                m_errors.Add(errorDescription);
            }

            void IDTSInfoEvents100.FireInformation(int informationCode, string subComponent, string informationDescription, string helpFile, int helpContext, ref bool fireAgain)
            {
            }

            void IDTSInfoEvents100.FireWarning(int warningCode, string subComponent, string warningDescription, string helpFile, int helpContext)
            {
                m_errors.Add(warningDescription);
            }
        }
    }
}
