using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Marks a task view's property as shown only for the listed actions and, optionally, only
    /// when the comma-separated conditions (names of the view's bool methods, "Name" or
    /// "Name==false") hold; the view's property filter reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class ActionType : Attribute
    {
        private readonly object[] m_actions;

        public ActionType(params object[] actions)
            : this(string.Empty, actions)
        {
        }

        public ActionType(string additionalConditionMethodName, params object[] actions)
        {
            AdditionalConditionMethodName = additionalConditionMethodName ?? string.Empty;
            m_actions = actions ?? new object[0];
        }

        /// <summary>The conditions; empty when there are none.</summary>
        public string AdditionalConditionMethodName { get; private set; }

        public bool ContainsActionType(object action)
        {
            return Array.IndexOf(m_actions, action) >= 0;
        }
    }
}
