/*
 * Extends a localizable property grid with Copy, Paste and Expand Options toolbar buttons, and
 * hides properties marked with NonEssentialAttribute until the user expands them. Setting
 * LocalizableSelectedObject wraps each selected object in a BaseTypeDescriptor that keeps a
 * reference back to this grid. When the grid asks that wrapper for properties, the wrapper reads
 * IsExpanded, which is simply the checked state of the expand button. Copy and Paste only raise
 * events for the host, then Refresh the grid so it re-reads values and the property list. A custom
 * renderer clips button backgrounds to rounded rectangles and shows the expand button's label in
 * bold.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataTransformationServices.Controls;


namespace WelreRio.SqlServer.SSIS
{
	internal sealed class BasePropertyGrid : LocalizablePropertyGrid
    {
		/// <summary>
		/// ExpandOptionsText is both the expand button's label and the text the renderer matches to
		/// make that label bold, so changing it here keeps the two in step.
		/// </summary>
		private static class Consts
		{
			public const string ExpandOptionsText = "Expand Options";
		}

        /// <summary>
        /// Subscribers to ExtendOnPaste all receive the same args object, and any of them may set
        /// ShouldExtend to true to switch the grid into expanded mode after a paste.
        /// </summary>
        public delegate void ExtendOnPasteHandler(object sender, ExtendOnPasteArgs e);

        public sealed class ExtendOnPasteArgs : EventArgs
        {
            /// <summary>
            /// Starts false. The paste handler reads it only after every ExtendOnPaste subscriber
            /// has run, so the last value written by a subscriber decides the outcome.
            /// </summary>
            private bool _shouldExtend;

            public ExtendOnPasteArgs()
            {
            }

            public bool ShouldExtend
            {
                get { return _shouldExtend; }
                set { _shouldExtend = value; }
            }
        }

        /// <summary>
        /// Wraps one selected object so that the grid's property query passes through the
        /// non-essential filter. Because the class lists ICustomTypeDescriptor again, the interface
        /// maps to the new GetProperties and GetPropertyOwner declared here, not to the base class
        /// versions.
        /// </summary>
        private sealed class BaseTypeDescriptor : DTSLocalizableTypeDescriptor, ICustomTypeDescriptor
        {
            private BasePropertyGrid _grid;

            public BaseTypeDescriptor(object selectedObject, Attribute[] baseAttributes) : base(selectedObject, baseAttributes)
            {
            }

            public BaseTypeDescriptor(object selectedObject, Attribute[] baseAttributes, string originalLocName, string originalLocDescription) : base(selectedObject, baseAttributes, originalLocName, originalLocDescription)
            {
            }

            /// <summary>
            /// Must be called before the grid asks for properties, because GetProperties reads
            /// _grid.IsExpanded.
            /// </summary>
            public void SetGrid(BasePropertyGrid grid)
            {
                _grid = grid;
            }

            public new PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection properties = base.GetProperties(attributes);
                // When the grid is expanded, the base list is returned unchanged, so every
                // property is shown.
                if (_grid.IsExpanded)
                {
                    return properties;
                }

                // When collapsed, only descriptors without NonEssentialAttribute are kept. For
                // example, five properties with two marked non-essential give a collection of
                // three, in their original order.
                ArrayList result = new ArrayList();
                Type nonEssential = typeof(NonEssentialAttribute);
                foreach (PropertyDescriptor property in properties)
                {
                    if (property.Attributes[nonEssential] == null)
                    {
                        result.Add(property);
                    }
                }

                return new PropertyDescriptorCollection((PropertyDescriptor[])result.ToArray(typeof(PropertyDescriptor)));
            }

            /// <summary>
            /// Tells the grid which object actually owns a property. If the wrapped object
            /// describes itself, its own answer is used; otherwise the wrapped object is returned.
            /// Either way, edits go to the wrapped object and not to this wrapper.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor descriptor)
            {
                object owner = null;
                if (SelectedObject is ICustomTypeDescriptor)
                {
                    owner = ((ICustomTypeDescriptor)SelectedObject).GetPropertyOwner(descriptor);
                }
                else
                {
                    owner = SelectedObject;
                }

                return owner;
            }            
        }        
        
        /// <summary>
        /// Draws the toolbar with system colors, rounded button backgrounds and a bold label on the
        /// expand button.
        /// </summary>
        private sealed class GridStripRenderer : ToolStripProfessionalRenderer
        {
            public GridStripRenderer() : base(new GridColorTable())
            {
            }

            protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
            {
                // The clip limits the base renderer's background painting to the rounded path. The
                // finally block resets the clip so later items paint unclipped, even if the base
                // renderer throws.
                using (GraphicsPath path = GetRoundRectagle(e.Item.Bounds))
                {
                    e.Graphics.SetClip(path);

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
                // The match is by label text, so any other item given the same text would also be
                // drawn bold.
                if (e.Item.Text == Consts.ExpandOptionsText)
                {
                    e.TextFont = new Font(e.TextFont, FontStyle.Bold);
                }

                base.OnRenderItemText(e);
            }

            /// <summary>
            /// Builds a closed rounded rectangle from four lines and four 90-degree arcs with a
            /// 7-pixel diameter. The left edge comes from the 2-pixel margin, and the height is
            /// bounds.Height minus bounds.Y. For example, bounds at Y 0 with width 50 and height 20
            /// give a path from x 2 to x 50 and from y 0 to y 20.
            /// </summary>
            private GraphicsPath GetRoundRectagle(Rectangle bounds)
            {
                int diameter = 7;
                float margin = 2f;
                float y = bounds.Y;
                float x = margin;
                float width = bounds.Width - margin;
                float height = bounds.Height - y;

                GraphicsPath path = new GraphicsPath();
                path.AddLine(x + diameter, y, x + width - diameter, y);
                path.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
                
                path.AddLine(x + width, y + diameter, x + width, y + height - diameter);
                path.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 0, 90);
                
                path.AddLine(x + width - diameter, y + height, x + diameter, y + height);
                path.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);

                path.AddLine(x, y + height - diameter, x, y + diameter);
                path.AddArc(x, y, diameter, diameter, 180, 90);

                path.CloseFigure();

                return path;
            }

            /// <summary>
            /// Uses system colors and returns the selected-highlight color for both the checked
            /// highlight and the selected border.
            /// </summary>
            private sealed class GridColorTable : ProfessionalColorTable
            {
                public GridColorTable()
                {
                    UseSystemColors = true;
                }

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

        /// <summary>
        /// OnPaste fires before ExtendOnPaste, and both fire only from the Paste button's click
        /// handler.
        /// </summary>
        public event ExtendOnPasteHandler ExtendOnPaste;        
        public event EventHandler OnCopy;        
        public event EventHandler OnPaste;		

        /// <summary>
        /// The expand button's Checked state is the grid's only record of expanded mode; IsExpanded
        /// reads it directly.
        /// </summary>
        private ToolStripButton _expandOptionsButton;
        private ToolStripButton _copyButton;
        private ToolStripButton _pasteButton;        
        private ToolStrip _toolStrip;        

		/// <summary>
		/// The buttons are created before the tool strip is looked up, because the strip's Layout
		/// handler adds them. Copy and Paste start hidden until ShowCopyPasteOptions is set.
		/// </summary>
		public BasePropertyGrid()
		{
			_expandOptionsButton = new ToolStripButton();
			_expandOptionsButton.Text = Consts.ExpandOptionsText;
			_expandOptionsButton.AutoToolTip = false;
			_expandOptionsButton.ToolTipText = "Expands or collapses the extra configuration options from the grid below";
			_expandOptionsButton.Alignment = ToolStripItemAlignment.Right;
			_expandOptionsButton.Image = Properties.Resources.expand.ToBitmap();
			_expandOptionsButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			_expandOptionsButton.Click += ExpandOptionsClick;

			_copyButton = new ToolStripButton();
			_copyButton.Text = "Copy";
			_copyButton.ToolTipText = "Copies the component configuration from the grid below";
			_copyButton.AutoToolTip = false;
			_copyButton.Alignment = ToolStripItemAlignment.Right;
			_copyButton.Image = Properties.Resources.copy;
			_copyButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			_copyButton.Click += CopyClick;
			_copyButton.Visible = false;

			_pasteButton = new ToolStripButton();
			_pasteButton.Text = "Paste";
			_pasteButton.ToolTipText = "Pastes the component configuration to the grid below, overriding the existing values";
			_pasteButton.AutoToolTip = false;
			_pasteButton.Alignment = ToolStripItemAlignment.Right;
			_pasteButton.Image = Properties.Resources.paste;
			_pasteButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			// OnPaste runs first, then ExtendOnPaste decides whether to expand. This handler can
			// only switch expanded mode on, never off. Refresh makes the grid ask for properties
			// again, so any newly visible non-essential properties appear.
			_pasteButton.Click += delegate(object sender, EventArgs args)
			{
				if (OnPaste != null)
				{
					OnPaste(sender, args);
				}

				ExtendOnPasteArgs eArgs = new ExtendOnPasteArgs();
				eArgs.ShouldExtend = false;

				if (ExtendOnPaste != null)
				{                
					ExtendOnPaste(sender, eArgs);
				}
				
				if (eArgs.ShouldExtend)
				{
					_expandOptionsButton.Checked = true;
				}
				
				Refresh();
			};
			_pasteButton.Visible = false;

			// FindToolStrip returns the first ToolStrip among the grid's child controls. The
			// constructor uses that result directly, so the grid must contain one.
			_toolStrip = FindToolStrip();
			_toolStrip.Layout += delegate
			{
				// On a layout pass where the strip holds exactly five items, those items are
				// hidden and the three buttons are appended. The count then becomes eight, so this
				// block does not run again unless items are removed. The order of the Add calls,
				// combined with right alignment, decides where each button lands.
				if (_toolStrip.Items.Count == 5) // Fix for Toolbar buttons reordering on expand/collapse group
				{
					foreach (var item in _toolStrip.Items)
					{
						((ToolStripItem)item).Visible = false;
					}

					_toolStrip.Items.Add(_pasteButton);
					_toolStrip.Items.Add(_copyButton);
					_toolStrip.Items.Add(_expandOptionsButton);
				}
			};
			_toolStrip.Renderer = new GridStripRenderer();
		}

        /// <summary>
        /// Hides the base property of the same name. The setter wraps each value in a
        /// BaseTypeDescriptor tied to this grid so the filter applies: null clears the selection,
        /// an array becomes a multi-selection with one wrapper per element, and any other value
        /// becomes a single wrapper.
        /// </summary>
        [Browsable(false)]
        public object LocalizableSelectedObject
        {
            get
            {
                return base.LocalizableSelectedObject;
            }
            set
            {
                if (value == null)
                {
                    base.SelectedObject = null;
                }
                else if (value is Array)
                {
                    Array selectedObjects = (Array)value;
                    ArrayList wrappedObjects = new ArrayList(selectedObjects.GetLength(0));
                    foreach (object selectedObject in selectedObjects)
                    {
                        BaseTypeDescriptor newDescriptor = new BaseTypeDescriptor(selectedObject, null);
                        newDescriptor.SetGrid(this);
                        wrappedObjects.Add(newDescriptor);
                    }
                    base.SelectedObjects = wrappedObjects.ToArray();
                }
                else
                {
                    BaseTypeDescriptor newDescriptor = new BaseTypeDescriptor(value, null);
                    newDescriptor.SetGrid(this);
                    base.SelectedObject = newDescriptor;
                }
            }
        }

        [Browsable(false)]
        public bool IsExpanded
        {
            get
            {
                return _expandOptionsButton.Checked;
            }
        }

        [Browsable(false)]
        public bool ShowExpandOptions
        {
			get
			{
				return _expandOptionsButton.Visible;
			}

            set
            {
				_expandOptionsButton.Visible = value;
            }
        }        

        /// <summary>
        /// The getter reports only the Copy button's visibility. The setter changes both buttons
        /// together, so they stay in step as long as they are only set through this property.
        /// </summary>
        [Browsable(false)]
        public bool ShowCopyPasteOptions
        {
            get
            {
                return _copyButton.Visible;
            }
            set
            {
				_copyButton.Visible = value;
				_pasteButton.Visible = value;
            }
        }

        private ToolStrip FindToolStrip()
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
        /// Toggling Checked flips IsExpanded. Refresh then makes the grid query the wrappers again,
        /// so non-essential properties appear or disappear.
        /// </summary>
        private void ExpandOptionsClick(object sender, EventArgs e)
		{
			_expandOptionsButton.Checked = !_expandOptionsButton.Checked;
			Refresh();
		}

		/// <summary>
		/// Only raises OnCopy for the host to handle; the grid itself copies nothing, then it
		/// redraws.
		/// </summary>
		private void CopyClick(object sender, EventArgs e)
        {
            if (OnCopy != null)
            {
                OnCopy(sender, e);
            }

            Refresh();
        }
    }
}
