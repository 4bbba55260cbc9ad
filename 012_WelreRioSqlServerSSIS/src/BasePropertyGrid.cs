/*
 * Property grid that wraps each selected object in its own type descriptor and adds an "Expand
 * Options" toggle to the toolbar. While the toggle is unchecked, properties carrying
 * NonEssentialAttribute are left out. At the top level BaseTypeDescriptor does this, and for
 * nested objects BaseComplexConverter does, by reading IsExpanded. Clicking the toggle flips it
 * and calls Refresh so the property lists are queried again. A custom renderer clips button
 * backgrounds to rounded corners.
 */
using Microsoft.DataTransformationServices.Controls;
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
  internal class BasePropertyGrid : LocalizablePropertyGrid
  {
    private ToolStripButton m_btnExpand;
    private ToolStrip m_toolStrip;

    [Browsable(false)]
    public object LocalizableSelectedObject
    {
      get
      {
        return base.LocalizableSelectedObject;
      }
      // Null clears the selection. An array has each element wrapped separately into
      // SelectedObjects, and anything else becomes the single SelectedObject. Each wrapper gets
      // SetGrid so its GetProperties can read IsExpanded.
      set
      {
        if (value == null)
        {
          SelectedObject = null;
          return;
        }
        if (value is Array)
        {
          Array arr = (Array)value;
          ArrayList lst = new ArrayList(arr.GetLength(0));
          foreach (object obj in arr)
          {
            BaseTypeDescriptor td = new BaseTypeDescriptor(obj, null);
            td.SetGrid(this);
            lst.Add(td);
          }
          SelectedObjects = lst.ToArray();
          return;
        }
        BaseTypeDescriptor typeDescriptor = new BaseTypeDescriptor(value, null);
        typeDescriptor.SetGrid(this);
        SelectedObject = typeDescriptor;
      }
    }

    [Browsable(false)]
    public bool IsExpanded
    {
      get
      {
        return m_btnExpand.Checked;
      }
    }

    public BasePropertyGrid()
    {
      m_btnExpand = new ToolStripButton();
      m_btnExpand.Text = "Expand Options";
      m_btnExpand.AutoToolTip = true;
      m_btnExpand.Image = Res.Common.ExpandIcon.ToBitmap();
      m_btnExpand.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
      m_btnExpand.BackColor = Color.Orange;
      m_btnExpand.Click += m_btnExpand_Click;

      // Takes the first ToolStrip among the grid's child controls, then attaches the Layout
      // handler and renderer to it.
      m_toolStrip = _FindToolStrip();
      m_toolStrip.Layout += m_toolStrip_Layout;
      m_toolStrip.Renderer = new GridStripRenderer();
    }

    private ToolStrip _FindToolStrip()
    {
      ToolStrip toolStrip = null;
      foreach (Control ctrl in Controls)
      {
        if (ctrl is ToolStrip)
        {
          toolStrip = (ToolStrip) ctrl;
          break;
        }
      }
      return toolStrip;
    }

    private void m_toolStrip_Layout(object sender, LayoutEventArgs e)
    {
      // Runs on every toolbar layout but acts only while the strip holds exactly five items. It
      // hides them all and adds the toggle, making six, so later layouts leave the strip alone.
      if (m_toolStrip.Items.Count == 5)
      {
        foreach (ToolStripItem item in m_toolStrip.Items)
          item.Visible = false;
        m_toolStrip.Items.Add(m_btnExpand);
      }
    }

    private void m_btnExpand_Click(object sender, EventArgs e)
    {
      m_btnExpand.Checked = !m_btnExpand.Checked;
      Refresh();
    }

    /// <summary>
    /// Re-listing ICustomTypeDescriptor makes interface calls map to the public methods declared
    /// here, such as the new GetProperties, rather than the base class's implementations.
    /// </summary>
    private class BaseTypeDescriptor : DTSLocalizableTypeDescriptor, ICustomTypeDescriptor
    {
      private BasePropertyGrid m_grid;

      public BaseTypeDescriptor(object selectedObject, Attribute[] attributes)
        : base(selectedObject, attributes)
      {
      }

      public BaseTypeDescriptor(object selectedObject, Attribute[] attributes, string className, string componentName)
        : base(selectedObject, attributes, className, componentName)
      {
      }

      public void SetGrid(BasePropertyGrid grid)
      {
        m_grid = grid;
      }

      /// <summary>
      /// SetGrid must have been called first, since m_grid is read on every call; the
      /// LocalizableSelectedObject setter always does this. When collapsed, the result keeps only
      /// descriptors without NonEssentialAttribute, in their original order.
      /// </summary>
      public new PropertyDescriptorCollection GetProperties(Attribute[] attributes)
      {
        PropertyDescriptorCollection pdc = base.GetProperties(attributes);
        if (m_grid.IsExpanded)
          return pdc;

        ArrayList list = new ArrayList();

        Type nonEssentialAttributeType = typeof (Attributes.NonEssentialAttribute);
        foreach (PropertyDescriptor pd in pdc)
        {
          if (pd.Attributes[nonEssentialAttributeType] == null)
            list.Add(pd);
        }

        PropertyDescriptor[] props = (PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor));
        return new PropertyDescriptorCollection(props);
      }

      public object GetPropertyOwner(PropertyDescriptor pd)
      {
        object owner = null;
        // When the wrapped object is itself a type descriptor, the owner it reports is returned,
        // so edits reach that object's real owner and not the wrapper.
        if (SelectedObject is ICustomTypeDescriptor)
          owner = ((ICustomTypeDescriptor)SelectedObject).GetPropertyOwner(pd);
        else
          owner = SelectedObject;
        return owner;
      }
    }

    private class GridStripRenderer : ToolStripProfessionalRenderer
    {
      public GridStripRenderer()
        : base(new GridColorTable())
      {
      }

      protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
      {
        using (GraphicsPath bgPath = _GetBoxPath(e.Item.Bounds))
        {
          // Clipping before the base draw keeps the background fill inside the rounded outline.
          // The finally block restores an unclipped surface even if drawing throws, and the using
          // block disposes the path.
          e.Graphics.SetClip(bgPath);
          try
          {
            base.OnRenderButtonBackground(e);
          }
          finally
          {
            e.Graphics.ResetClip();
          }
        }
      }

      /// <summary>
      /// Builds a closed outline of four straight edges joined by quarter arcs drawn in a 7-pixel
      /// square, going clockwise from the top edge.
      /// </summary>
      private GraphicsPath _GetBoxPath(Rectangle rect)
      {
        const int radius = 7;
        float left = rect.X;
        float top = rect.Y;
        float iwidth = rect.Width - left;
        float iheight = rect.Height - top;
        var gp = new GraphicsPath();
        gp.AddLine(left + radius, top, left + iwidth - radius, top);
        gp.AddArc(left + iwidth - radius, top, radius, radius, 270, 90);
        gp.AddLine(left + iwidth, top + radius, left + iwidth, top + iheight - radius);
        gp.AddArc(left + iwidth - radius, top + iheight - radius, radius, radius, 0, 90);
        gp.AddLine(left + iwidth - radius, top + iheight, left + radius, top + iheight);
        gp.AddArc(left, top + iheight - radius, radius, radius, 90, 90);
        gp.AddLine(left, top + iheight - radius, left, top + radius);
        gp.AddArc(left, top, radius, radius, 180, 90);
        gp.CloseFigure();
        return gp;
      }

      private class GridColorTable : ProfessionalColorTable
      {
        public GridColorTable()
        {
          UseSystemColors = true;
        }

        /// <summary>
        /// Both the checked-button highlight and the selected-button border take the
        /// selected-button highlight colour from the system-colour table.
        /// </summary>
        public override Color ButtonCheckedHighlight
        {
          get { return base.ButtonSelectedHighlight; }
        }

        public override Color ButtonSelectedBorder
        {
          get { return base.ButtonSelectedHighlight; }
        }
      }
    }
  }
}
