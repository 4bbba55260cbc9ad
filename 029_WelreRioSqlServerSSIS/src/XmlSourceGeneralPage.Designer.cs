using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    partial class XmlSourceGeneralPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmbDataSource = new System.Windows.Forms.ComboBox();
            this.lblDataSource = new System.Windows.Forms.Label();
            this.cmbConnection = new System.Windows.Forms.ComboBox();
            this.lblConnection = new System.Windows.Forms.Label();
            this.btnNew = new WelreRio.SqlServer.SSIS.MenuButton();
            this.ctmNew = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lblVariable = new System.Windows.Forms.Label();
            this.cmbVariable = new System.Windows.Forms.ComboBox();
            this.xsd = new WelreRio.SqlServer.SSIS.XsdEditor();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbDataSource
            // 
            this.cmbDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataSource.FormattingEnabled = true;
            this.cmbDataSource.Location = new System.Drawing.Point(85, 6);
            this.cmbDataSource.Name = "cmbDataSource";
            this.cmbDataSource.Size = new System.Drawing.Size(80, 21);
            this.cmbDataSource.TabIndex = 4;
            this.cmbDataSource.SelectedIndexChanged += new System.EventHandler(this.cmbDataSource_SelectedIndexChanged);
            // 
            // lblDataSource
            // 
            this.lblDataSource.AutoSize = true;
            this.lblDataSource.Location = new System.Drawing.Point(3, 9);
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.Size = new System.Drawing.Size(65, 13);
            this.lblDataSource.TabIndex = 3;
            this.lblDataSource.Text = "Data source:";
            // 
            // cmbConnection
            // 
            this.cmbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnection.FormattingEnabled = true;
            this.cmbConnection.Location = new System.Drawing.Point(85, 26);
            this.cmbConnection.Name = "cmbConnection";
            this.cmbConnection.Size = new System.Drawing.Size(208, 21);
            this.cmbConnection.TabIndex = 6;
            this.cmbConnection.SelectedIndexChanged += new System.EventHandler(this.cmbConnection_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(3, 29);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(65, 13);
            this.lblConnection.TabIndex = 5;
            this.lblConnection.Text = "Connection:";
            // 
            // btnNew
            // 
            this.btnNew.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNew.Location = new System.Drawing.Point(299, 25);
            this.btnNew.Menu = this.ctmNew;
            this.btnNew.Name = "btnNew";
            this.btnNew.ShowMenuUnderCursor = false;
            this.btnNew.Size = new System.Drawing.Size(55, 18);
            this.btnNew.TabIndex = 7;
            this.btnNew.Text = "New";
            this.btnNew.UseVisualStyleBackColor = true;
            // 
            // ctmNew
            // 
            this.ctmNew.Name = "contextMenuStrip1";
            this.ctmNew.Size = new System.Drawing.Size(61, 4);
            // 
            // lblVariable
            // 
            this.lblVariable.AutoSize = true;
            this.lblVariable.Location = new System.Drawing.Point(3, 29);
            this.lblVariable.Name = "lblVariable";
            this.lblVariable.Size = new System.Drawing.Size(49, 13);
            this.lblVariable.TabIndex = 8;
            this.lblVariable.Text = "Variable:";
            this.lblVariable.Visible = false;
            // 
            // cmbVariable
            // 
            this.cmbVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVariable.FormattingEnabled = true;
            this.cmbVariable.Location = new System.Drawing.Point(85, 26);
            this.cmbVariable.Name = "cmbVariable";
            this.cmbVariable.Size = new System.Drawing.Size(208, 21);
            this.cmbVariable.TabIndex = 9;
            this.cmbVariable.Visible = false;
            this.cmbVariable.SelectedIndexChanged += new System.EventHandler((s, e) =>
            {
                if (cmbVariable.SelectedIndex != -1)
                {
                    string varName = cmbVariable.Text;

                    if (varName == WelreRio.SqlServer.SSIS.Res.Common.NEW_VARIABLE)
                    {
                        Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService varService = (ServiceProvider.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService))
                            as Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService);
                        Microsoft.SqlServer.Dts.Runtime.Variable v = varService.PromptAndCreateVariable(
                            this, null, "Source", Res.Common.Source, typeof(object));
                        if (v != null)
                        {
                            RefreshVariablesCombo();
                            cmbVariable.SelectedItem = v.QualifiedName;
                        }
                        else
                        {
                            cmbVariable.SelectedIndex = -1;
                            VariableProperty = string.Empty;
                            FireValidationChangedEvent();
                        }
                    }
                    else if (varName == Res.Common.EmptyVariable)
                    {
                        cmbVariable.SelectedIndex = -1;
                        VariableProperty = string.Empty;
                        FireValidationChangedEvent();
                    }
                    else
                    {
                        if (varName == VariableProperty)
                            return;

                        VariableProperty = varName;

                        if (!xsd.HasSchema)
                        {
                            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 vars = null;
                            Component.VariableDispenser.LockOneForRead(varName, ref vars);
                            object value;
                            TypeCode type;
                            try
                            {
                                value = vars[varName].Value;
                                type = Microsoft.SqlServer.Dts.Runtime.DtsConvert.TypeCodeFromVarType((ushort)vars[varName].DataType);
                            }
                            finally
                            {
                                vars.Unlock();
                            }

                            if (type == TypeCode.Object)
                            {
                                if (MessageBox.Show(Res.XmlSource.InitializeXmlModelFromXsd, Res.XmlSource.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    xsd.LoadSchema(XsdEditor.SchemaFileType.Xsd, string.Empty, string.Empty);
                                }
                            }
                            else if (type == TypeCode.String)
                            {
                                DialogResult buttonPressed = MessageBox.Show(Res.XmlSource.InitializeXmlModelFromXsd + Environment.NewLine + Res.XmlSource.InitializeXmlModelOptions,
                                    Res.XmlSource.DisplayName, MessageBoxButtons.YesNoCancel);
                                if (buttonPressed == DialogResult.Yes)
                                {
                                    xsd.LoadSchema(XsdEditor.SchemaFileType.Xsd, string.Empty, string.Empty);
                                }
                                else if (buttonPressed == DialogResult.No && (string)value != string.Empty)
                                {
                                    xsd.LoadSchema(XsdEditor.SchemaFileType.Xml, string.Empty, (string) value);
                                }
                            }
                        }

                        FireValidationChangedEvent();
                    }
                }
            });
            // 
            // xsd
            // 
            this.xsd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.xsd.Location = new System.Drawing.Point(0, 55);
            this.xsd.Margin = new System.Windows.Forms.Padding(0);
            this.xsd.Name = "xsd";
            this.xsd.Size = new System.Drawing.Size(398, 290);
            this.xsd.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbDataSource);
            this.panel1.Controls.Add(this.lblDataSource);
            this.panel1.Controls.Add(this.cmbConnection);
            this.panel1.Controls.Add(this.btnNew);
            this.panel1.Controls.Add(this.lblConnection);
            this.panel1.Controls.Add(this.lblVariable);
            this.panel1.Controls.Add(this.cmbVariable);
            this.panel1.Location = new System.Drawing.Point(0, -6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(398, 55);
            this.panel1.TabIndex = 1;
            // 
            // XmlSourceGeneralPage
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.xsd);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(401, 346);
            this.Name = "XmlSourceGeneralPage";
            this.Size = new System.Drawing.Size(401, 346);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox cmbDataSource;
        private System.Windows.Forms.Label lblDataSource;
        private System.Windows.Forms.ComboBox cmbConnection;
        private System.Windows.Forms.Label lblConnection;
        private MenuButton btnNew;
        private System.Windows.Forms.ContextMenuStrip ctmNew;
        private System.Windows.Forms.Label lblVariable;
        private System.Windows.Forms.ComboBox cmbVariable;
        private XsdEditor xsd;
        private System.Windows.Forms.Panel panel1;
    }
}
