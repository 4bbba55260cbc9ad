/*
 * Wraps the SSIS runtime expression evaluator so that expressions can be evaluated or validated
 * from several threads. The constructor attaches a private sink as the evaluator's event target,
 * so that error and warning texts are collected there. _Evaluate locks the single evaluator,
 * clears the sink, sets the expression and runs it, and turns any failure into an
 * ApplicationException carrying the collected texts. Input that does not start with a quote or
 * "@[" is returned trimmed, without evaluation.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Offers thread safe expression evaluation utility.
    /// </summary>
    internal class ExpressionEvaluator
    {
        /// <summary>
        /// Offers expression evaluation error sink.
        /// </summary>
        private class ErrorSink : IDTSInfoEvents90
        {
            /// <summary>
            /// Descriptions reported since the last Clear, in the order they arrived.
            /// </summary>
            private List<string> m_errors;

            public ErrorSink()
            {
                m_errors = new List<string>();
            }

            public void Clear()
            {
                m_errors.Clear();
            }

            /// <summary>
            /// Joins the collected messages with one line per message, or returns an empty string
            /// if none arrived.
            /// </summary>
            public string GetErrorMessage()
            {
                StringBuilder sb = new StringBuilder();
                foreach (string error in m_errors)
                {
                    sb.AppendLine(error);
                }
                return sb.ToString();
            }

            #region IDTSInfoEvents90 Members

            public void FireError(int ErrorCode, string SubComponent, string Description, string HelpFile, int HelpContext, out bool cancel)
            {
                // Never asks for cancellation, so the evaluator can go on and report further
                // problems.
                cancel = false;
                m_errors.Add(Description);
            }

            public void FireInformation(int InformationCode, string SubComponent, string Description, string HelpFile, int HelpContext, ref bool fireAgain)
            {
            }

            /// <summary>
            /// Warnings are collected alongside errors, so they also appear in the exception
            /// message.
            /// </summary>
            public void FireWarning(int WarningCode, string SubComponent, string Description, string HelpFile, int HelpContext)
            {
                m_errors.Add(Description);
            }

            #endregion
        }

        private Microsoft.SqlServer.Dts.Runtime.Wrapper.ExpressionEvaluator m_evaluator;
        private IDTSVariableDispenser90 m_varDispenser;
        private ErrorSink m_errorSink;

        /// <summary>
        /// Expression Evaluator Constructor
        /// </summary>
        /// <param name="localeID">Locale to use when parsing expression, i.e. "," or "." for decimal symbol.</param>
        /// <param name="varDispenser">Variable Dispenser to use to lookup and manipulate variables referenced in expressions.</param>
        public ExpressionEvaluator(int localeID, IDTSVariableDispenser90 varDispenser)
        {
            m_evaluator = new Microsoft.SqlServer.Dts.Runtime.Wrapper.ExpressionEvaluatorClass();
            m_evaluator.LocaleID = localeID;
            m_errorSink = new ErrorSink();
            // Errors and warnings raised during evaluation are routed into m_errorSink.
            m_evaluator.Events = m_errorSink; 
            m_varDispenser = varDispenser;
        }

        /// <summary>
        /// Evaluates specified expression.
        /// </summary>
        /// <param name="expression">Expression to evaluate.</param>
        /// <returns>Expression evaluation result as string.</returns>
        public string Evaluate(string expression)
        {
            return _Evaluate( expression, true );
        }

        /// <summary>
        /// Differs from Evaluate only by passing false as the last argument of the runtime Evaluate
        /// call.
        /// </summary>
        public string Validate(string expression)
        {
            return _Evaluate(expression, false);
        }

        private string _Evaluate(string expression, bool setVariable)
        {
            // ret starts as the trimmed text, so input that is not evaluated passes through
            // unchanged apart from trimming: "  abc " gives "abc".
            object ret = expression = expression.Trim();
            // Only a string literal or a variable reference is evaluated; for example, "1+2" is
            // returned as "1+2".
            if (expression.StartsWith("\"") || expression.StartsWith("@[") )
            {
                try
                {
                    // The lock serializes use of the shared evaluator and sink between threads.
                    lock (m_evaluator)
                    {
                        // Clearing first limits the message to errors from this call.
                        m_errorSink.Clear();
                        m_evaluator.Expression = expression;
                        m_evaluator.Evaluate(m_varDispenser, out ret, setVariable);
                    }
                }
                catch
                {
                    // Any failure is replaced by an exception carrying the collected texts, and
                    // the original exception is dropped.
                    throw new ApplicationException(m_errorSink.GetErrorMessage());
                }
            }

            return ret.ToString();
        }
    }
}
