using System;

using EnvDTE;
using EnvDTE80;
using Extensibility;

namespace WelreRio.VS
{
    public partial class Connect
    {
        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            _applicationObject = (DTE2)application;
            _addInInstance = (AddIn)addInInst;

            // The event objects are kept in fields so the host keeps raising to the handlers.
            _docEvents = _applicationObject.Events.DocumentEvents;
            _docEvents.DocumentOpened += new _dispDocumentEvents_DocumentOpenedEventHandler(Connect_DocumentOpened);
            _selEvents = _applicationObject.Events.SelectionEvents;
            _selEvents.OnChange += new _dispSelectionEvents_OnChangeEventHandler(_selEvents_OnChange);
        }
    }
}
