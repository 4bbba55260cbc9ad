/*
 * A two-tab container that hosts a column-mapping page on the first tab and the column-properties
 * page on the second. Both child pages are created by the caller and passed in, then docked into
 * their tab pages when this control loads. Switching tabs shows the matching child, and before the
 * properties tab is shown it takes the output index from the mapping page. Like its children, it
 * always validates OK and has nothing to save.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class DataFlowSourceColumnsTabsPage : UserControl, IDataFlowComponentPage
  {
    #region Windows Form variables
    private ValidationStateChangedEventHandler _validationStateChangedEvent;
    private System.ComponentModel.IContainer components;
    private TabControl tabControl;
    private TabPage tabPagePropSource;
    private TabPage tabPagePropSourceColumns;
    private DataFlowSourceColumnsPropertiesPage sourceColumnsPropertiesPage;
    private DataFlowSourceColumnsPageEx sourceColumnsMappingPage;
    #endregion

    /// <summary>
    /// The pages are stored before InitializeComponent, which sets their layout, so a null page
    /// would throw there.
    /// </summary>
    public DataFlowSourceColumnsTabsPage(DataFlowSourceColumnsPageEx mpp, DataFlowSourceColumnsPropertiesPage cpp)
    {
      sourceColumnsMappingPage = mpp;
      sourceColumnsPropertiesPage = cpp;
      InitializeComponent();
    }

    #region Event Handling

    public event ValidationStateChangedEventHandler ValidationStateChanged
    {
      add
      {
        _validationStateChangedEvent = (ValidationStateChangedEventHandler)Delegate.Combine(_validationStateChangedEvent, value);
      }
      remove
      {
        _validationStateChangedEvent = (ValidationStateChangedEventHandler)Delegate.Remove(_validationStateChangedEvent, value);
      }
    }

    public void InitializePage(Control mainControl)
    {
      this.Dock = System.Windows.Forms.DockStyle.Fill;
      mainControl.Controls.Add(this);
    }

    public void ShowPage()
    {
      this.Visible = true;
      sourceColumnsMappingPage.ShowPage();
      sourceColumnsPropertiesPage.ShowPage();
    }

    public bool HidePage()
    {
      this.Visible = false;
      return true;
    }

    public PageValidationStatus ValidatePage(out string msg)
    {
      msg = string.Empty;
      return PageValidationStatus.StatusOK;
    }

    public bool SavePage()
    {
      // nothing to do here. Changes occur on the fly
      return true;
    }

    public void CancelPage()
    {
      // nothing to do here
    }

    #endregion Event Handling

    #region UI event handlers for s simple UI fire test

    protected void DummyEventExec()
    {
      if (_validationStateChangedEvent != null)
      {
        // send out the event
        _validationStateChangedEvent(this, EventArgs.Empty);
      }
    }
    #endregion

    /// <summary>
    /// The children are placed into the tab pages only when the control loads, after the designer
    /// code has sized them.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      sourceColumnsMappingPage.InitializePage(tabPagePropSource);
      sourceColumnsPropertiesPage.InitializePage(tabPagePropSourceColumns);
    }

    private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Array order must match tab order: index 0 is the mapping tab, index 1 the properties tab.
      IDataFlowComponentPage[] pages = new IDataFlowComponentPage[] { sourceColumnsMappingPage, sourceColumnsPropertiesPage };

      if (tabControl.SelectedIndex == 1)
      {
        // Makes the properties page load columns for the output currently chosen on the mapping
        // page.
        sourceColumnsPropertiesPage.OutputIndex = sourceColumnsMappingPage.OutputIndex;
      }

      // ShowPage reloads the chosen page, so the properties tab reflects edits made on the mapping
      // tab.
      pages[tabControl.SelectedIndex].ShowPage();
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tabPagePropSource = new System.Windows.Forms.TabPage();
      this.tabPagePropSourceColumns = new System.Windows.Forms.TabPage();
      this.tabControl.SuspendLayout();
      this.tabPagePropSourceColumns.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl
      // 
      this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))));
      this.tabControl.Controls.Add(this.tabPagePropSource);
      this.tabControl.Controls.Add(this.tabPagePropSourceColumns);
      this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl.Location = new System.Drawing.Point(0, 0);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(428, 402);
      this.tabControl.TabIndex = 0;
      this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
      // 
      // tabPagePropSource
      // 
      this.tabPagePropSource.Location = new System.Drawing.Point(4, 22);
      this.tabPagePropSource.Name = "tabPagePropSource";
      this.tabPagePropSource.Padding = new System.Windows.Forms.Padding(3);
      this.tabPagePropSource.Size = new System.Drawing.Size(420, 276);
      this.tabPagePropSource.TabIndex = 0;
      this.tabPagePropSource.Text = "Connection Manager";
      this.tabPagePropSource.UseVisualStyleBackColor = true;
      // 
      // tabPagePropSourceColumns
      // 
      this.tabPagePropSourceColumns.Location = new System.Drawing.Point(4, 22);
      this.tabPagePropSourceColumns.Name = "tabPagePropSourceColumns";
      this.tabPagePropSourceColumns.Padding = new System.Windows.Forms.Padding(0);
      this.tabPagePropSourceColumns.Size = new System.Drawing.Size(420, 376);
      this.tabPagePropSourceColumns.TabIndex = 1;
      this.tabPagePropSourceColumns.Text = "Description";
      this.tabPagePropSourceColumns.UseVisualStyleBackColor = true;
      // 
      // sourceColumnsPropertiesPage
      // 
      this.sourceColumnsPropertiesPage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.sourceColumnsPropertiesPage.Location = new System.Drawing.Point(0, 0);
      this.sourceColumnsPropertiesPage.Name = "sourceColumnsPropertiesPage_1";
      this.sourceColumnsPropertiesPage.Size = new System.Drawing.Size(420, 270);
      this.sourceColumnsPropertiesPage.TabIndex = 0;
      // 
      // sourceColumnsMappingPage
      // 
      this.sourceColumnsMappingPage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.sourceColumnsMappingPage.Location = new System.Drawing.Point(0, 0);
      this.sourceColumnsMappingPage.Name = "sourceColumnsPropertiesPage_1";
      this.sourceColumnsMappingPage.Size = new System.Drawing.Size(420, 270);
      this.sourceColumnsMappingPage.TabIndex = 0;
      // 
      // SourceText
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tabControl);
      this.Name = "SourceText";
      this.Size = new System.Drawing.Size(428, 299);
      this.tabControl.ResumeLayout(false);
      this.tabPagePropSourceColumns.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    #region WindowsFormsComponentBase
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if ((this.components != null))
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion
  }
}
