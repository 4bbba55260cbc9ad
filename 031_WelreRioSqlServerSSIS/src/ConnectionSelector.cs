/*
 * ConnectionItem pairs a connection name with an offline flag, and its ToString returns the name
 * that the ComboBox shows when drawing normally. ConnectionSelector switches to owner drawing when
 * an offline item is loaded. It then draws offline rows in gray with an icon before the text, with
 * sizes scaled by the control height relative to 22 pixels. SelectByName picks items by a
 * case-insensitive name match.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public sealed class ConnectionItem
    {
        private string name;
        private bool isoffline;

        public ConnectionItem(string name, bool offline = false)
        {
            Name = name;
            IsOffline = offline;
        }

        public string Name { get { return name; } set { name = value; } }

        public bool IsOffline { get { return isoffline; } set { isoffline = value; } }

        public override string ToString()
        {
            return Name;
        }
    }

    public sealed class ConnectionSelector : ComboBox
    {
        public ConnectionSelector() : base() { }

        /// <summary>
        /// Loaded once and shared by every selector.
        /// </summary>
        private static readonly Image offline = Properties.Resources.Offline.ToBitmap();

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            // An index of -1, such as an empty edit area, draws only the background and focus
            // rectangle.
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                var item = (ConnectionItem)Items[e.Index];
                var selected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);
                var edit = ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit);

                var c = selected ? SystemColors.HighlightText : e.ForeColor;
                // Selected rows keep the highlight text color even when they are offline.
                if (item.IsOffline && !selected)
                    c = Color.Gray;

                // Scale is Height/22. At Height 22 the icon is 12 px and list rows are indented 2
                // px; at Height 33 the icon is 18 px and the indent is 3 px.
                var iconsize = (int)(12 * (Height / 22.0));
                var left = e.Bounds.Left;
                if (!edit)
                    left = (int)(left + 2 * (Height / 22.0));
                var top = e.Bounds.Top + (e.Bounds.Height - iconsize) / 2;
                // Text starts 2 scaled pixels left of the icon position, which is the row's left
                // edge in the list. For example, at Height 22 an offline list row has its icon at
                // x+2 and its text at x+15.
                var left1 = (int)(left - 2 * (Height / 22.0));

                if (item.IsOffline && offline != null)
                {
                    e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    // The source rectangle is one pixel larger than the image in each direction.
                    e.Graphics.DrawImage(offline, new Rectangle(left, top, iconsize, iconsize), new Rectangle(0, 0, offline.Width + 1, offline.Height + 1), GraphicsUnit.Pixel);
                    left1 += iconsize + iconsize / 4;
                }

                // Text is anchored to the bottom edge of the row.
                TextRenderer.DrawText(e.Graphics, item.Name, e.Font, new Point(left1, e.Bounds.Bottom), c, TextFormatFlags.Bottom);
            }

            base.OnDrawItem(e);
        }

        public void SetConnections(params ConnectionItem[] items)
        {
            Items.Clear();
            Items.AddRange(items);
            // Owner drawing is switched on only when some item is offline; otherwise DrawMode is
            // left as it was.
            if (items.Any(a_ => a_.IsOffline))
                DrawMode = DrawMode.OwnerDrawFixed;
        }

        public void SelectByName(string name)
        {
            foreach (ConnectionItem i in Items)
            {
                // The first match wins; with no match the current selection is left unchanged.
                if (string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    SelectedItem = i;
                    break;
                }
            }
        }

        public bool IsSelectedConnectionOffline()
        {
            // Checking SelectedIndex first avoids casting a null SelectedItem.
            return SelectedIndex >= 0 && ((ConnectionItem)SelectedItem).IsOffline;
        }
    }
}
