/*
 * Runs an SSIS task, marked deprecated, that reuses the inherited file transfer task. Execute
 * raises a warning through the component events and then runs the inherited transfer. The explicit
 * persistence load may rewrite the saved XML before handing it to the inherited loader.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
  [Guid("97EC6FCD-3695-44D4-8642-34F1A306C0DD")]
  [DtsTask(DisplayName = "SFTP Task DEPRECATED",
     TaskType = "DTS100",
     TaskContact = "SFTP Task; WELRERIO LLC; SSIS+; http://www.welrerio.example/;",
     IconResource = "FileTransfer.Icon.ico",
     UITypeName = "WelreRio.SqlServer.SSIS.FileTransferTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  public class SftpTask : FileTransferTask, IDTSComponentPersist
  {
    public SftpTask()
    {
    }

    public override DTSExecResult Execute(
      Connections connections,
      VariableDispenser variableDispenser,
      IDTSComponentEvents events,
      IDTSLogging log,
      object transaction)
    {
      // The warning is raised on every run, before any transfer work starts.
      events.FireWarning(0, assA.z8r(1616596586, 34), assA.z8r(1616596570, 16), string.Empty, 0);
      return base.Execute(connections, variableDispenser, events, log, transaction);
    }

    void IDTSComponentPersist.LoadFromXML(XmlElement node, IDTSInfoEvents events)
    {
      // When the root has this name, every occurrence of the string anywhere in the outer XML is
      // replaced, not only the element name, and the text is parsed again.
      if (node.Name == assA.z8r(1616596520, 4))
        node = Utils.LoadXmlDocSafe(node.OuterXml.Replace(assA.z8r(1616596520, 4), assA.z8r(1616385767, 4))).DocumentElement;
      // The explicit interface member can't be called by name, so this binds to the accessible
      // LoadFromXML on the class, not recursively to itself.
      this.LoadFromXML(node, events);
    }
  }
}
