/*
 * Internal contract behind connection property editing. The broker-specific parameter string, the
 * additional options and the queue id each have a matching getter and setter. SetAction takes the
 * task's action type, and GetProperties returns a PropertyDescriptorCollection. The three
 * availability checks report whether keys, headers and message context apply.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace WelreRio.MessageQueue
{
  internal interface IConnectionUIPropertiesSet
  {
    string GetBrokerSpecificParameterString(WelreRio.SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes Actiontype);
    void SetPropertiesValueFromBrokerSpecificParameterString(string ParameterString);
    void SetAction(WelreRio.SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes Actiontype);
    bool IsKeyAvailable();
    bool IsHeaderAvailable();
    bool IsMessageContextAvailable();

    string GetAdditionalOptions();
    void SetAdditionalOptions(string options);

    void SetQueueId(string queuename);
    string GetQueueId();

    PropertyDescriptorCollection GetProperties();
  }
}
