using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace WelreRio.SqlServer.SSIS
{
    public class DataGridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        // event
        public delegate void CheckBoxHeaderCellClickHandler(object sender,
            CheckBoxStateArgs checkBoxStateArgs);

        //event handler
        public event CheckBoxHeaderCellClickHandler CheckBoxHeaderBoxClicked;

        // Data Member
        private CheckBoxState checkBoxStateCurrentState = CheckBoxState.UncheckedNormal;
        /// <summary>
        /// Set during Paint. Clicks before the first paint compare against zeros.
        /// </summary>
        private Point checkBoxLocation;
        private Point imageLocation;
        private Size checkBoxSize;
        private string checkBoxHeaderCellAccessibleName = string.Empty;

        public DataGridViewCheckBoxHeaderCell()
        {
        }

        public DataGridViewCheckBoxHeaderCell(string accessibleName)
        {
            checkBoxHeaderCellAccessibleName = accessibleName;
        }

        /// <summary>
        /// Property Definition
        /// </summary>
        public CheckBoxState CheckBoxState
        {
            get
            {
                return checkBoxStateCurrentState;
            }
            set
            {
                // Redraws only when the state actually changes.
                if (checkBoxStateCurrentState != value)
                {
                    checkBoxStateCurrentState = value;
                    if (DataGridView != null)
                        DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary>
        /// Overidden clone() for this cell
        /// </summary>
        /// <returns>Cloned object</returns>
        public override object Clone()
        {
            DataGridViewCheckBoxHeaderCell checkBoxHeaderCell = (DataGridViewCheckBoxHeaderCell)base.Clone();
            // The accessible name is copied too, so cloned header cells keep it.
            checkBoxHeaderCell.CheckBoxState = this.CheckBoxState;
            checkBoxHeaderCell.checkBoxHeaderCellAccessibleName = this.checkBoxHeaderCellAccessibleName;
            return checkBoxHeaderCell;
        }

        /// <summary>
        /// This function will get info about the checkbox position so that we can map a 
        /// mouse click and see if it is inside the checkbox (valid interaction)
        /// </summary>
        /// <param name="graphics">GDI+ graphics used for painting</param>
        /// <param name="clipBounds">Area of the graphics to redrwa</param>
        /// <param name="cellBounds">Cell Bounds</param>
        /// <param name="rowIndex">Row Index</param>
        /// <param name="dataGridViewElementState">State of the cell</param>
        /// <param name="value">Value inside the cell - this is passed in by the grid sub system
        /// you dont have to set this "value". This value gets filled by the underlying
        /// architecture.</param>
        /// <param name="formattedValue">Formatted value if the cell had any formatting</param>
        /// <param name="errorText">Some error text</param>
        /// <param name="cellStyle">Cell style (foreColor, backColor, etc.)</param>
        /// <param name="advancedBorderStyle">Border style of the cell</param>
        /// <param name="paintParts">Which parts of the cell to paint</param>
        protected override void Paint(Graphics graphics,
                                      Rectangle clipBounds,
                                      Rectangle cellBounds,
                                      int rowIndex,
                                      DataGridViewElementStates dataGridViewElementState,
                                      object value,
                                      object formattedValue,
                                      string errorText,
                                      DataGridViewCellStyle cellStyle,
                                      DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                      DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState,
                value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts);

            // Stored so that OnMouseClick can turn cell-relative click points into grid
            // coordinates.
            checkBoxLocation = cellBounds.Location;

            checkBoxSize = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState);

            // Centres the glyph in the cell. For example, a 100-wide cell at X 10 with a 13-wide
            // glyph gives 10 + 50 - 6 = 54.
            imageLocation.X = cellBounds.Location.X + (cellBounds.Width / 2) - (checkBoxSize.Width / 2);
            imageLocation.Y = cellBounds.Location.Y + (cellBounds.Height / 2) - (checkBoxSize.Height / 2);

            CheckBoxRenderer.DrawCheckBox(graphics, imageLocation, CheckBoxState);
        }

        /// <summary>
        /// Overridden Mouse Click. If user clicks on the checkbox invoke the event callback
        /// </summary>
        /// <param name="mouseArgs">Mouse events</param>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs mouseArgs)
        {
            if (mouseArgs.Button == MouseButtons.Left &&
                CheckBoxState != CheckBoxState.UncheckedDisabled)
            {
                // The mouse position is relative to the cell, so it is offset into the same space
                // as imageLocation.
                Point checkWithOffset = new Point(mouseArgs.X + checkBoxLocation.X, mouseArgs.Y + checkBoxLocation.Y);

                // The bounds are inclusive on both edges.
                if (imageLocation.X <= checkWithOffset.X &&
                    checkWithOffset.X <= imageLocation.X + checkBoxSize.Width &&
                    imageLocation.Y <= checkWithOffset.Y &&
                    checkWithOffset.Y <= imageLocation.Y + checkBoxSize.Height)
                {
                    if (CheckBoxHeaderBoxClicked != null)
                    {
                        CheckBoxStateArgs checkBoxStateArgs = new CheckBoxStateArgs();
                        checkBoxStateArgs.CheckBoxState = this.CheckBoxState;
                        // Handlers may set a new state in the args, and that state is applied
                        // after the handler returns.
                        CheckBoxHeaderBoxClicked(this, checkBoxStateArgs);
                        this.CheckBoxState = checkBoxStateArgs.CheckBoxState;
                    }
                }
            }

            // The base click runs whether or not the checkbox was hit.
            base.OnMouseClick(mouseArgs);
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new DataGridViewCheckBoxHeaderCellAccessibleObject(this);
        }

        /// <summary>
        /// Class representing the Event argument when the event is fired.
        /// </summary>
        public class CheckBoxStateArgs : EventArgs
        {
            // Data Member
            private CheckBoxState checkBoxState;

            public CheckBoxStateArgs()
            {
            }

            /// <summary>
            /// Property Definition
            /// </summary>
            public CheckBoxState CheckBoxState
            {
                get
                {
                    return checkBoxState;
                }
                set
                {
                    checkBoxState = value;
                }
            }
        }

        protected class DataGridViewCheckBoxHeaderCellAccessibleObject : DataGridViewColumnHeaderCell.DataGridViewColumnHeaderCellAccessibleObject
        {
            private string name = string.Empty;

            public DataGridViewCheckBoxHeaderCellAccessibleObject(DataGridViewCheckBoxHeaderCell owner)
                : base(owner)
            {
                name = owner.checkBoxHeaderCellAccessibleName;
            }

            public override string Name
            {
                get
                {
                    // The custom name is placed before the standard header name.
                    return name + base.Name;
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.CheckButton;
                }
            }
        }
    }
}
