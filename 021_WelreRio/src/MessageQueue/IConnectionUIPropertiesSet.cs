/*
 * Internal property set behind a connection's UI. It converts its values to and from a
 * broker-specific parameter string for an action type. It reports whether keys, headers and
 * message context apply, and holds the queue id and additional options.
 */
using System.ComponentModel;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.MessageQueue
{
    internal interface IConnectionUIPropertiesSet
    {
        string GetBrokerSpecificParameterString(MessageQueueTaskPlus.ActionTypes action);
        void SetPropertiesValueFromBrokerSpecificParameterString(string brokerSpecficParameterString);

        void SetAction(MessageQueueTaskPlus.ActionTypes action);

        bool IsKeyAvailable();
        bool IsHeaderAvailable();

        bool IsMessageContextAvailable();

        string GetAdditionalOptions();
        void SetAdditionalOptions(string options);

        void SetQueueId(string queueName);
        string GetQueueId();

        PropertyDescriptorCollection GetProperties();
    }
}
