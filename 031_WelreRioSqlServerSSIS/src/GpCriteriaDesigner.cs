/*
 * Draws a criteria object graph as rows of rounded boxes and lets the user edit it in place by
 * clicking. Each paint walks the public properties of Criteria by reflection. It draws a name box,
 * then either a value box or, for complex values, a nested block to its right, and records every
 * box as a CriteriaData hit area in criteriaItems. A click commits any pending edit, finds the box
 * under the pointer and opens a drop-down list or a text box. Committing writes the value through
 * CriteriaData.SetCriteria, raises CriteriaChanged and repaints, so the hit areas match the new
 * layout.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Windows.Forms;
    using WelreRio.Dynamics.Gp;

    public class GpCriteriaDesigner : UserControl
    {
        /// <summary>
        /// Layout values passed to ItemSize on first paint, the separator used to show and parse
        /// array values, and the list entry that clears a property.
        /// </summary>
        private static class Consts
        {
            public const int Width = 150;
            public const int Height = 25;
            public const int Delta = 5;
            public const string ItemSeparator = ",";
            public const string RemoveItem = "[Remove]";
        }

        /// <summary>
        /// One clickable box. Criteria is the object that owns the property. A name box sets
        /// RemoveProperty, a value box sets PropertyInfo, and the box that adds a property sets
        /// neither. Rectangle is in client coordinates as of the last paint.
        /// </summary>
        private sealed class CriteriaData
        {
            public object Criteria;
            public string RemoveProperty;
            public PropertyInfo PropertyInfo;
            public Rectangle Rectangle;

            public CriteriaData()
            {
            }

            /// <summary>
            /// Builds the drop-down entries. An empty array makes the caller use the text box for a
            /// value box and ignore a name box. A name box offers only [Remove], and only for a
            /// string, nullable or complex property. A value box offers enum names or, for bool,
            /// True and [Remove]. The add box lists the owner's properties that are still null,
            /// sorted, so only unset properties can be added.
            /// </summary>
            public string[] GetEditList()
            {
                var ret = new string[] { };

                // Nullable wrappers are unwrapped, so an int? property is treated as int here.
                Type t = PropertyInfo != null ? GetPropertyType(PropertyInfo.PropertyType) : Criteria.GetType();

                if (!string.IsNullOrEmpty(RemoveProperty))
                {
                    PropertyInfo pi = t.GetProperty(RemoveProperty);
                    if (pi.PropertyType == typeof(string) ||
                        (pi.PropertyType.IsGenericType && pi.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) ||
                        GpObject.IsComplexType(pi.PropertyType))
                        ret = new string[] { Consts.RemoveItem };
                }
                else if (t.IsSubclassOf(typeof(Enum)))
                    ret = Enum.GetNames(t);
                else if (t == typeof(bool))
                    ret = new string[] { "True", Consts.RemoveItem };
                else if (!t.IsArray && GpObject.IsComplexType(t))
                {
                    ArrayList pns = new ArrayList();
                    foreach (PropertyInfo p in t.GetProperties())
                        if (p.GetValue(Criteria, null) == null)
                            pns.Add(p.Name);
                    pns.Sort();
                    ret = (string[])pns.ToArray(typeof(string));
                }
                return ret;
            }

            /// <summary>
            /// Text shown in a value box and preloaded into the text box. Arrays are joined with
            /// the separator: an int array holding 1, 2 and 3 becomes "1,2,3", and an empty array
            /// becomes an empty string. Other values use ToString.
            /// </summary>
            public string GetCriteria()
            {
                if (PropertyInfo == null)
                    return string.Empty;

                object o = PropertyInfo.GetValue(Criteria, null);
                string ret = o.ToString();
                if (o is Array)
                {
                    Array l = (Array)o;
                    ret = string.Empty;
                    if (l.Length > 0)
                    {
                        ret = l.GetValue(0).ToString();
                        for (int i = 1; i < l.Length; i++)
                            ret += Consts.ItemSeparator + l.GetValue(i).ToString();
                    }
                }
                return ret;
            }

            /// <summary>
            /// Applies text from the list or text box. [Remove] on a name box sets the owner's
            /// property to null. On the add box, v is a property name: the box binds to that
            /// property and stores a default value. On a value box, v is parsed to the property's
            /// underlying type. Empty text, or text that fails to parse, leaves the property
            /// unchanged.
            /// </summary>
            public void SetCriteria(string v)
            {
                object o = null;
                if (v == Consts.RemoveItem && !string.IsNullOrEmpty(RemoveProperty))
                {
                    PropertyInfo pi = Criteria.GetType().GetProperty(RemoveProperty);
                    pi.SetValue(Criteria, null, null);
                }
                else
                {
                    if (PropertyInfo == null)
                    {
                        PropertyInfo = Criteria.GetType().GetProperty(v);
                        PropertyInfo.SetValue(Criteria, GetDefaultValue(), null);
                        return;
                    }

                    Type t = GetPropertyType(PropertyInfo.PropertyType);

                    if (string.IsNullOrEmpty(v))
                        return;
                    else if (t.IsSubclassOf(typeof(Enum)))
                        o = Enum.Parse(t, v);
                    else if (t == typeof(Guid))
                    {
                        try
                        {
                            o = new Guid(v);
                        }
                        catch
                        {
                            return;
                        }
                    }
                    else if (t.IsArray)
                    {
                        // Items are split on the separator and trimmed, so "1, 2" for an int array
                        // gives the elements 1 and 2. A single element that fails to convert
                        // discards the whole array.
                        string[] vs = v.Split(new string[] { Consts.ItemSeparator }, StringSplitOptions.None);

                        int l = vs.Length;
                        // The array type's constructor that takes a length creates an array of
                        // exactly vs.Length elements.
                        IList a = (IList)t.GetConstructor(new Type[] { typeof(int) }).Invoke(new object[] { l });
                        // Elements of nullable type are converted to their underlying type.
                        Type et = GetPropertyType(t.GetElementType());

                        try
                        {
                            for (int i = 0; i < l; i++)
                                if (et.IsSubclassOf(typeof(Enum)))
                                    a[i] = Enum.Parse(et, vs[i].Trim());
                                else
                                    a[i] = Convert.ChangeType(vs[i].Trim(), et);
                        }
                        catch
                        {
                            return;
                        }

                        o = a;
                    }
                    else
                    {
                        try
                        {
                            o = Convert.ChangeType(v, t);
                        }
                        catch
                        {
                            return;
                        }
                    }

                    PropertyInfo.SetValue(Criteria, o, null);
                }
            }

            /// <summary>
            /// Returns T for Nullable&lt;T&gt; and the type itself otherwise.
            /// </summary>
            public static Type GetPropertyType(Type pt)
            {
                Type et = pt;
                if (et.IsGenericType && et.GetGenericTypeDefinition() == typeof(Nullable<>))
                    et = Nullable.GetUnderlyingType(et);
                return et;
            }

            /// <summary>
            /// Value stored when a property is added. By type it is an empty string, false, a
            /// DateTime of zero ticks or an empty Guid. An enum gets its first declared name, an
            /// array is empty, and a complex type gets a new instance from its parameterless
            /// constructor. Anything else gets "0" converted to the type, such as 0 for int.
            /// </summary>
            private object GetDefaultValue()
            {
                Type et = GetPropertyType(PropertyInfo.PropertyType);
                object o = null;
                if (et == typeof(string))
                    o = string.Empty;
                else if (et == typeof(bool))
                    o = false;
                else if (et == typeof(DateTime))
                    o = new DateTime(0);
                else if (et == typeof(Guid))
                    o = Guid.Empty;
                else if (et.IsSubclassOf(typeof(Enum)))
                    o = Enum.Parse(et, Enum.GetNames(et)[0]);
                else if (et.IsArray)
                    o = et.GetConstructor(new Type[] { typeof(int) }).Invoke(new object[] { 0 });
                else if (GpObject.IsComplexType(et))
                    o = et.GetConstructor(new Type[] { }).Invoke(new object[] { });
                else
                    o = Convert.ChangeType("0", et);
                return o;
            }
        }

        /// <summary>
        /// List box shown inside the popup. With IntegralHeight off it can take any height the
        /// popup gives it. Each message goes to the parent Popup's ProcessResizing first, and one
        /// for which it returns true skips the list box's own handling.
        /// </summary>
        private sealed class ResizableLB : ListBox
        {
            public ResizableLB()
            {
                this.DoubleBuffered = true;
                this.ResizeRedraw = true;
                this.IntegralHeight = false;
            }

            protected override void WndProc(ref Message m)
            {
                if ((this.Parent as Popup).ProcessResizing(ref m))
                    return;

                base.WndProc(ref m);
            }
        }

        private EventHandler onCriteriaChanged;
        private object criteria;
        /// <summary>
        /// Hit areas of the boxes in drawing order, rebuilt on every paint; null until the first
        /// paint.
        /// </summary>
        private ArrayList criteriaItems;
        private Pen forePen;
        private Brush foreBrush;
        private Brush shadowBrush;
        private StringFormat sfmt;
        /// <summary>
        /// Box whose list or text box is open, or null when no edit is pending.
        /// </summary>
        private CriteriaData activeCD;
        private Popup listPopup;
        private ItemSize itemSize;
        private System.ComponentModel.IContainer components;
        private TextBox editTextBox;

        public GpCriteriaDesigner()
        {
            InitializeComponent();
            // User painting with double buffering; OnPaint draws everything.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);

            ListBox lb = new ResizableLB();
            lb.SelectedIndexChanged += new EventHandler(OnLBSelectedIndexChanged);
            lb.LostFocus += new EventHandler(OnLBLostFocus);

            listPopup = new Popup(lb);
            listPopup.Resizable = true;

            forePen = new Pen(ForeColor);
            foreBrush = new SolidBrush(ForeColor);
            shadowBrush = new SolidBrush(Color.LightGray);

            sfmt = new StringFormat();
            sfmt.LineAlignment = StringAlignment.Center;
            sfmt.Alignment = StringAlignment.Center;
        }

        /// <summary>
        /// Adds and removes handlers with a compare-and-swap loop. If another thread changed
        /// onCriteriaChanged between the read and the swap, CompareExchange returns the newer
        /// delegate and the loop retries with it, so no handler is lost.
        /// </summary>
        public event EventHandler CriteriaChanged
        {
            add
            {
                EventHandler onCriteriaChangedDelegate = onCriteriaChanged;
                EventHandler newValue;
                do
                {
                    newValue = onCriteriaChangedDelegate;
                    EventHandler combinedValue = (EventHandler)Delegate.Combine(newValue, value);
                    onCriteriaChangedDelegate = System.Threading.Interlocked.CompareExchange(ref onCriteriaChanged, combinedValue, newValue);
                } while (onCriteriaChangedDelegate != newValue);
            }
            remove
            {
                EventHandler onCriteriaChangedDelegate = onCriteriaChanged;
                EventHandler newValue;
                do
                {
                    newValue = onCriteriaChangedDelegate;
                    EventHandler combinedValue = (EventHandler)Delegate.Remove(newValue, value);
                    onCriteriaChangedDelegate = System.Threading.Interlocked.CompareExchange(ref onCriteriaChanged, combinedValue, newValue);
                } while (onCriteriaChangedDelegate != newValue);
            }
        }

        /// <summary>
        /// Also disposes the popup and the drawing objects made in the constructor, which are not
        /// held in components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                listPopup.Dispose();
                forePen.Dispose();
                foreBrush.Dispose();
                shadowBrush.Dispose();
                sfmt.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Painting also rebuilds criteriaItems, so hit-testing in OnMouseClick uses the layout
        /// last drawn.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (itemSize == null)
                itemSize = new ItemSize(this, Consts.Width, Consts.Height, Consts.Delta);

            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Starting at AutoScrollPosition, which is negative when scrolled, puts boxes and
            // their hit rectangles in client coordinates, the same ones mouse events use.
            Point p = new Point(AutoScrollPosition.X, AutoScrollPosition.Y);
            criteriaItems = new ArrayList();
            if (criteria != null)
                DrawCriteria(e.Graphics, criteria, ref p);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Repaints on each move so the hover highlight in DrawCriteriaItem follows the
            // pointer.
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // Commits the edit that is open. That raises CriteriaChanged and repaints
            // synchronously, so criteriaItems reflects the new layout before this click is
            // hit-tested.
            TryUpdateCriteriaItem();

            Point p = new Point(e.X, e.Y);

            activeCD = FindCriteriaItem(p);

            if (activeCD == null)
                return;

            // The popup matches the box width and can be resized no narrower than that and no
            // lower than 50.
            listPopup.Width = activeCD.Rectangle.Width;
            listPopup.MinimumSize = new Size(listPopup.Width, 50);

            ListBox lb = (ListBox)listPopup.Content;
            lb.Items.Clear();

            editTextBox.Location = activeCD.Rectangle.Location;
            editTextBox.Size = activeCD.Rectangle.Size;

            string[] items = activeCD.GetEditList();
            if (items.Length == 0)
            {
                // An empty list on a value box means free text. On a name box it means the
                // property cannot be removed, so the click does nothing.
                if (String.IsNullOrEmpty(activeCD.RemoveProperty))
                {
                    editTextBox.Text = activeCD.GetCriteria();
                    editTextBox.Show();
                    editTextBox.Select();
                }
                else
                    activeCD = null;
            }
            else
            {
                lb.Items.AddRange(items);
                listPopup.Height = 300;
                // Popup.Show takes screen coordinates; the list opens just below the box.
                Point lp = this.PointToScreen(new Point(activeCD.Rectangle.X, activeCD.Rectangle.Bottom));
                listPopup.Show(lp);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // criteriaItems is null until the first paint.
            if (criteriaItems != null)
                AutoScrollMinSize = CalculateMinScrollSize();
        }

        #region DTS Properties
        /// <summary>
        /// Setting it raises CriteriaChanged and redraws at once. Edits made in the designer modify
        /// this same object graph in place.
        /// </summary>
        public object Criteria
        {
            get { return criteria; }
            set
            {
                criteria = value;
                OnCriteriaChanged();
            }
        }
        #endregion

        /// <summary>
        /// Lays out o starting at p and leaves p.Y on the last row used, so the caller's step to
        /// the next row moves past it. Each non-null property takes a row: a name box, then one
        /// column right either a value box or a recursive block for a complex non-array value. When
        /// any property is null, a blank box on the next row lets one be added. With none null, the
        /// final iteration's row step is undone.
        /// </summary>
        private void DrawCriteria(Graphics g, object o, ref Point p)
        {
            bool brs = false;
            CriteriaData brcd = null;
            foreach (PropertyInfo pi in o.GetType().GetProperties())
            {
                object cp = pi.GetValue(o, null);
                if (cp == null)
                    brs = true;
                else
                {
                    brcd = CreateCriteriaItem(o, p);
                    brcd.RemoveProperty = pi.Name;
                    DrawCriteriaItem(g, p, itemSize.Width, pi.Name);
                    int sp = p.X;
                    // If itemSize.Width is 150 and Delta is 5, the value column starts 155 pixels
                    // right of the name.
                    p.X += itemSize.Width + itemSize.Delta;

                    Type et = CriteriaData.GetPropertyType(pi.PropertyType);
                    if (!et.IsArray && GpObject.IsComplexType(et))
                        DrawCriteria(g, cp, ref p);
                    else
                    {
                        brcd = CreateCriteriaItem(o, p);
                        brcd.PropertyInfo = pi;
                        DrawCriteriaItem(g, p, itemSize.Width, brcd.GetCriteria());
                    }

                    // Returns to this block's column and steps one row down, past any rows the
                    // nested block used.
                    p.X = sp;
                    p.Y += itemSize.Height + itemSize.Delta;
                }
            }

            if (brs)
            {
                CriteriaData cd = CreateCriteriaItem(o, p);
                DrawCriteriaItem(g, p, itemSize.Width, string.Empty);
            }
            else
                p.Y -= itemSize.Height + itemSize.Delta;
        }

        private void OnLBSelectedIndexChanged(object sender, EventArgs e)
        {
            TryUpdateCriteriaItem();
        }

        private void OnLBLostFocus(object sender, EventArgs e)
        {
            listPopup.Hide();
        }

        private void OnTextLostFocus(object sender, EventArgs e)
        {
            TryUpdateCriteriaItem();
        }

        /// <summary>
        /// Raises the event, repaints at once so criteriaItems holds fresh rectangles, then resizes the
        /// scroll area from them.
        /// </summary>
        private void OnCriteriaChanged()
        {
            if (onCriteriaChanged != null)
                onCriteriaChanged(this, EventArgs.Empty);

            Invalidate();
            Update();

            if (criteriaItems != null)
                AutoScrollMinSize = CalculateMinScrollSize();
        }

        /// <summary>
        /// Content size is the farthest right and bottom edges plus a Delta margin. The edges are
        /// in client coordinates, so the scroll offset is subtracted: with a bottom edge of 120,
        /// Delta 5 and AutoScrollPosition.Y of -40, the height is 125 + 40 = 165.
        /// </summary>
        private Size CalculateMinScrollSize()
        {
            Size s = new Size(0, 0);
            foreach (CriteriaData cd in criteriaItems)
            {
                if (cd.Rectangle.Right > s.Width)
                    s.Width = cd.Rectangle.Right + itemSize.Delta;

                if (cd.Rectangle.Bottom > s.Height)
                    s.Height = cd.Rectangle.Bottom + itemSize.Delta;
            }
            s.Width -= AutoScrollPosition.X;
            s.Height -= AutoScrollPosition.Y;
            return s;
        }

        /// <summary>
        /// Closed path of four edges joined by 90 degree arcs, one per corner, running clockwise
        /// from the top edge.
        /// </summary>
        private GraphicsPath CreateRoundedRectangle(Rectangle rt)
        {
            int radius = 14;
            float x = rt.X;
            float y = rt.Y;
            float width = rt.Width;
            float height = rt.Height;

            GraphicsPath gp = new GraphicsPath();

            gp.AddLine(x + radius, y, x + width - radius, y);

            // Top right corner     
            gp.AddArc(x + width - radius, y, radius, radius, 270, 90);

            gp.AddLine(x + width, y + radius, x + width, y + height - radius);

            // Bottom right corner     
            gp.AddArc(x + width - radius, y + height - radius, radius, radius, 0, 90);

            gp.AddLine(x + width - radius, y + height, x + radius, y + height);

            // Bottom left corner     
            gp.AddArc(x, y + height - radius, radius, radius, 90, 90);

            gp.AddLine(x, y + height - radius, x, y + radius);

            // Top left corner     
            gp.AddArc(x, y, radius, radius, 180, 90);

            gp.CloseFigure();

            return gp;
        }

        /// <summary>
        /// Draws one box: a light gray shadow offset by (4, 3), the brush clipped to the rounded
        /// outline, the outline in the fore color, then s centered. The hover test reads the
        /// current pointer position rather than an event argument, which is why OnMouseMove
        /// invalidates.
        /// </summary>
        private void DrawCriteriaItem(Graphics g, Point p, int w, string s)
        {
            Rectangle r = CalculateCriteriaItemRectangle(p, w);
            Point lp = PointToClient(Control.MousePosition);
            bool mouseOver = r.Contains(lp.X, lp.Y);
            using (Brush b = CreateGradientBrush(r, mouseOver))
            {
                using (GraphicsPath shadowPath = CreateRoundedRectangle(new Rectangle(r.X + 4, r.Y + 3, r.Width, r.Height)))
                    g.FillPath(shadowBrush, shadowPath);
                using (GraphicsPath boxPath = CreateRoundedRectangle(r))
                {
                    g.SetClip(boxPath);
                    g.FillRectangle(b, r);
                    g.ResetClip();
                    g.DrawPath(forePen, boxPath);
                }
                g.DrawString(s, Font, foreBrush, r, sfmt);
            }
            p.X += w;
        }

        /// <summary>
        /// Solid white when hovered, otherwise a horizontal gradient fading to white; the caller
        /// disposes the brush.
        /// </summary>
        private Brush CreateGradientBrush(Rectangle r, bool mouseOver)
        {
            if (mouseOver)
                return new SolidBrush(Color.White);
            return new LinearGradientBrush(r, Color.FromArgb(210, 222, 240), Color.White, 0, true);
        }

        /// <summary>
        /// Insets by Delta on the left and top. At p (0, 0) with w 150, Height 25 and Delta 5, this
        /// gives X 5, Y 5, width 145 and height 20, leaving a Delta gap between neighbouring boxes.
        /// </summary>
        private Rectangle CalculateCriteriaItemRectangle(Point p, int w)
        {
            return new Rectangle(p.X + itemSize.Delta, p.Y + itemSize.Delta, w - itemSize.Delta, itemSize.Height - itemSize.Delta);
        }

        /// <summary>
        /// Returns the first box in drawing order whose rectangle contains p, or null for a click
        /// on empty space.
        /// </summary>
        private CriteriaData FindCriteriaItem(Point p)
        {
            CriteriaData dcd = null;

            foreach (CriteriaData cd in criteriaItems)
            {
                if (cd.Rectangle.Contains(p))
                {
                    dcd = cd;
                    break;
                }
            }

            return dcd;
        }

        /// <summary>
        /// Commits the open edit, if any. The text box is read while it is visible, otherwise the
        /// list selection; with nothing selected the edit stays open. activeCD is cleared before
        /// the text box and popup are hidden, so LostFocus handlers that call back in return at
        /// once.
        /// </summary>
        private void TryUpdateCriteriaItem()
        {
            if (activeCD == null)
                return;

            string v = string.Empty;
            if (editTextBox.Visible)
                v = editTextBox.Text;
            else
            {
                ListBox lb = (ListBox)listPopup.Content;
                if (lb.SelectedIndex == -1)
                    return;

                v = lb.Items[lb.SelectedIndex].ToString();
            }

            activeCD.SetCriteria(v);
            activeCD = null;
            editTextBox.Hide();
            listPopup.Hide();

            OnCriteriaChanged();
        }

        /// <summary>
        /// Registering here is what makes a drawn box clickable, and the order of calls in
        /// DrawCriteria is the hit-test order.
        /// </summary>
        private CriteriaData CreateCriteriaItem(object o, Point p)
        {
            CriteriaData cd = new CriteriaData();
            cd.Criteria = o;
            cd.Rectangle = CalculateCriteriaItemRectangle(p, itemSize.Width);
            criteriaItems.Add(cd);
            return cd;
        }

        /// <summary>
        /// The edit text box starts hidden and commits its value when it loses focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.editTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // editTextBox
            // 
            this.editTextBox.Location = new System.Drawing.Point(268, 126);
            this.editTextBox.Name = "t1";
            this.editTextBox.Size = new System.Drawing.Size(100, 21);
            this.editTextBox.TabIndex = 1;
            this.editTextBox.Visible = false;
            this.editTextBox.LostFocus += new System.EventHandler(this.OnTextLostFocus);
            // 
            // GpCriteriaDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.editTextBox);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "GpCriteriaDesigner";
            this.Size = new System.Drawing.Size(603, 150);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
