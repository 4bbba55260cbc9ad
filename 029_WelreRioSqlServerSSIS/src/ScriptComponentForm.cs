/*
 * Customizes the data-flow script component editor: it rearranges the inherited dialog layout,
 * hosts a parameters view on the first tab, and adds two buttons, one to export the component's
 * serialized definition to a file and one to link the component to such a file. Export serializes
 * the component metadata to XML, strips selected custom properties and empty io properties, and
 * writes the result. Linking loads an XML file, checks its SaveVersion against the component's
 * version, and replays it into the metadata through reflection calls on a pipeline type; after
 * that, OK is disabled so the dialog has to be reopened. The mappings tab is inserted or removed
 * depending on whether the parameters view's setup object carries ColumnMappingsAttribute.
 * SetupDialog must run before the click handlers, because it assigns buttonDesignScript, m_tooltip
 * and the added buttons that updateLinkControl looks up by name.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.XmlParser;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class ScriptComponentForm : BaseScriptComponentForm
	{
		/// <summary>
		/// Created by _CreateParamsView and used by SetupDialog, the tab handler, the cancel
		/// handler and the mappings setup.
		/// </summary>
		private ComponentParametersView paramsView;
		private DataFlowComponentUI dataFlowUI;
		private ScriptComponentHostPlus host_;
		/// <summary>
		/// Read through the UI object's "Component" property; centralUpdate calls
		/// ProvideComponentProperties on it after a script is loaded.
		/// </summary>
		private IDTSDesigntimeComponent100 comp;
		public ScriptComponentForm(ScriptComponentUI ui, ScriptComponentHostPlus host) : base(ui, host, true)
		{
			dataFlowUI = ui;
			host_ = host;
			comp = (IDTSDesigntimeComponent100)UtilsUI.GetProperty(ui, "Component");
		}
		public override void SetupDialog()
		{
			Control control = Controls["tableLayoutPanel1"].Controls["tableLayoutPanel2"].Controls["buttonsPanel"];
			// Two layouts are handled: when buttonsPanel has no direct tableLayoutPanel1, the
			// connections control sits one container deeper, and the tab control is later sized
			// from nameDesc instead of stretched to the OK button's right edge.
			bool is_store2005 = control.Controls["tableLayoutPanel1"] == null;
			connectionsCtrl = is_store2005 ? control.Controls[0].Controls["tableLayoutPanel1"] : control.Controls["tableLayoutPanel1"];
			Button btnCancel = (Button)Controls["cancelButton"];
			Control btnOK = Controls["okButton"];
			Control nameDesc = Controls["nameDescPanel"];
			base.SetupDialog();
			if (is_store2005)
			{
				tabControl.Size = nameDesc.Size;
			}
			else
			{
				tabControl.Width = btnOK.Right - tabControl.Left;
			}
			// nameDesc is detached and then re-parented into tabAdvanced so that it fills that
			// tab.
			nameDesc.Parent = null;
			nameDesc.Anchor = AnchorStyles.None;
			nameDesc.Dock = DockStyle.Fill;
			nameDesc.Location = new Point(0, 0);
			nameDesc.Size = tabAdvanced.Size;
			nameDesc.Parent = tabAdvanced;
			paramsView.SetComponent(host_);
			paramsView.SetServiceProvider(m_serviceProvider);
			// The connection service comes from the task host's site and is handed to the
			// parameters view together with the task host.
			IDtsConnectionService connSvc = (IDtsConnectionService)((DtsContainer)m_taskHost).Site.GetService(typeof(IDtsConnectionService));
			paramsView.OnInitialize(null, null, m_taskHost, connSvc);
			paramsView.OnSelection();
			Control panel1 = nameDesc.Controls["tableLayoutPanel1"].Controls["panel1"];
			// The design-script button may sit directly in panel1 or one container below it.
			buttonDesignScript = (Button)(panel1.Controls["designScriptButton"] ?? panel1.Controls[0].Controls["designScriptButton"]);			
			// The original caption is kept so updateLinkControl can restore it when the link is
			// removed.
			m_designScriptText = buttonDesignScript.Text;
			buttonDesignScript.Click += buttonDesignScript_Click;
			btnCancel.Click += btnCancel_Click;
			m_tooltip = new ToolTip();
			m_tooltip.AutoPopDelay = 5000;
			m_tooltip.InitialDelay = 1000;
			m_tooltip.ReshowDelay = 500;
			m_tooltip.ShowAlways = true;
			// The export button is aligned with OK at the tab control's left edge and follows OK
			// in tab order.
			Button btn = new Button();
			btn.Image = Res.ScriptComponentPlus.ExportIcon.ToBitmap();
			btn.Location = new Point(tabControl.Left, btnOK.Top);
			btn.Size = new Size(26, 23);
			btn.TabStop = btnOK.TabStop;
			btn.TabIndex = btnOK.TabIndex + 1;
			btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btn.DialogResult = DialogResult.None;
			btn.CausesValidation = false;
			btn.Name = "exportButton";
			Controls.Add(btn);
			btn.Click += delegate(object sender, System.EventArgs args)
			{
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.Filter = getScriptFilter();
				dlg.FilterIndex = 1;
				dlg.RestoreDirectory = true;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					try
					{
						// A failure to close the script IDE is swallowed, so the export still goes
						// ahead.
						host_.CloseIDE();
					}
					catch
					{
					}
					XmlTextWriter writer = new XmlTextWriter(dlg.OpenFile(), null);
					try
					{
						writer.Formatting = System.Xml.Formatting.Indented;
						XmlElement script = doExport();
						// Each call removes that custom property's pro element, plus an empty val
						// element directly after it, so these five properties are left out of the
						// exported XML.
						CUT_ExportVersion(script, "ScriptLanguage");
						CUT_ExportVersion(script, "ReadOnlyVariables");
						CUT_ExportVersion(script, "ReadWriteVariables");
						CUT_ExportVersion(script, "ExternalMetadata");
						CUT_ExportVersion(script, "OutputName");
						CUT_AcquireNameForAddIOMethod(script);
						// WriteRaw emits the element's markup as it is, inside the indented writer
						// opened on the chosen file.
						writer.WriteRaw(script.OuterXml);
						writer.Flush();
					}
					finally
					{
						writer.Close();
					}
				}
			}
;
			m_tooltip.SetToolTip(btn, Res.ScriptComponentPlus.ExportScriptTT);
			Button btnLink = new Button();
			// Placed 5 pixels right of the export button with the same size; for example, an
			// export button at x=L and 26 wide puts this one at L+31.
			btnLink.Location = new Point(btn.Left + btn.Width + 5, btnOK.Top);
			btnLink.Size = btn.Size;
			btnLink.TabStop = btnOK.TabStop;
			btnLink.TabIndex = btn.TabIndex + 1;
			btnLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnLink.DialogResult = DialogResult.None;
			btnLink.CausesValidation = false;
			btnLink.Name = "linkButton";
			Controls.Add(btnLink);
			btnLink.Click += buttonLink_Click;
			TreeView tree = (TreeView)nameDesc.Controls["advancedTree"];
			tree.AfterSelect += advancedTree_AfterSelect;
			updateLinkControl();
		}
		protected override UserControl _CreateParamsView()
		{
			paramsView = new ComponentParametersView();
			this.paramsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paramsView.Location = new System.Drawing.Point(0, 0);
            this.paramsView.Name = "paramsControl";
            this.paramsView.Size = new System.Drawing.Size(532, 340);
            this.paramsView.TabIndex = 0;
			return paramsView;
		}
		private void updateLinkControl()
		{
			Button btn = (Button)Controls["linkButton"];
			string sLink = host_.ScriptLink;
			if (!string.IsNullOrEmpty(sLink))
			{
				btn.Image = Res.ScriptComponentPlus.UnlinkIcon.ToBitmap();
				m_tooltip.SetToolTip(btn, string.Format(Res.ScriptComponentPlus.RemoveLinkScriptTT_1P, sLink));
				buttonDesignScript.Enabled = false;
				buttonDesignScript.Text = Res.ScriptComponentPlus.DesignScriptLinked;
			}
			else
			{
				btn.Image = Res.ScriptComponentPlus.LinkIcon.ToBitmap();
				m_tooltip.SetToolTip(btn, Res.ScriptComponentPlus.LinkScriptTT);
				buttonDesignScript.Enabled = true;
				buttonDesignScript.Text = m_designScriptText;
			}
		}
		protected override void tabControl_Selected(object sender, TabControlEventArgs e)
		{
			try
			{
				_SetMessage(string.Empty);
				// Index 0 is the parameters tab: it is reselected and the mappings tab is rebuilt.
				// Any other tab first makes the parameters view lose selection (its flag and
				// message are not read here), then reloads the connection grid through the
				// non-public InitConnGrid method.
				if (e.TabPageIndex == 0)
				{
					paramsView.OnSelection();
					_SetupMappingsTab();
				}
				else
				{
					bool bFlag = true;
					string message = string.Empty;
					paramsView.OnLoseSelection(ref bFlag, ref message);
					connectionsCtrl.GetType().InvokeMember("InitConnGrid", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, connectionsCtrl, new object[0]);
					_RefreshDialog();
					if (e.TabPage == tabMappings)
					{
						m_mappingPage.ShowPage();
					}
				}
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}
		private void buttonDesignScript_Click(object sender, System.EventArgs e)
		{
			// Clicking Design Script discards the parameters view's current script.
			this.paramsView.DisposeScript();
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// After a link attempt OK is disabled, so cancel then closes without validating or
			// committing. Otherwise a valid parameters view is committed to the task host; an
			// invalid one keeps the dialog open and shows the message.
			if (!base.Controls["okButton"].Enabled)
			{
				return;
			}
			bool bFlag = true;
			string rawMessage = string.Empty;
			paramsView.OnValidate(ref bFlag, ref rawMessage);
			if (bFlag)
			{
				paramsView.OnCommit(m_taskHost);
				return;
			}
			_DoNotClose();
			_SetMessage(rawMessage);
		}
		private void buttonLink_Click(object sender, System.EventArgs e)
		{
			if (string.IsNullOrEmpty(host_.ScriptLink))
			{
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = getScriptFilter();
				dlg.FilterIndex = 1;
				dlg.RestoreDirectory = true;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// The wait cursor is disposed only in the finally block further down.
					WaitCursor curw = new WaitCursor();
					try
					{
						host_.CloseIDE();
					}
					catch(Exception)
					{
					}
					string fileName = dlg.FileName;
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(fileName);
					
					// SaveVersion must equal the component's version exactly: with a component at
					// version 7, a file saying 8 gets the incompatible message and one saying 6
					// gets the upgrade message.
					int importVersion = Convert.ToInt32(doc.DocumentElement.GetAttribute("SaveVersion"));
					
					if(importVersion > host_.ComponentMetaData.Version)
					{
						UtilsUI.ShowException(Res.ScriptComponentPlus.FailedLinkIncompatible);
						return;
					}
					else if(importVersion < host_.ComponentMetaData.Version)
					{
						UtilsUI.ShowException(Res.ScriptComponentPlus.FailedLinkUpgrade);
						return;
					}
					
					
					// At SaveVersion 7 the file's CCID is overwritten with this component's class
					// ID; at any other version, linking is refused while any input is attached
					// upstream.
					if(importVersion == 7)
					{
						if(doc.DocumentElement.GetAttribute(@"CCID") != host_.ComponentMetaData.ComponentClassID)
						{
							doc.DocumentElement.SetAttribute(@"CCID", host_.ComponentMetaData.ComponentClassID);
						}
					}
					else
					{
						foreach (IDTSInput100 input in host_.ComponentMetaData.InputCollection)
						{
							if (input.IsAttached)
							{
								UtilsUI.ShowException(Res.ScriptComponentPlus.FailedUpstreamPresent);
								return;
							}
						}
					}

					// The current definition is captured first so it can be reloaded if applying
					// the file throws.
					XmlElement oldScript = doExport();
					try
					{
						host_.LoadScript(doc.DocumentElement);
						CUT_UpgradeScript(doc.DocumentElement);
						centralUpdate();
						_RefreshDialog();
						_SetupMappingsTab();
						host_.ScriptLink = fileName;
						// The component keeps its previous name, taken from the fName attribute of
						// the earlier export.
						host_.ComponentMetaData.Name = oldScript.GetAttribute("fName");
					}
					catch (Exception ex)
					{
						// Rollback reruns the same load, upgrade and update steps with the saved
						// definition, then shows the exception text.
						host_.LoadScript(oldScript);
						CUT_UpgradeScript(oldScript);
						centralUpdate();
						_SetMessage(ex.ToString());
					}
					finally
					{
						curw.Dispose();
					}
					// Whether the load succeeded or was rolled back, the dialog is put into a
					// close-only state and asks for a restart.
					base.Controls["cancelButton"].Text = Res.ScriptComponentPlus.CloseText;
					base.Controls["okButton"].Enabled = false;
					paramsView.Controls["tabs"].Enabled = false;
					_SetMessage(Res.ScriptComponentPlus.RestartDialog);
				}
			}
			else
			{
				if (MessageBox.Show(Res.ScriptComponentPlus.RemoveLink, Res.ScriptComponentPlus.DisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					// Removing the link only clears ScriptLink; the metadata loaded from the file
					// stays as it is.
					host_.ScriptLink = string.Empty;
				}
			}
			updateLinkControl();
		}
		/// <summary>
		/// Only this component is serialized; its element is the first child of the serializer's
		/// document element.
		/// </summary>
		private XmlElement doExport()
		{
			XmlDocument doc = new XmlDocument();
			ArrayList comps = new ArrayList();
			comps.Add(host_.ComponentMetaData);
			new IDTSSerializerImpl100().SerializeComponents(comps, ref doc);
			return (XmlElement)doc.DocumentElement.ChildNodes[0];
		}
		private void CUT_ExportVersion(XmlElement script, string propName)
		{
			IDTSCustomPropertyCollection100 props = host_.ComponentMetaData.CustomPropertyCollection;
			// The property is found by its numeric ID under properties/pro, so the name passed in
			// must exist in the custom property collection.
			XmlNode node = script.SelectSingleNode(string.Format(@"properties/pro[@ID=""{0}""]", props[propName].ID));
			if(node.NextSibling != null && node.NextSibling.LocalName == @"val" && string.IsNullOrEmpty(node.NextSibling.InnerXml))
			{
				node.ParentNode.RemoveChild(node.NextSibling);
			}
			
			node.ParentNode.RemoveChild(node);
		}
		/// <summary>
		/// In each io/io element, the first pro with dataType="8" is removed, along with the
		/// element after it when that element is empty.
		/// </summary>
		private void CUT_AcquireNameForAddIOMethod(XmlElement script)
		{
			foreach (XmlElement io in script.SelectNodes(@"io/io"))
			{
				XmlNode prop = io.SelectSingleNode(@"properties/pro[@dataType=""8""]");
				if(prop != null)
				{
					if (string.IsNullOrEmpty(prop.NextSibling.InnerXml))
					{
						prop.ParentNode.RemoveChild(prop.NextSibling);
					}
					prop.ParentNode.RemoveChild(prop);
				}
			}
		}
		/// <summary>
		/// Discards the script, reselects the parameters view, then reruns
		/// ProvideComponentProperties on the design-time component.
		/// </summary>
		private void centralUpdate()
		{
			this.paramsView.DisposeScript();
			paramsView.OnSelection();
			comp.ProvideComponentProperties();
		}
		private void CUT_UpgradeScript(XmlElement script)
		{
			Type codeType = Utils.GetSsisType(@"SSIS.Pipeline.ScriptCodeStuff");
			// The pipeline type is built through its public (IDTSObjectModel100, bool) constructor
			// with null and false.
			object instance = codeType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[]{typeof(IDTSObjectModel100), typeof(bool)}, null).Invoke(new object[]{null, false});
			ComponentMetadataWrapper com = new ComponentMetadataWrapper(host_.ComponentMetaData);
			// The wrapper routes calls through CUT_ComExternalHandler.
			com.Handler += CUT_ComExternalHandler;
			object[] args = null;
			// From major assembly version 12 on, the import methods take a third message argument,
			// passed as null.
			if (codeType.Assembly.GetName().Version.Major > 11)
			{
				string message = null;
				args = new object[] { script, com, message };
			}
			else
			{
				args = new object[] { script, com };
			}
			codeType.InvokeMember(@"Import", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, instance, args);
			
			// Runtime connections, inputs and outputs are each cleared just before the step that
			// rebuilds them from the XML.
			com.RuntimeConnectionCollection.RemoveAll();
			codeType.InvokeMember(@"DoDelay", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, instance, new object[]{script, com});
			com.InputCollection.RemoveAll();
			codeType.InvokeMember(@"DoInputImport", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, instance, args);
			com.OutputCollection.RemoveAll();
			codeType.InvokeMember(@"DoOutputImport", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, instance, args);
			
			// Rebuilt inputs get new IDs, so each synchronous output is re-pointed by name: an
			// output with SynchronousInputID 12 and an XML io id="12" named "Input 0" receives
			// InputCollection["Input 0"].ID. Outputs with 0 are left alone.
			Hashtable outputInputMap = new Hashtable();
			foreach(XmlElement io in script.SelectNodes(@"io/io"))
			{
				outputInputMap[io.GetAttribute(@"id")] = io.GetAttribute(@"name");
			}
			foreach (IDTSOutput100 output in com.OutputCollection)
			{
				if(output.SynchronousInputID != 0)
				{
					string name = (string)outputInputMap[output.SynchronousInputID.ToString()];
					output.SynchronousInputID = com.InputCollection[name].ID;
				}
			}
		}
		private bool CUT_ComExternalHandler(object source, ComponentMetadataWrapper.WrapperEventArgs eventArgs)
		{
			// The decision rests on the name of the method one stack frame up: true only for the
			// three names listed, false for anything else.
			StackTrace stackTrace = new StackTrace();
			string name = stackTrace.GetFrame(1).GetMethod().Name;
			if (name == @"DetachRuntimeElements" || name == @"SetExternalMetadataColumnCollection" || name == @"IDTSInput90_SetExternalMetadataColumnCollection")
			{
				return true;
			}
			return false;
		}
		protected override void _SetupMappingsTab()
		{
			// The mappings tab is kept only when the setup object's type carries
			// ColumnMappingsAttribute.
			bool bFlag = false;
			if (paramsView.ParamsNode.SetupObject != null)
			{
				object[] scm = paramsView.ParamsNode.SetupObject.GetType().GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.ColumnMappingsAttribute), true);
				if (scm != null && scm.Length > 0)
				{
					bFlag = true;
					if (host_.ComponentMetaData.InputCollection.Count > 0)
					{
						IDTSInput100 elementAt = host_.ComponentMetaData.InputCollection[0];
						// When the first input has no external metadata columns, the metadata is
						// reinitialized and the available input columns are reloaded; errors go to
						// the status pane.
						if (elementAt.ExternalMetadataColumnCollection.Count == 0)
						{
							ScriptComponentPlus current = (ScriptComponentPlus)paramsView.ParamsNode.SetupObject;
							try
							{
								current.ReinitializeMetaData();
								dataFlowUI.LoadAvailableInputColumns(elementAt.GetVirtualInput());
								_RefreshDialog();
							}
							catch (Exception ex)
							{
								_SetMessage(ex.ToString());
							}
						}
						m_mappingPage.ShowPage();
					}
				}
			}
			if (bFlag)
			{
				// A count of 2 means the mappings tab is absent, so it is inserted at index 1; a
				// count of 3 means it is present, so it can be removed.
				if (tabControl.TabPages.Count == 2)
				{
					tabControl.TabPages.Insert(1, tabMappings);
				}
				_InitMappingsPage();
				return;
			}
			if (tabControl.TabPages.Count == 3)
			{
				tabControl.TabPages.Remove(tabMappings);
			}
		}
		protected void _RefreshDialog()
		{
			Control control = tabAdvanced.Controls["nameDescPanel"];
			DataFlowUsageTypePage usageTypePage = (DataFlowUsageTypePage)control.Controls["tableLayoutPanel1"].Controls["usageTypeControl"];
			((ComboBox)usageTypePage.Controls["inputCombo"]).Items.Clear();
			usageTypePage.InputNames = ComponentHelper.GetInputNames(host_.ComponentMetaData);
			connectionsCtrl.GetType().InvokeMember("InitConnGrid", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, connectionsCtrl, new object[0]);
			TreeView tree = (TreeView)control.Controls["advancedTree"];
			// Selecting the first tree node refreshes the advanced pane.
			tree.SelectedNode = tree.Nodes[0];
		}
		/// <summary>
		/// Shows text in the dialog's status pane; an empty string clears it.
		/// </summary>
		private void _SetMessage(string message)
		{
			((DialogErrorControl)Controls["statusPane"]).ErrorText = message;
		}
		private string getScriptFilter()
		{
			return Res.ScriptComponentPlus.ScriptFilter11;
		}
		protected override void OnLoad(System.EventArgs e) 
		{
			base.OnLoad(e);
			_SetupMappingsTab();
		}
	}
}
