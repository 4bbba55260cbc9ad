/*
 * Keeps an older task type working by running it as the file transfer task with a deprecation
 * warning. Execute fires the warning and then runs the base task unchanged. LoadFromXML renames
 * packages saved under the old SftpData root so the base loader can read them.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Resources;
using System.Runtime.InteropServices;
using System.Xml;

namespace WelreRio.SqlServer.SSIS {
	[DtsTask(DisplayName = "SFTP Task DEPRECATED",
		IconResource = "FileTransfer.Icon.ico",
		UITypeName = "WelreRio.SqlServer.SSIS.FileTransferTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		TaskType = "DTS90",
		TaskContact = "SFTP Task; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;"
	)]
	[Guid("5652F97F-4EFD-4ba2-8B82-D3CB317321DC")]
	public class SftpTask : FileTransferTask, IDTSComponentPersist {
		public SftpTask()
			: base() {
		}

		public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction) {
			events.FireWarning(0, "SFTP Task", "Deprecated. Use File Transfer Task instead.", String.Empty, 0);

			return base.Execute(connections, variableDispenser, events, log, transaction);
		}

		#region IDTSComponentPersist Members

		/// <summary>
		/// Load an XML node into the component.
		/// </summary>
		/// <param name="rootElement">The XML element to load.</param>
		/// <param name="events">The IDTSInfoEvents instance used to trigger log events.</param>
		void IDTSComponentPersist.LoadFromXML(XmlElement rootElement, IDTSInfoEvents events) {
			if (rootElement.Name == "SftpData")
			{
				XmlDocument d = new XmlDocument();
				// The string replacement renames every occurrence of that text in the outer XML,
				// including the closing tag, and the result is reparsed into a new element.
				d.LoadXml(rootElement.OuterXml.Replace("SftpData", "FileTransferData"));
				rootElement = d.DocumentElement;
			}
			// Any other root element passes to the base loader untouched.
			base.LoadFromXML(rootElement, events);
		}

		#endregion
	}
}
