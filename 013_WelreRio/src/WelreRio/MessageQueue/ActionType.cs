/*
 * Custom attribute that tags a method with one or more task action types and, optionally, the name
 * of an extra condition method. ContainsActionType checks whether a given action is among those
 * listed.
 */
using WelreRio.SqlServer.SSIS;
using static WelreRio.SqlServer.SSIS.MessageQueueTaskPlus;
using System;
using System.Linq;

namespace WelreRio.MessageQueue
{
    /// <summary>
    /// Custom Attribute to set up the Action Type for a Method Name
    /// </summary>
    internal sealed class ActionType : Attribute
    {
        private MessageQueueTaskPlus.ActionTypes[] actions;
        /// <summary>
        /// Stays an empty string when the constructor without a name is used.
        /// </summary>
        private string additionalConditionMethodName = string.Empty;

        #region Constructors

        public ActionType(params MessageQueueTaskPlus.ActionTypes[] actions)
        {
            this.actions = actions;
        }

        /// <summary>
        /// The first argument is the condition method name, and the remaining arguments are the
        /// action types.
        /// </summary>
        public ActionType(string name, params MessageQueueTaskPlus.ActionTypes[] actions)
        {
            this.actions = actions;
            this.additionalConditionMethodName = name;
        }

        #endregion

        public bool ContainsActionType(MessageQueueTaskPlus.ActionTypes action) => this.actions.Contains(action);

        public MessageQueueTaskPlus.ActionTypes[] Actions => this.actions;

        public string AdditionalConditionMethodName => this.additionalConditionMethodName;
    }
}
