/*
 * Describes an operation with input, output and fault messages on top of ActionEntity, and derives
 * its Fields from the message parts according to the action type.
 */
using System.Collections.Generic;
using System.Linq;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter.Entity;

namespace WelreRio.Rest.Importer.Wsdl.Entity
{
    internal sealed class OperationEntity : ActionEntity<SchemaElementEntity, ParameterEntity>
    {
        #region Fields

        private MessageEntity inputMessage;
        private MessageEntity outputMessage;
        private List<MessageEntity> faultMessages;

        #endregion

        #region Constructors

        /// <summary>
        /// All three messages start empty and non-null, so OperationElements can be enumerated
        /// before any parts are added; the base constructor receives null for its last argument.
        /// </summary>
        public OperationEntity(HttpMethod method, ActionType actionType, string description, string summary, string actionName)
            : base(method, actionType, description, summary, actionName, null)
        {
            FaultMessages = new List<MessageEntity>();
            InputMessage = new MessageEntity();
            OutputMessage = new MessageEntity();
            Name = actionName;
        }

        #endregion

        #region Properties

        public MessageEntity InputMessage
        {
            get { return inputMessage; }
            set { inputMessage = value; }
        }

        public MessageEntity OutputMessage
        {
            get { return outputMessage; }
            set { outputMessage = value; }
        }

        public List<MessageEntity> FaultMessages
        {
            get { return faultMessages; }
            set { faultMessages = value; }
        }
        #endregion

        /// <summary>
        /// Deferred concatenation in the order input, output, faults, so it reflects whatever parts
        /// the messages hold at the moment it is enumerated.
        /// </summary>
        public IEnumerable<SchemaElementEntity> OperationElements
        {
            get { return InputMessage.Parts.Concat(OutputMessage.Parts).Concat(FaultMessages.SelectMany(a => a.Parts)); }
        }

        /// <summary>
        /// Call after the messages are filled: Read uses only the output parts, write actions take
        /// a ToList snapshot of all parts, and any other action type leaves Fields unchanged.
        /// </summary>
        public void SetFields()
        {
            switch (ActionType)
            {
                case ActionType.Read:
                    Fields = OutputMessage.Parts;
                    break;
                case ActionType.Create:
                case ActionType.Delete:
                case ActionType.Upsert:
                case ActionType.Update:
                    Fields = OperationElements.ToList();
                    break;
            }
        }
    }
}
