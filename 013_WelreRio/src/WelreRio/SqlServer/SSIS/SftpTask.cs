/*
 * Runs as a deprecated variant of the file transfer task it derives from. Each execution raises a
 * warning and then runs the inherited transfer. Loading accepts XML saved under the older element
 * name by renaming it before the inherited loader parses it.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System.Runtime.InteropServices;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [DtsTask(
        DisplayName = "SFTP Task DEPRECATED",
        TaskType = "DTS100",
        TaskContact = "SFTP Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        IconResource = "FileTransfer.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.FileTransferTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [Guid("79DFE6D2-DD6C-410D-8B49-3D1DB74080FA")]
    public class SftpTask : FileTransferTask, IDTSComponentPersist
    {
        public SftpTask() : base()
        {
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            // The warning is raised before delegating, so it appears on every run, including a run
            // whose transfer then fails.
            events.FireWarning(0, "SFTP Task", Res.FileTransfer.DeprecatedTaskName_Warning, string.Empty, 0);
            return base.Execute(connections, variableDispenser, events, log, transaction);
        }

        void IDTSComponentPersist.LoadFromXML(XmlElement treeNode, IDTSInfoEvents infoEvents)
        {
          // The text replace renames every occurrence of the old name in the serialized XML,
          // including both opening and closing tags, and then the XML is reparsed.
          if (treeNode.Name == "DTS:FileTransferComponent")
            treeNode = Utils.LoadXmlDocSafe(treeNode.OuterXml.Replace("DTS:FileTransferComponent", "SFTPTask")).DocumentElement;
            base.LoadFromXML(treeNode, infoEvents);
        }
    }
}
