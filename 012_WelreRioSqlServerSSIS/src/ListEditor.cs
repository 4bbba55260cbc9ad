/*
 * Provides a drop-down property editor for properties carrying a ListAttribute, plus a converter
 * that decides whether free text may be typed instead. The static constructor hands both types to
 * ListAttribute.TheEditor. EditValue obtains candidates from GetList, which returns either the
 * attribute's fixed List or the result of invoking, on the component, the public parameterless
 * method the attribute names. It then shows a single-choice ListBox or a multi-choice checked
 * list. Multi-choice values are stored as one string with items joined by ",\n"; clb_ItemCheck
 * assembles that string in m_checked while the drop-down is open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;

namespace WelreRio.SqlServer.SSIS
{
  internal class ListEditor : System.Drawing.Design.UITypeEditor
  {
    /// <summary>
    /// Separator between items in a multi-choice value, used both to split the incoming value and
    /// to wrap each checked item in m_checked.
    /// </summary>
    private const string ITEM_SEP = ",\n";
    
    /// <summary>
    /// Set at the start of each EditValue call and used by lb_MouseUp to close the drop-down.
    /// </summary>
    private IWindowsFormsEditorService m_edSvc;

    /// <summary>
    /// Accumulates checked items during one multi-choice edit, each wrapped as separator, item,
    /// separator; it is reset before each drop-down opens.
    /// </summary>
    private string m_checked;

    static ListEditor()
    {
      WelreRio.SqlServer.SSIS.Attributes.ListAttribute.TheEditor =
        new System.Type[] { typeof(ListEditor), typeof(ListConverter) };
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Without a full context there is no attribute to read, so the value is returned untouched;
      // the same happens when GetList yields no list.
      if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
        return value; 

      m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

      object[] list = GetList(context);
      if (list == null)
        return value;

      object newValue = null;

      WelreRio.SqlServer.SSIS.Attributes.ListAttribute la = (WelreRio.SqlServer.SSIS.Attributes.ListAttribute)
        context.PropertyDescriptor.Attributes[typeof(WelreRio.SqlServer.SSIS.Attributes.ListAttribute)];
      
      // Single mode puts a placeholder entry first so the user can clear the property; picking the
      // placeholder returns null.
      if (la.Single)
      {
        ListBox lb = new ListBox();
        lb.BorderStyle = BorderStyle.None;
        lb.MouseUp += new MouseEventHandler(lb_MouseUp);
        lb.Items.Add(Res.Common.EmptyVariable);
        foreach (object v in list)
          lb.Items.Add(v);

        // Selects the current value if it is among the items; DropDownControl then blocks until
        // the drop-down closes, which lb_MouseUp triggers on the first mouse release.
        lb.SelectedItem = value;

        m_edSvc.DropDownControl(lb);
        
        // Closing with no selection keeps the old value.
        if (lb.SelectedItem == null)
          return value;

        newValue = lb.SelectedItem;
        if (newValue.ToString() == Res.Common.EmptyVariable)
          newValue = null;
      }
      else
      {
        string[] selection = new string[0];

        // An incoming value of "A,\nB" splits into A and B, which become the pre-checked items
        // below.
        if (value != null)
          selection = value.ToString().Split(new string[] { ITEM_SEP }, StringSplitOptions.None);

        m_checked = string.Empty;

        Panel panel = new Panel();

        Button btnAll = new Button();
        btnAll.Name = "btnAll";
        btnAll.Location = new Point(0, 0);
        btnAll.Size = new Size(40, 20);
        btnAll.Text = "All";
        btnAll.AutoSize = true;
        btnAll.Click += new EventHandler(btnAll_Click);

        panel.Controls.Add(btnAll);

        Button btnNode = new Button();
        btnNode.Name = "btnNone";
        btnNode.Location = new Point(40, 0);
        btnNode.Size = new Size(40, 20);
        btnNode.Text = "None";
        btnNode.AutoSize = true;
        btnNode.Click += new EventHandler(btnNone_Click);

        panel.Controls.Add(btnNode);

        CheckedListBox clb = new CheckedListBox();
        clb.Name = "clb";
        clb.Location = new Point(0, btnAll.Height);
        // The list fills the panel below the buttons, and its anchors keep it sized to the panel.
        clb.Size = new Size(panel.Width, panel.Height - btnAll.Height);
        clb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        clb.CheckOnClick = true;
        clb.BorderStyle = BorderStyle.None;
        clb.ItemCheck += new ItemCheckEventHandler(clb_ItemCheck);

        foreach (object v in list)
        {
          string item = (string)v;
          bool selected = Array.Exists(selection, delegate  (string sel) { return item == sel; });
          clb.Items.Add(item, selected);
        }

        panel.Controls.Add(clb);

        m_edSvc.DropDownControl(panel);

        // With A then B checked, m_checked is ",\nA,\n,\nB,\n"; collapsing the doubled separator
        // gives ",\nA,\nB,\n", and trimming comma and newline characters from both ends leaves
        // "A,\nB". When m_checked is empty, newValue stays null.
        if (!string.IsNullOrEmpty(m_checked))
          newValue = m_checked.Replace(",\n,\n", ITEM_SEP).Trim(ITEM_SEP.ToCharArray());
      }

      return newValue;
    }

    /// <summary>
    /// Offers the drop-down style only when there is an instance to edit.
    /// </summary>
    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if (context != null && context.Instance != null)
        return System.Drawing.Design.UITypeEditorEditStyle.DropDown;

      return base.GetEditStyle(context);
    }

    /// <summary>
    /// A null attribute throws straight to the caller. A fixed List is returned directly. Otherwise
    /// the list comes from a method on the component, with a wait cursor shown for the duration.
    /// Any failure on that path is shown to the user and null is returned, so EditValue keeps the
    /// old value.
    /// </summary>
    protected virtual object[] GetList(ITypeDescriptorContext context)
    {
      WelreRio.SqlServer.SSIS.Attributes.ListAttribute la = (WelreRio.SqlServer.SSIS.Attributes.ListAttribute)
        context.PropertyDescriptor.Attributes[typeof(WelreRio.SqlServer.SSIS.Attributes.ListAttribute)];

      if (la == null)
        throw new ApplicationException(Res.Common.NotLoadedAddin);

      object[] list = null;

      if (la.List != null)
        list = la.List;
      else
      {
        Microsoft.DataWarehouse.Controls.WaitCursor cursor = new Microsoft.DataWarehouse.Controls.WaitCursor();
        try
        {
          // In 2008 pipeline component nodes always understand the BrowsableObject
          // property, pointing to the wrapped metadata or manged component.
          ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

          object instance = node.GetPropertyOwner(context.PropertyDescriptor);

          // In 2008 trying to access the managed component from the metagata node
          // fails because it has no connections.  Add them ourselves
          Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData90 md = null;

          // When the owner is pipeline metadata, the list method is called on the managed
          // component stored in its ComponentObject custom property. Connections from the
          // designer's connection service are first acquired on both the metadata and the
          // component.
          if (instance.GetType().Name == "PipelineComponentMetadata")
          {
            md = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData90)UtilsUI.GetProperty(
              instance, "DtsComponentMetadata");

            Microsoft.SqlServer.Dts.Pipeline.PipelineComponent pc = 
              (Microsoft.SqlServer.Dts.Pipeline.PipelineComponent)md.CustomPropertyCollection["ComponentObject"].Value;

            // Regular task connection acquisition does not work for sources and destinations,
            // because the TaskHost is where the connection is found.
            System.ComponentModel.Design.IDesignerHost designerHost =
              (System.ComponentModel.Design.IDesignerHost)context.Container;

            Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService connectionService =
              (Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)designerHost.GetService(
              typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService));
            
            Microsoft.SqlServer.Dts.Runtime.Connections connections = connectionService.GetConnections();

            UtilsUI.AcquireConnections(md, connections);

            // When the designer loads, it will acquire connections on the
            // node itself (PipelineComponentMetadata), but it is the managed
            // component that we're interogating. Do the acquisition manually.
            pc.AcquireConnections(null);

            instance = pc;
          }

          try
          {
            // The list method is looked up by name as a public instance method with no arguments,
            // and its result is cast to object[].
            list = (object[])instance.GetType().InvokeMember(la.Method,
              System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance |
              System.Reflection.BindingFlags.InvokeMethod, null, instance, new object[] { });
          }
          catch (Exception exc)
          {
            // Reflection wraps exceptions thrown by the invoked method, so the inner exception is
            // passed on as the cause.
            throw new ApplicationException(string.Format(Res.Common.FailedListMethod_1P, la.Method), exc.InnerException);
          }
          finally
          {
            // Connections are released only when they were acquired above, that is, when md was
            // set.
            if (md != null)
              UtilsUI.ReleaseConnections(true, md);
          }
        }
        catch (Exception exc)
        {
          UtilsUI.ShowException(exc);
        }
        finally
        {
          cursor.Dispose();
        }
      }
      return list;
    }

    private void lb_MouseUp(object sender, MouseEventArgs e)
    {
      m_edSvc.CloseDropDown();
    }

    private void clb_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
    {
      CheckedListBox clb = (CheckedListBox)sender;
      // Checking appends the item wrapped in separators; unchecking removes exactly that wrapped
      // segment, so each item is found by its delimiters rather than by position.
      if (e.NewValue == CheckState.Checked)
        m_checked += ITEM_SEP + clb.Items[e.Index] + ITEM_SEP;
      else if (e.NewValue == CheckState.Unchecked)
        m_checked = m_checked.Replace(ITEM_SEP + clb.Items[e.Index] + ITEM_SEP, string.Empty);
    }

    /// <summary>
    /// Checks each item in turn; every change raises ItemCheck, which keeps m_checked in step.
    /// </summary>
    private void btnAll_Click(object sender, EventArgs e)
    {
      Control parent = ((Control)sender).Parent;
      CheckedListBox clb = (CheckedListBox)parent.Controls["clb"];
      int count = clb.Items.Count;
      for (int i =0; i<count; i++)
        clb.SetItemChecked(i, true);
    }

    private void btnNone_Click(object sender, EventArgs e)
    {
      Control parent = ((Control)sender).Parent;
      CheckedListBox clb = (CheckedListBox)parent.Controls["clb"];
      int count = clb.Items.Count;
      for (int i = 0; i < count; i++)
        clb.SetItemChecked(i, false);
    }
  }

  internal class ListConverter : System.ComponentModel.TypeConverter
  {
    /// <summary>
    /// Free text is accepted for any source type unless the attribute is Exclusive.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      WelreRio.SqlServer.SSIS.Attributes.ListAttribute la = (WelreRio.SqlServer.SSIS.Attributes.ListAttribute)
        context.PropertyDescriptor.Attributes[typeof(WelreRio.SqlServer.SSIS.Attributes.ListAttribute)];
      return !la.Exclusive;
    }

    /// <summary>
    /// Converts the typed value to the property's declared type using the given culture.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
    }

  }
}
