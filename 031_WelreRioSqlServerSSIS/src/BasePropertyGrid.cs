/*
 * Extends the SQL Server localizable property grid with a toolbar that holds Expand Options, Copy
 * and Paste buttons, drawn by a renderer that gives buttons rounded backgrounds. Objects assigned
 * through LocalizableSelectedObject are wrapped in BaseTypeDescriptor instances that keep a
 * reference back to the grid. Each property query then checks the expand button's Checked state
 * and, while it is off, hides properties tagged NonEssentialAttribute. Clicking the expand button
 * flips that state and calls Refresh, so the grid asks for the list again. Copy and Paste only
 * raise events for the host to handle, and after a paste ExtendOnPaste subscribers may switch the
 * grid into expanded mode.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Reflection;


    //
    // From Microsoft.DataTransformationServices.Controls.dll, which is a part of SQL Server
    //
    using DTSLocalizablePropertyGrid = Microsoft.DataTransformationServices.Controls.LocalizablePropertyGrid;
    using DTSLocalizableTypeDescriptor = Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor;
    
    using WelreRio.SqlServer.SSIS.Attributes;

    internal sealed class BasePropertyGrid : DTSLocalizablePropertyGrid
    {
        /// <summary>
        /// Listing ICustomTypeDescriptor again re-implements the interface, so grid calls made
        /// through it reach the public GetProperties and GetPropertyOwner declared here rather than
        /// the base versions.
        /// </summary>
        private sealed class BaseTypeDescriptor : DTSLocalizableTypeDescriptor, ICustomTypeDescriptor
        {
            private BasePropertyGrid m_grid;

            public BaseTypeDescriptor(object objectDescriptor, Attribute[] defaultAttributes)
                : base(objectDescriptor, defaultAttributes) { }

            public BaseTypeDescriptor(object obj, Attribute[] defaultAttributes, string cultureName, string defaultCultureName)
                : base(obj, defaultAttributes, cultureName, defaultCultureName) { }

            /// <summary>
            /// Must be called before the grid asks for properties, because GetProperties reads
            /// m_grid directly; LocalizableSelectedObject does this for each descriptor it creates.
            /// </summary>
            public void SetGrid(BasePropertyGrid grid)
            {
                m_grid = grid;
            }

            /// <summary>
            /// Returns the base collection unchanged while the grid is expanded; otherwise keeps
            /// only the properties without NonEssentialAttribute, in their original order. For
            /// example, with five properties of which two carry the attribute, the collapsed grid
            /// shows three.
            /// </summary>
            public new PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection pdc = base.GetProperties(attributes);

                if (m_grid.IsExpanded)
                    return pdc;

                ArrayList properties = new ArrayList();
                Type type = typeof(NonEssentialAttribute);
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (pd.Attributes[type] == null)
                        properties.Add(pd);
                }

                return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
            }

            /// <summary>
            /// Passes the lookup on to SelectedObject when that object is itself a custom
            /// descriptor, so the object that really owns the property is reported; any other
            /// object is reported as its own owner.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                object owner = null;
                if (SelectedObject is ICustomTypeDescriptor)
                    owner = ((ICustomTypeDescriptor)SelectedObject).GetPropertyOwner(pd);
                else
                    owner = SelectedObject;
                return owner;
            }
        }

        private sealed class GridStripRenderer : ToolStripProfessionalRenderer
        {
            public GridStripRenderer() : base(new GridColorTable()) { }

            protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
            {
                // Clipping to the rounded path makes the base renderer paint the button background
                // only inside the rounded shape; ResetClip runs in finally so later items are
                // drawn unclipped even if the base call throws.
                using (GraphicsPath graphicsPath = GetRoundedRectanglePath(e.Item.Bounds))
                {
                    e.Graphics.SetClip(graphicsPath);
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

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                // The match is by text, so the bold style holds only while the button text and
                // this check both use Consts.ExpandOptionsText.
                if (e.Item.Text == Consts.ExpandOptionsText)
                {
                    // Make the text bold.
                    e.TextFont = new Font(e.TextFont, FontStyle.Bold);
                }

                base.OnRenderItemText(e);
            }

            /// <summary>
            /// Builds a closed outline of four straight edges joined by 90 degree arcs of 7 pixel
            /// diameter, drawn clockwise from the top edge. For bounds with Y 0, Width 100 and
            /// Height 25 this gives x 2, width 98 and height 25, so the top edge runs from 9 to 93
            /// and the top-right arc covers 93 to 100.
            /// </summary>
            private GraphicsPath GetRoundedRectanglePath(Rectangle rect)
            {
                // The diameter of the round corner.
                int diameter = 7;

                // The margin to draw the button round rectangle.
                float margin = 2;

                // The x of the button round rectangle.
                float x = margin;

                // The y of the button round rectangle.
                float y = rect.Y;

                // The width of the button round rectangle.
                float width = rect.Width - margin;

                // The height of the button round rectangle.
                float height = rect.Height - y;

                GraphicsPath roundedRect = new GraphicsPath();
                roundedRect.AddLine(x + diameter, y, x + width - diameter, y);
                roundedRect.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
                roundedRect.AddLine(x + width, y + diameter, x + width, y + height - diameter);
                roundedRect.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 0, 90);
                roundedRect.AddLine(x + width - diameter, y + height, x + diameter, y + height);
                roundedRect.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);
                roundedRect.AddLine(x, y + height - diameter, x, y + diameter);
                roundedRect.AddArc(x, y, diameter, diameter, 180, 90);
                roundedRect.CloseFigure();

                return roundedRect;
            }

            private sealed class GridColorTable : ProfessionalColorTable
            {
                public GridColorTable()
                {
                    // Handle inner and outer borders
                    UseSystemColors = true;
                }

                /// <summary>
                /// Checked buttons and the border of selected buttons both use the
                /// selected-highlight colour.
                /// </summary>
                public override Color ButtonCheckedHighlight
                {
                    get { return ButtonSelectedHighlight; }
                }

                public override Color ButtonSelectedBorder
                {
                    get { return ButtonSelectedHighlight; }
                }
            }
        }

        private static class Consts
        {
            public const string ExpandOptionsText = "Expand Options";
        }

        /// <summary>
        /// Carries the answer back from ExtendOnPaste subscribers. The same instance goes to every
        /// subscriber, so a later handler can overwrite what an earlier one set.
        /// </summary>
        public sealed class ExtendOnPasteArgs : EventArgs
        {
            private bool _should_extend;

            public ExtendOnPasteArgs()
                : base()
            {
            }

            public bool ShouldExtend
            {
                get { return _should_extend; }
                set { _should_extend = value; }
            }
        }

        public delegate void ExtendOnPasteHandler(object sender, ExtendOnPasteArgs e);

        private ExtendOnPasteHandler m_extend_on_paste;

        private EventHandler m_oncopy;
        private EventHandler m_onpaste;

        private ToolStripButton m_showExpandOptionsButton;
        private ToolStripButton m_copyButton;
        private ToolStripButton m_pasteButton;

        private ToolStrip m_toolStrip;

        /// <summary>
        /// The custom accessors keep the handlers in private fields, so the click handlers can test
        /// for subscribers and invoke them directly.
        /// </summary>
        public event ExtendOnPasteHandler ExtendOnPaste
        {
            add { m_extend_on_paste = (ExtendOnPasteHandler)Delegate.Combine(m_extend_on_paste, value); }
            remove { m_extend_on_paste = (ExtendOnPasteHandler)Delegate.Remove(m_extend_on_paste, value); }
        }

        public event EventHandler OnCopy
        {
            add { m_oncopy = (EventHandler) Delegate.Combine(m_oncopy, value); }
            remove { m_oncopy = (EventHandler) Delegate.Remove(m_oncopy, value); }
        }

        public event EventHandler OnPaste
        {
            add { m_onpaste = (EventHandler) Delegate.Combine(m_onpaste, value); }
            remove { m_onpaste = (EventHandler) Delegate.Remove(m_onpaste, value); }
        }

        public BasePropertyGrid()
            : base()
        {
            // This button's Checked state is the grid's expanded flag, as read by IsExpanded. Each
            // click flips it, and Refresh makes the descriptors rebuild the property list.
            m_showExpandOptionsButton = new ToolStripButton();
            m_showExpandOptionsButton.Text = Consts.ExpandOptionsText;
            m_showExpandOptionsButton.AutoToolTip = false;
            m_showExpandOptionsButton.ToolTipText = "Show expanded propery list";
            m_showExpandOptionsButton.Alignment = ToolStripItemAlignment.Right;
            m_showExpandOptionsButton.Image = Properties.Resources.expand.ToBitmap();
            m_showExpandOptionsButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            m_showExpandOptionsButton.Click += delegate(object s, EventArgs a)
            {
                m_showExpandOptionsButton.Checked = !m_showExpandOptionsButton.Checked;
                Refresh();
            };

            m_copyButton = new ToolStripButton();
            m_copyButton.Text = "&Copy";
            m_copyButton.ToolTipText = "Copy selected element properties to clipboard";
            m_copyButton.AutoToolTip = false;
            m_copyButton.Alignment = ToolStripItemAlignment.Right;
            m_copyButton.Image = Properties.Resources.copy;
            m_copyButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            m_copyButton.Click += new EventHandler(copyButton_Click);
            // Copy and Paste start hidden; ShowCopyPasteOptions shows or hides the pair together.
            m_copyButton.Visible = false;

            m_pasteButton = new ToolStripButton();
            m_pasteButton.Text = "&Paste";
            m_pasteButton.ToolTipText = "Paste copied element properties from clipboard";
            m_pasteButton.AutoToolTip = false;
            m_pasteButton.Alignment = ToolStripItemAlignment.Right;
            m_pasteButton.Image = Properties.Resources.paste;
            m_pasteButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            m_pasteButton.Click += new EventHandler(pasteButton_Click);
            m_pasteButton.Visible = false;

            // Relies on the base grid already having a ToolStrip child; that strip's Layout event
            // is where the custom buttons are inserted.
            m_toolStrip = getToolStrip();
            m_toolStrip.Layout += new LayoutEventHandler(PropertyGrid_Layout);
            m_toolStrip.Renderer = new GridStripRenderer();
        }

        /// <summary>
        /// Runs on every layout of the strip but acts only when the strip holds exactly five items.
        /// It then hides those items and appends Paste, Copy and Expand Options. After that the
        /// strip holds eight items, so later layouts leave it unchanged.
        /// </summary>
        void PropertyGrid_Layout(object sender, LayoutEventArgs e)
        {
            if (m_toolStrip.Items.Count == 5)
            {
                foreach (object item in m_toolStrip.Items)
                    ((ToolStripItem)item).Visible = false;

                m_toolStrip.Items.Add(m_pasteButton);
                m_toolStrip.Items.Add(m_copyButton);
                m_toolStrip.Items.Add(m_showExpandOptionsButton);
            }
        }

        [Browsable(false)]
        public new Object LocalizableSelectedObject
        {
            // Null clears the selection. An array becomes a multi-selection with one descriptor
            // per element, and any other value becomes a single wrapped selection. Each wrapper is
            // tied to this grid so it can read IsExpanded, and its default attributes are passed
            // as null.
            set
            {
                if (value == null)
                    SelectedObject = null;
                else if (value is Array)
                {
                    Array selobjs = (Array)value;
                    ArrayList btds = new ArrayList(selobjs.GetLength(0));
                    foreach (Object selobj in selobjs)
                    {
                        BaseTypeDescriptor btd = new BaseTypeDescriptor(selobj, null);
                        btd.SetGrid(this);
                        btds.Add(btd);
                    }
                    SelectedObjects = btds.ToArray();
                }
                else
                {
                    BaseTypeDescriptor btd = new BaseTypeDescriptor(value, null);
                    btd.SetGrid(this);
                    SelectedObject = btd;
                }
            }
            get { return base.LocalizableSelectedObject; }
        }

        [Browsable(false)]
        public bool IsExpanded
        {
            get { return m_showExpandOptionsButton.Checked; }
        }

        [Browsable(false)]
        public bool ShowExpandOptions
        {
            get { return m_showExpandOptionsButton.Visible; }
            set { m_showExpandOptionsButton.Visible = value; }
        }

        [Browsable(false)]
        public bool ShowCopyPasteOptions
        {
            // The getter reports only the copy button, while the setter keeps both buttons in
            // step, so the two agree whenever they are changed through this property.
            get { return m_copyButton.Visible; }
            set { m_copyButton.Visible = value; m_pasteButton.Visible = value; }
        }

        /// <summary>
        /// Returns the first ToolStrip among the grid's direct child controls, or null when there
        /// is none.
        /// </summary>
        private ToolStrip getToolStrip()
        {
            ToolStrip toolStrip = null;
            foreach (Control control in Controls)
            {
                if (control is ToolStrip)
                {
                    toolStrip = (ToolStrip)control;
                    break;
                }
            }

            return toolStrip;
        }

        /// <summary>
        /// Raises OnCopy if anyone has subscribed, then refreshes so the grid shows any changes the
        /// handler made.
        /// </summary>
        private void copyButton_Click(object sender, EventArgs e)
        {
            if (m_oncopy != null)
                m_oncopy(sender, e);

            Refresh();
        }

        /// <summary>
        /// Raises OnPaste first so the host can apply the pasted values, then asks ExtendOnPaste
        /// subscribers whether to switch to the expanded list. The flag starts false, so with no
        /// subscribers the view mode stays as it was. When the flag is set, the expand button is
        /// checked (this code never unchecks it) and Refresh queries the properties again.
        /// </summary>
        private void pasteButton_Click(object sender, EventArgs e)
        {
            if (m_onpaste != null)
                m_onpaste(sender, e);

            ExtendOnPasteArgs args = new ExtendOnPasteArgs();
            args.ShouldExtend = false;

            if (m_extend_on_paste != null)
                m_extend_on_paste(sender, args);

            if (args.ShouldExtend)
                m_showExpandOptionsButton.Checked = true;
            Refresh();
        }
    }
}
