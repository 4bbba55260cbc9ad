using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Alsing.Windows.Forms;
using Alsing.Windows.Forms.SyntaxBox;
using Alsing.Windows.Forms.Win32;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using ToolStripButton = System.Windows.Forms.ToolStripButton;
using ToolStripLabel = System.Windows.Forms.ToolStripLabel;
using ToolStripSeparator = System.Windows.Forms.ToolStripSeparator;

namespace WelreRio.SqlServer.SSIS
{
    public partial class JavaScriptEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private SplitContainer splitContainerMain;
        private SplitContainer splitContainerLeft;
        private SplitContainer splitContainerRight;
        private TreeView treeView;
        private ToolStrip toolStrip;
        private ToolStripLabel toolStripLabel1;
        private ToolStripSeparator toolStripMenu;
        private ToolStripButton toolStripButtonCopy;
        private ToolStripButton toolStripButtonPaste;
        private ToolStripButton buttonPasteSpecial;
        private ToolStripSeparator toolStripMenu1;
        private ToolStripButton buttonUndo;
        private ToolStripButton buttonRedo;
        private ToolStripButton buttonRestore;
        private EditBox textBoxMain;
        private RichTextBox textBoxResults;
        private Label labelResults;
        private PropertyGrid propertyGridResults;
        private Label labelParametersValues;
        private Button buttonSearch;
        private TextBox textBoxSearchNode;
        private Label labelSearchNode;
        private Panel panelStatus;
        private Label labelStatus;
        private Label labelStatusCaption;
        private ImageList imageList;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(JavaScriptEditor));
            splitContainerMain = new System.Windows.Forms.SplitContainer();
            splitContainerLeft = new System.Windows.Forms.SplitContainer();
            toolStrip = new System.Windows.Forms.ToolStrip();
            toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            toolStripMenu = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            toolStripButtonPaste = new System.Windows.Forms.ToolStripButton();
            buttonPasteSpecial = new System.Windows.Forms.ToolStripButton();
            toolStripMenu1 = new System.Windows.Forms.ToolStripSeparator();
            buttonUndo = new System.Windows.Forms.ToolStripButton();
            buttonRedo = new System.Windows.Forms.ToolStripButton();
            buttonRestore = new System.Windows.Forms.ToolStripButton();
            textBoxResults = new System.Windows.Forms.RichTextBox();
            labelResults = new System.Windows.Forms.Label();
            propertyGridResults = new System.Windows.Forms.PropertyGrid();
            labelParametersValues = new System.Windows.Forms.Label();
            splitContainerRight = new System.Windows.Forms.SplitContainer();
            buttonSearch = new System.Windows.Forms.Button();
            textBoxSearchNode = new System.Windows.Forms.TextBox();
            labelSearchNode = new System.Windows.Forms.Label();
            treeView = new System.Windows.Forms.TreeView();
            panelStatus = new System.Windows.Forms.Panel();
            labelStatus = new System.Windows.Forms.Label();
            labelStatusCaption = new System.Windows.Forms.Label();
            imageList = new System.Windows.Forms.ImageList(components);
            textBoxMain = new EditBox();
            ((System.ComponentModel.ISupportInitialize) (splitContainerMain)).BeginInit();
            splitContainerMain.Panel1.SuspendLayout();
            splitContainerMain.Panel2.SuspendLayout();
            splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (splitContainerLeft)).BeginInit();
            splitContainerLeft.Panel1.SuspendLayout();
            splitContainerLeft.Panel2.SuspendLayout();
            splitContainerLeft.SuspendLayout();
            toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (splitContainerRight)).BeginInit();
            splitContainerRight.Panel1.SuspendLayout();
            splitContainerRight.Panel2.SuspendLayout();
            splitContainerRight.SuspendLayout();
            panelStatus.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainerMain
            // 
            splitContainerMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerMain.Location = new System.Drawing.Point(0, 0);
            splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            splitContainerMain.Panel1.Controls.Add(splitContainerLeft);
            // 
            // splitContainerMain.Panel2
            // 
            splitContainerMain.Panel2.Controls.Add(splitContainerRight);
            splitContainerMain.Size = new System.Drawing.Size(700, 530);
            splitContainerMain.SplitterDistance = 459;
            splitContainerMain.TabIndex = 0;
            // 
            // splitContainerLeft
            // 
            splitContainerLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerLeft.Location = new System.Drawing.Point(0, 0);
            splitContainerLeft.Name = "splitContainerLeft";
            splitContainerLeft.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerLeft.Panel1
            // 
            splitContainerLeft.Panel1.Controls.Add(textBoxMain);
            splitContainerLeft.Panel1.Controls.Add(toolStrip);
            // 
            // splitContainerLeft.Panel2
            // 
            splitContainerLeft.Panel2.Controls.Add(textBoxResults);
            splitContainerLeft.Panel2.Controls.Add(labelResults);
            splitContainerLeft.Panel2.Controls.Add(propertyGridResults);
            splitContainerLeft.Panel2.Controls.Add(labelParametersValues);
            splitContainerLeft.Size = new System.Drawing.Size(457, 528);
            splitContainerLeft.SplitterDistance = 289;
            splitContainerLeft.TabIndex = 0;
            // 
            // toolStrip
            // 
            toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                toolStripLabel1,
                toolStripMenu,
                toolStripButtonCopy,
                toolStripButtonPaste,
                buttonPasteSpecial,
                toolStripMenu1,
                buttonUndo,
                buttonRedo,
                buttonRestore
            });
            toolStrip.Location = new System.Drawing.Point(0, 0);
            toolStrip.Name = "toolStrip";
            toolStrip.Size = new System.Drawing.Size(457, 31);
            toolStrip.TabIndex = 3;
            toolStrip.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            toolStripLabel1.Name = "toolStripLabel1";
            toolStripLabel1.Size = new System.Drawing.Size(82, 28);
            toolStripLabel1.Text = "toolStripLabel1";
            // 
            // toolStripMenu
            // 
            toolStripMenu.Name = "toolStripMenu";
            toolStripMenu.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonCopy
            // 
            toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonCopy.Image = Properties.Resources.copy;
            toolStripButtonCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonCopy.Name = "toolStripButtonCopy";
            toolStripButtonCopy.Size = new System.Drawing.Size(29, 28);
            toolStripButtonCopy.ToolTipText = "toolStripButton1";
            toolStripButtonCopy.Click += toolStripButtonCopy_Click;
            // 
            // toolStripButtonPaste
            // 
            toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonPaste.Image = Properties.Resources.paste;
            toolStripButtonPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonPaste.Name = "toolStripButtonPaste";
            toolStripButtonPaste.Size = new System.Drawing.Size(29, 28);
            toolStripButtonPaste.ToolTipText = "pasteToolStripMenuItem";
            toolStripButtonPaste.Click += delegate(object sender, EventArgs e) { _syntaxBox.Paste(); };
            // 
            // buttonPasteSpecial
            // 
            buttonPasteSpecial.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            buttonPasteSpecial.Image = Properties.Resources.pastespecial;
            buttonPasteSpecial.ImageTransparentColor = System.Drawing.Color.White;
            buttonPasteSpecial.Name = "buttonPasteSpecial";
            buttonPasteSpecial.Size = new System.Drawing.Size(29, 24);
            buttonPasteSpecial.ToolTipText = "Paste As Expression";
            buttonPasteSpecial.Visible = false;
            buttonPasteSpecial.Click += buttonPasteSpecial_Click;
            // 
            // toolStripMenu1
            // 
            toolStripMenu1.Name = "toolStripMenu1";
            toolStripMenu1.Size = new System.Drawing.Size(6, 31);
            // 
            // buttonUndo
            // 
            buttonUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            buttonUndo.Image = Properties.Resources.undo;
            buttonUndo.ImageTransparentColor = System.Drawing.Color.White;
            buttonUndo.Name = "buttonUndo";
            buttonUndo.Size = new System.Drawing.Size(29, 28);
            buttonUndo.ToolTipText = "buttonUndo";
            buttonUndo.Click += buttonUndo_Click;
            // 
            // buttonRedo
            // 
            buttonRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            buttonRedo.Image = Properties.Resources.redo;
            buttonRedo.ImageTransparentColor = System.Drawing.Color.White;
            buttonRedo.Name = "buttonRedo";
            buttonRedo.Size = new System.Drawing.Size(29, 28);
            buttonRedo.ToolTipText = "buttonRedo";
            buttonRedo.Click += buttonRedo_Click;
            // 
            // buttonRestore
            // 
            buttonRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            buttonRestore.Image = Properties.Resources.restore;
            buttonRestore.ImageTransparentColor = System.Drawing.Color.White;
            buttonRestore.Name = "buttonRestore";
            buttonRestore.Size = new System.Drawing.Size(29, 28);
            buttonRestore.ToolTipText = "restore";
            buttonRestore.Click += delegate(object sender, EventArgs e) { textBoxMain.Text = savedText; };
            // 
            // textBoxResults
            // 
            textBoxResults.Anchor = ((System.Windows.Forms.AnchorStyles)
                                       (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                                          | System.Windows.Forms.AnchorStyles.Right)));
            textBoxResults.BackColor = System.Drawing.SystemColors.Info;
            textBoxResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBoxResults.Location = new System.Drawing.Point(11, 175);
            textBoxResults.Name = "textBoxResults";
            textBoxResults.ReadOnly = true;
            textBoxResults.ShowSelectionMargin = true;
            textBoxResults.Size = new System.Drawing.Size(438, 47);
            textBoxResults.TabIndex = 8;
            textBoxResults.Text = "";
            textBoxResults.TextChanged += richTextBoxResults_TextChanged;
            // 
            // labelResults
            // 
            labelResults.Anchor = ((System.Windows.Forms.AnchorStyles)
                                    ((System.Windows.Forms.AnchorStyles.Bottom
                                      | System.Windows.Forms.AnchorStyles.Left)));
            labelResults.AutoSize = true;
            labelResults.Location = new System.Drawing.Point(8, 153);
            labelResults.Name = "labelResults";
            labelResults.Size = new System.Drawing.Size(122, 17);
            labelResults.TabIndex = 7;
            labelResults.Text = "Evaluation Results";
            // 
            // propertyGridResults
            // 
            propertyGridResults.Anchor = ((System.Windows.Forms.AnchorStyles)
                                            ((((System.Windows.Forms.AnchorStyles.Top
                                                 | System.Windows.Forms.AnchorStyles.Bottom)
                                                | System.Windows.Forms.AnchorStyles.Left)
                                               | System.Windows.Forms.AnchorStyles.Right)));
            propertyGridResults.HelpVisible = false;
            propertyGridResults.Location = new System.Drawing.Point(11, 22);
            propertyGridResults.Name = "propertyGridResults";
            propertyGridResults.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            propertyGridResults.Size = new System.Drawing.Size(439, 129);
            propertyGridResults.TabIndex = 6;
            propertyGridResults.ToolbarVisible = false;
            propertyGridResults.PropertyValueChanged +=
                new System.Windows.Forms.PropertyValueChangedEventHandler(PropertyGridResults_PropertyValueChanged);
            // 
            // labelParametersValues
            // 
            labelParametersValues.Anchor = ((System.Windows.Forms.AnchorStyles)
                                              (((System.Windows.Forms.AnchorStyles.Top
                                                  | System.Windows.Forms.AnchorStyles.Bottom)
                                                 | System.Windows.Forms.AnchorStyles.Left)));
            labelParametersValues.AutoSize = true;
            labelParametersValues.Location = new System.Drawing.Point(8, 1);
            labelParametersValues.Name = "labelParametersValues";
            labelParametersValues.Size = new System.Drawing.Size(176, 17);
            labelParametersValues.TabIndex = 5;
            labelParametersValues.Text = "Test Expression Parameters";
            // 
            // splitContainerRight
            // 
            splitContainerRight.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerRight.IsSplitterFixed = true;
            splitContainerRight.Location = new System.Drawing.Point(0, 0);
            splitContainerRight.Name = "splitContainerRight";
            splitContainerRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerRight.Panel1
            // 
            splitContainerRight.Panel1.Controls.Add(buttonSearch);
            splitContainerRight.Panel1.Controls.Add(textBoxSearchNode);
            splitContainerRight.Panel1.Controls.Add(labelSearchNode);
            splitContainerRight.Panel1.Controls.Add(treeView);
            // 
            // splitContainerRight.Panel2
            // 
            splitContainerRight.Panel2.Controls.Add(panelStatus);
            splitContainerRight.Size = new System.Drawing.Size(235, 528);
            splitContainerRight.SplitterDistance = 385;
            splitContainerRight.TabIndex = 0;
            // 
            // buttonSearch
            // 
            buttonSearch.Anchor = ((System.Windows.Forms.AnchorStyles)
                                     ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            buttonSearch.Image = (System.Drawing.Image) resources.GetObject("buttonSearch.Image");
            buttonSearch.Location = new System.Drawing.Point(206, 3);
            buttonSearch.Name = "buttonSearch";
            buttonSearch.Size = new System.Drawing.Size(25, 25);
            buttonSearch.TabIndex = 6;
            buttonSearch.UseVisualStyleBackColor = true;
            buttonSearch.Click += buttonSearch_Click;
            // 
            // textBoxSearchNode
            // 
            textBoxSearchNode.Anchor = ((System.Windows.Forms.AnchorStyles)
                                          (((System.Windows.Forms.AnchorStyles.Top
                                              | System.Windows.Forms.AnchorStyles.Left)
                                             | System.Windows.Forms.AnchorStyles.Right)));
            textBoxSearchNode.Location = new System.Drawing.Point(56, 4);
            textBoxSearchNode.Name = "textBoxSearchNode";
            textBoxSearchNode.Size = new System.Drawing.Size(144, 27);
            textBoxSearchNode.TabIndex = 5;
            textBoxSearchNode.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(textBoxSearchNode_SearchBoxKeyDown);
            // 
            // labelSearchNode
            // 
            labelSearchNode.AutoSize = true;
            labelSearchNode.Location = new System.Drawing.Point(3, 9);
            labelSearchNode.Name = "labelSearchNode";
            labelSearchNode.Size = new System.Drawing.Size(53, 17);
            labelSearchNode.TabIndex = 4;
            labelSearchNode.Text = "Search:";
            // 
            // treeView
            // 
            treeView.Anchor = ((System.Windows.Forms.AnchorStyles)
                                 ((((System.Windows.Forms.AnchorStyles.Top
                                     | System.Windows.Forms.AnchorStyles.Bottom)
                                    | System.Windows.Forms.AnchorStyles.Left)
                                   | System.Windows.Forms.AnchorStyles.Right)));
            treeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            treeView.ImageIndex = 0;
            treeView.ImageList = imageList;
            treeView.Location = new System.Drawing.Point(3, 33);
            treeView.Name = "treeView";
            treeView.SelectedImageIndex = 0;
            treeView.ShowNodeToolTips = true;
            treeView.Size = new System.Drawing.Size(228, 350);
            treeView.TabIndex = 3;
            treeView.BeforeCollapse += treeView_BeforeCollapse;
            treeView.BeforeExpand += treeView_BeforeExpand;
            treeView.MouseDown += treeView_MouseDown;
            // 
            // panelStatus
            // 
            panelStatus.Controls.Add(labelStatus);
            panelStatus.Controls.Add(labelStatusCaption);
            panelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            panelStatus.Location = new System.Drawing.Point(0, 0);
            panelStatus.Margin = new System.Windows.Forms.Padding(0);
            panelStatus.Name = "panelStatus";
            panelStatus.Padding = new System.Windows.Forms.Padding(1);
            panelStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
            panelStatus.Size = new System.Drawing.Size(235, 139);
            panelStatus.TabIndex = 2;
            panelStatus.ClientSizeChanged += panelStatus_ClientSizeChanged;
            // 
            // labelStatus
            // 
            labelStatus.AutoSize = true;
            labelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            labelStatus.Location = new System.Drawing.Point(1, 18);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new System.Drawing.Size(0, 17);
            labelStatus.TabIndex = 12;
            // 
            // labelStatusCaption
            // 
            labelStatusCaption.AutoSize = true;
            labelStatusCaption.Dock = System.Windows.Forms.DockStyle.Top;
            labelStatusCaption.Location = new System.Drawing.Point(1, 1);
            labelStatusCaption.Margin = new System.Windows.Forms.Padding(0);
            labelStatusCaption.Name = "labelStatusCaption";
            labelStatusCaption.Size = new System.Drawing.Size(83, 17);
            labelStatusCaption.TabIndex = 11;
            labelStatusCaption.Text = "Description";
            // 
            // imageList
            // 
            imageList.ImageStream = (System.Windows.Forms.ImageListStreamer) resources.GetObject("imageList.ImageStream");
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            imageList.Images.SetKeyName(0, "col");
            imageList.Images.SetKeyName(1, "folder");
            imageList.Images.SetKeyName(2, "var");
            imageList.Images.SetKeyName(3, "expr");
            imageList.Images.SetKeyName(4, "find");
            imageList.Images.SetKeyName(5, "openedfolder");
            // 
            // textBoxMain
            // 
            textBoxMain.Anchor = ((System.Windows.Forms.AnchorStyles)
                                    ((((System.Windows.Forms.AnchorStyles.Top
                                         | System.Windows.Forms.AnchorStyles.Bottom)
                                        | System.Windows.Forms.AnchorStyles.Left)
                                       | System.Windows.Forms.AnchorStyles.Right)));
            textBoxMain.Format = "JavaScript";
            textBoxMain.Location = new System.Drawing.Point(11, 35);
            textBoxMain.MinimumSize = new System.Drawing.Size(200, 50);
            textBoxMain.Name = "textBoxMain";
            textBoxMain.ShowFormat = false;
            textBoxMain.ShowLineNumbers = false;
            textBoxMain.ShowToolbar = false;
            textBoxMain.Size = new System.Drawing.Size(439, 255);
            textBoxMain.TabIndex = 4;
            // 
            // JavaScriptEditor
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(splitContainerMain);
            Name = "JavaScriptEditor";
            Size = new System.Drawing.Size(700, 530);
            splitContainerMain.Panel1.ResumeLayout(false);
            splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (splitContainerMain)).EndInit();
            splitContainerMain.ResumeLayout(false);
            splitContainerLeft.Panel1.ResumeLayout(false);
            splitContainerLeft.Panel1.PerformLayout();
            splitContainerLeft.Panel2.ResumeLayout(false);
            splitContainerLeft.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (splitContainerLeft)).EndInit();
            splitContainerLeft.ResumeLayout(false);
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            splitContainerRight.Panel1.ResumeLayout(false);
            splitContainerRight.Panel1.PerformLayout();
            splitContainerRight.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (splitContainerRight)).EndInit();
            splitContainerRight.ResumeLayout(false);
            panelStatus.ResumeLayout(false);
            panelStatus.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
