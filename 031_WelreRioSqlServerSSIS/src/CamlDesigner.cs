/*
 * A Windows Forms control that lets the user edit a CAML query graphically: a Where tree of
 * filters joined by And/Or, plus an ORDER BY list. The Query setter parses XML into a CamlData
 * model, OnPaint walks that model to draw rounded boxes row by row, and OnMouseClick hit-tests the
 * same layout to find the box under the cursor. That box is stored in editData and edited through
 * a popup list or an inline TextBox; the change is written back later by
 * popup_SelectedIndexChanged or CloseEdit. Every edit ends in Update, which raises QueryChanged
 * and resizes the scroll area. Painting (CreateNode, DrawOrders) and hit-testing
 * (CalculateNodeEdit, CalculateOrderEdit) repeat the same offset arithmetic, so they must be
 * changed together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
	#region CamlDesigner class

	public class CamlDesigner : System.Windows.Forms.UserControl
	{
		#region Constructor
		/// <summary>
		/// All layout widths start at zero, so UpdateDpiDependentSizes must run here before any
		/// paint or hit test. Double buffering matters because OnMouseMove repaints on every move.
		/// The icon loaded from the "imgList" resource marks each order row, and clicking it
		/// deletes that row.
		/// </summary>
		public CamlDesigner()
		{
			InitializeComponent();

			this.txtData.PreviewKeyDown += new PreviewKeyDownEventHandler(txtData_PreviewKeyDown);
			this.txtData.KeyDown += new KeyEventHandler(txtData_KeyDown);

			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint 
				| ControlStyles.OptimizedDoubleBuffer, true);

			ListBox LB = new ResizableLB();
			LB.LostFocus += new EventHandler(popup_LostFocus);
			LB.SelectedIndexChanged += new EventHandler(popup_SelectedIndexChanged);
			this.popup = new Popup(LB);
			this.popup.Resizable = true;

			this.penRect = new Pen(this.ForeColor);
			this.brText = new SolidBrush(this.ForeColor);
			this.brTextBack = new SolidBrush(Color.LightGray);
			this.sf = new StringFormat();
			this.sf.LineAlignment = StringAlignment.Center;
			this.sf.Alignment = StringAlignment.Center;

			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CamlDesigner));
			this.imageList = ((System.Drawing.Icon)(resources.GetObject("imgList")));

			UpdateDpiDependentSizes();
		}
		#endregion

		#region Dispose method
		/// <summary>
		/// Releases the popup, pen, brushes, string format and icon created in the constructor, but
		/// only on an explicit dispose.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();

				this.popup.Dispose();
				this.penRect.Dispose();
				this.brText.Dispose();
				this.brTextBack.Dispose();
				this.sf.Dispose();
				this.imageList.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Public events

		/// <summary>
		/// Raised by Update after every change to the model, including Query being set and order
		/// rows being added or removed.
		/// </summary>
		public event EventHandler QueryChanged;

		#endregion

		#region OnPaint method

		/// <summary>
		/// Drawing starts at AutoScrollPosition, which is zero or negative when scrolled, so
		/// content moves with the scrollbars. The order section is placed below the tree using the
		/// tree's row count.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			Point startPoint = new Point(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);

			CreateNode(e.Graphics, camlData.TopNode, startPoint);

			DrawOrders(e.Graphics, startPoint);
		}
		#endregion

		#region OnMouseMove method

		/// <summary>
		/// Repaints on every move so DrawCamlItem can recheck which box the cursor is over and draw
		/// its hover highlight.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			this.Invalidate();
		}
		#endregion

		#region OnMouseClick method

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);

			// The open text edit is committed before editData is replaced, because CloseEdit
			// writes the TextBox text into whatever editData currently points to.
			if (editData != null && txtData.Visible)
			{
				CloseEdit();
			}

			Point scrollPoint = new Point(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
			Point mousePoint = new Point(e.X, e.Y);

			// editData stays set after this handler returns; the popup selection handler and
			// CloseEdit read it later to know what to change.
			editData = CalculateEditData(scrollPoint, mousePoint);

			if (editData != null)
			{
				popup.Width = editData.Rectangle.Width;
				popup.MinimumSize = new Size(popup.Width, 50);
				var LB = (ListBox)popup.Content;
				LB.Items.Clear();
				txtData.Location = editData.Rectangle.Location;
				txtData.Size = editData.Rectangle.Size;

				// List-type elements fill the popup, free-text elements show txtData over the box,
				// and OrderNew/OrderDelete change the model at once. Popup height is 50 for the
				// short action and order lists and 300 for the longer ones.
				switch (editData.Element)
				{
					case EditData.ElementEdit.Filter:
						LB.Items.AddRange(Consts.ActionStrings);
						popup.Height = 50;
						break;
					case EditData.ElementEdit.Field:
					case EditData.ElementEdit.OrderField:
						// With a Fields list the name is picked from the popup; with none it is
						// typed into txtData instead.
						if (fields.Count > 0)
						{
							foreach (var field in fields)
							{
								// Each Fields entry is cast to XmlElement and read for its Name
								// attribute.
								string val = ((XmlElement)field).GetAttribute("Name", String.Empty);
								LB.Items.Add(val);
							}
							popup.Height = 300;
						}
						else
						{
							string fieldVal = String.Empty;
							switch (editData.Element)
							{
								case EditData.ElementEdit.Field:
									fieldVal = editData.Node.Field;
									break;
								case EditData.ElementEdit.OrderField:
									fieldVal = ((CamlData.OrderBy) camlData.OrdersList[editData.Order]).Field;
									break;
							}
							txtData.Text = fieldVal;
							txtData.Show();
							txtData.Select();
						}
						break;
					case EditData.ElementEdit.Expression:
						LB.Items.AddRange(Consts.ExpressionStrings);
						popup.Height = 300;
						break;
					case EditData.ElementEdit.Value:
						txtData.Text = editData.Node.Value;
						txtData.Show();
						txtData.Select();
						break;
					case EditData.ElementEdit.OrderNew:
						// A new order row has an empty field and Ascending false, so it shows as
						// "Descending".
						camlData.OrdersList.Add(new CamlData.OrderBy());
						Update();
						this.Invalidate();
						break;
					case EditData.ElementEdit.OrderDelete:
						// editData.Order is the zero-based row index set by CalculateOrderEdit.
						camlData.OrdersList.RemoveAt(editData.Order);
						Update();
						this.Invalidate();
						break;
					case EditData.ElementEdit.OrderType:
						LB.Items.AddRange(Consts.OrderStrings);
						popup.Height = 50;
						break;						
				}
				// The list stays empty for text edits and immediate actions, so the popup appears
				// only for list choices, just below the clicked box in screen coordinates.
				if (LB.Items.Count > 0)
				{
					Point p = this.PointToScreen(new Point(editData.Rectangle.X, editData.Rectangle.Bottom));

					popup.Show(p);
				}
			}
		}

		#endregion

		#region OnResize method

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Keeps the scrollable area at least as large as the content.
			Size size = GetAutoSize();
			this.AutoScrollMinSize = size;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// CAML expression for current filter set
		/// </summary>
		public string Query
		{
			get
			{
				// Produces the <Query> XML from the current model.
				return camlData.Save();
			}
			set
			{
				// Load errors are discarded, and Update still raises QueryChanged with whatever
				// the model holds afterwards.
				try
				{ camlData.Load(value); }
				catch
				{ }
				Update();
			}
		}

		/// <summary>
		/// List of available fields.
		/// </summary>
		public ArrayList Fields
		{
			get
			{
				return fields;
			}
			set
			{
				// A null value is replaced by an empty list, so the Count check in OnMouseClick
				// and the foreach in popup_SelectedIndexChanged always have a list.
				fields = value;
				if (fields == null)
				{
					fields = new ArrayList();
				}
			}
		}
		#endregion

		#region CreateNode method

		/// <summary>
		/// Draws the node's action box, then either the filter boxes to its right or both children
		/// indented by filterWidth. The first child starts on the same row and the second starts
		/// below all of the first child's rows. Example: And(Filter, Or(Filter, Filter)) puts And
		/// at column 0 row 0, the first Filter at column 1 row 0, Or at column 1 row 1, and its two
		/// Filters at column 2 rows 1 and 2. p is a struct copy, so moving it never shifts the
		/// caller's position.
		/// </summary>
		private void CreateNode(Graphics g, CamlData.Node parentNode, Point p)
		{	
			DrawCamlItem(true, g, p, filterWidth, Consts.ActionStrings[(int)parentNode.Action]);
			p.X += filterWidth;

			switch (parentNode.Action)
			{
				case CamlData.ActionTypes.Filter:
					DrawCamlItem(true, g, p, fieldWidth, parentNode.Field);
					p.X += fieldWidth;

					DrawCamlItem(true, g, p, expressionWidth, Consts.ExpressionStrings[(int)parentNode.Expression]);
					p.X += expressionWidth;

					// IsNull and IsNotNull take no value, so no value box is drawn for them.
					if (parentNode.IsValueUsed())
					{
						DrawCamlItem(true, g, p, valueWidth, parentNode.Value);
						p.X += valueWidth;
					}
					break;
				case CamlData.ActionTypes.And:
				case CamlData.ActionTypes.Or:
					CreateNode(g, parentNode.FirstNode, p);
					p.Y += GetNodeHeight(parentNode.FirstNode) * filterHeight;

					CreateNode(g, parentNode.SecondNode, p);
					break;
			}
		}
		#endregion

		#region Update method

		private void Update()
		{
			// Every change goes through this method, so listeners and the scroll size stay in step
			// with the model.
			if (QueryChanged != null)
				QueryChanged(this, EventArgs.Empty);

			var newSize = GetAutoSize();
			this.AutoScrollMinSize = newSize;
		}
		#endregion

		#region GetSize method

		/// <summary>
		/// Width allows one filterWidth of indentation per tree row, since depth never exceeds the
		/// row count, plus the three filter boxes; NodeDelta is added unscaled. Height is the tree
		/// rows, 3 pixels, orderDelta, the ORDER BY header row and one row per order. At scale 1
		/// with one filter and no orders: 25 + 3 + 20 + 25 = 73 high and 55 + 5 + 150 + 130 + 100 =
		/// 440 wide.
		/// </summary>
		private Size GetAutoSize()
		{
			var newWidth = Consts.NodeDelta + fieldWidth + expressionWidth + valueWidth;
			var nodeCnt = GetNodeHeight(camlData.TopNode);
			var newHeight = filterHeight * nodeCnt + 3 + orderDelta + filterHeight + camlData.OrdersList.Count * filterHeight;
			return new Size(filterWidth * nodeCnt + newWidth, newHeight);
		}
		#endregion

		#region GetNodeHeight method

		/// <summary>
		/// Counts the rows a subtree occupies. A filter takes 1, and And/Or takes 1 + h1 + h2 - 1 =
		/// h1 + h2, because the operator box shares its row with the first child's first row.
		/// Example: And(Filter, Filter) gives 2, and And(Filter, Or(Filter, Filter)) gives 3.
		/// </summary>
		private int GetNodeHeight(CamlData.Node node)
		{
			int rows = 1;
			switch (node.Action)
			{
				case CamlData.ActionTypes.And:
				case CamlData.ActionTypes.Or:
					int height1 = GetNodeHeight(node.FirstNode);
					int height2 = GetNodeHeight(node.SecondNode);
					rows += height1 + height2 - 1;
					break;
			}
			return rows;
		}

		#endregion

		#region GetPathRect method

		/// <summary>
		/// Builds a rounded rectangle whose corners are arcs drawn in d by d squares; GraphicsPath
		/// joins each segment to the next, giving one closed outline used for both the fill clip
		/// and the border.
		/// </summary>
		private GraphicsPath GetPathRect(Rectangle r)
		{
			int d = 14; //corner size

			//shape parameter
			float x = r.X, y = r.Y, w = r.Width, h = r.Height;

			GraphicsPath p = new GraphicsPath();
			p.AddLine(x + d, y, x + w - d, y);
			p.AddArc(x + w - d, y, d, d, 270, 90);
			p.AddLine(x + w, y + d, x + w, y + h - d);
			p.AddArc(x + w - d, y + h - d, d, d, 0, 90);
			p.AddLine(x + w - d, y + h, x + d, y + h);
			p.AddArc(x, y + h - d, d, d, 90, 90);
			p.AddLine(x, y + h - d, x, y + d);
			p.AddArc(x, y, d, d, 180, 90);
			p.CloseFigure();

			return p;
		}
		#endregion

		#region DrawCamlItem method

		/// <summary>
		/// The hover test uses the live cursor position, so the highlight follows the mouse. A
		/// shadow offset by (4, 3) is filled first, then the body is filled through a clip to the
		/// rounded path, outlined, and labelled with centered text. Tree boxes use the blue tint
		/// and order boxes the green one.
		/// </summary>
		private void DrawCamlItem(bool activeElement, Graphics g, Point p, int width, string text)
		{
			Rectangle r = GetRectangle(p, width);

			Point mousePoint = PointToClient(Control.MousePosition);

			bool isMouseOver = r.Contains(mousePoint.X, mousePoint.Y);

			using (Brush brush = activeElement ? getActiveBrush(r, isMouseOver) : getPassiveBrush(r, isMouseOver))
			{
				using (GraphicsPath pathShadow = GetPathRect(new Rectangle(r.X + 4, r.Y + 3, r.Width, r.Height)))
				{
					g.FillPath(brTextBack, pathShadow);
				}

				using (GraphicsPath path = GetPathRect(r))
				{
					g.SetClip(path);
					g.FillRectangle(brush, r);
					g.ResetClip();

					g.DrawPath(penRect, path);
				}

				g.DrawString(text, Font, brText, r, sf);
			}
			p.X += width;
		}

		private Brush getActiveBrush(Rectangle r, bool isCursorOver)
		{
			return getColoredBrush(r, isCursorOver, Color.FromArgb(210, 222, 240));
		}

		private Brush getPassiveBrush(Rectangle r, bool isCursorOver)
		{
			return getColoredBrush(r, isCursorOver, Color.FromArgb(205, 248, 182));
		}

		private Brush getColoredBrush(Rectangle r, bool isCursorOver, Color clr)
		{
			// The brush is a plain white fill when hovered, otherwise a horizontal gradient from
			// the tint to white; the using block in DrawCamlItem disposes it.
			return isCursorOver ? 
				(Brush)new SolidBrush(Color.White) : 
				(Brush)new LinearGradientBrush(r, clr, Color.White, 0.0F, true);
		}

		#endregion

		#region GetRectangle method

		/// <summary>
		/// Shifts the box right and down by elementPadding and shrinks it by the same amount,
		/// leaving a gap between neighbours placed at whole widths. At scale 1, p = (0, 0) and
		/// width 150 give (5, 5, 145, 20).
		/// </summary>
		private Rectangle GetRectangle(Point p, int width)
		{
			return new Rectangle(p.X + elementPadding, p.Y + elementPadding, width - elementPadding, filterHeight - elementPadding);
		}
		#endregion

		#region CalculateEditData method

		private EditData CalculateEditData (Point scrollPoint, Point mousePoint)
		{
			// The tree is tested first, and the order section only if no tree box was hit.
			EditData data = CalculateNodeEdit(camlData.TopNode, scrollPoint, mousePoint);
			if (data == null)
				data = CalculateOrderEdit(scrollPoint, mousePoint);
			return data;
		}

		/// <summary>
		/// Repeats CreateNode's offsets so each hit matches the box drawn at that position, and
		/// returns null when nothing under this node is hit.
		/// </summary>
		private EditData CalculateNodeEdit(CamlData.Node node, Point startPoint, Point mousePoint)
		{
			EditData data = null;

			Rectangle r = GetRectangle(startPoint, filterWidth);
			if (r.Contains(mousePoint))
			{
				data = new EditData();
				data.Element = EditData.ElementEdit.Filter;
				data.Node = node;
				data.Rectangle = r;
			}
			startPoint.X += filterWidth;

			if (data == null)
			{
				switch (node.Action)
				{
					case CamlData.ActionTypes.Filter:
						r = GetRectangle(startPoint, fieldWidth);
						if (r.Contains(mousePoint))
						{
							data = new EditData();
							data.Element = EditData.ElementEdit.Field;
							data.Node = node;
							data.Rectangle = r;
							// This break leaves the switch, skipping the remaining boxes once a
							// hit is found.
							break;
						}
						startPoint.X += fieldWidth;

						r = GetRectangle(startPoint, expressionWidth);
						if (r.Contains(mousePoint))
						{
							data = new EditData();
							data.Element = EditData.ElementEdit.Expression;
							data.Node = node;
							data.Rectangle = r;
							break;
						}
						startPoint.X += expressionWidth;

						r = GetRectangle(startPoint, valueWidth);
						if (r.Contains(mousePoint))
						{
							data = new EditData();
							data.Element = EditData.ElementEdit.Value;
							data.Node = node;
							data.Rectangle = r;
							break;
						}
						startPoint.X += valueWidth;
						break;

					case CamlData.ActionTypes.And:
					case CamlData.ActionTypes.Or:
						// The first child is tested first; the second is tested one first-child
						// height lower, as in CreateNode.
						data = CalculateNodeEdit(node.FirstNode, startPoint, mousePoint);
						if (data == null)
						{
							startPoint.Y += GetNodeHeight(node.FirstNode) * filterHeight;
							data = CalculateNodeEdit(node.SecondNode, startPoint, mousePoint);
						}
						break;
				}
			}
			return data;
		}

		/// <summary>
		/// Repeats DrawOrders' layout. The "ORDER BY:" header box acts as the add button, and each
		/// row then offers the delete icon, the field box and the ascending/descending box. The
		/// icon's hit box comes from GetRectangle, so its height is filterHeight, not the icon's
		/// height.
		/// </summary>
		private EditData CalculateOrderEdit(Point scrollPoint, Point mousePoint)
		{
			EditData data = null;

			Rectangle r;

			int startX = scrollPoint.X;
			// The same vertical start DrawOrders uses: below every tree row plus orderDelta.
			scrollPoint.Y = scrollPoint.Y + GetNodeHeight(camlData.TopNode) * filterHeight + orderDelta;

			r = GetRectangle(scrollPoint, fieldWidth);
			if (r.Contains(mousePoint))
			{
				data = new EditData();
				data.Element = EditData.ElementEdit.OrderNew;
				data.Rectangle = r;
			}
			scrollPoint.Y += filterHeight;

			if (data == null)
			{
				int cnt = camlData.OrdersList.Count;
				for (int i = 0; i < cnt; i++)
				{
					CamlData.OrderBy order = (CamlData.OrderBy) camlData.OrdersList[i];

					scrollPoint.X = startX + elementPadding;

					Point pimg = new Point(scrollPoint.X, scrollPoint.Y + imageList.Height / 2);
					r = GetRectangle(pimg, imageList.Width);
					if (r.Contains(mousePoint))
					{
						data = new EditData();
						data.Element = EditData.ElementEdit.OrderDelete;
						data.Rectangle = r;
						data.Order = i;
						break;
					}
					scrollPoint.X += imageList.Width;

					r = GetRectangle(scrollPoint, fieldWidth);
					if (r.Contains(mousePoint))
					{
						data = new EditData();
						data.Element = EditData.ElementEdit.OrderField;
						data.Rectangle = r;
						data.Order = i;
						break;
					}
					scrollPoint.X += fieldWidth;

					r = GetRectangle(scrollPoint, tableWidth);
					if (r.Contains(mousePoint))
					{
						data = new EditData();
						data.Element = EditData.ElementEdit.OrderType;
						data.Rectangle = r;
						data.Order = i;
						break;
					}
					scrollPoint.X += tableWidth;
					scrollPoint.Y += filterHeight;
				}
			}

			return data;
		}
		#endregion

		#region popup_SelectedIndexChanged method

		/// <summary>
		/// Maps the chosen string back to an enum through its position in the Consts arrays, so
		/// those arrays must keep the same order as ActionTypes and ExpressionTypes.
		/// </summary>
		private void popup_SelectedIndexChanged(object sender, EventArgs e)
		{
			popup.Hide();

			ListBox LB = (ListBox)popup.Content;
			int index = LB.SelectedIndex;

			if (index == -1)
				return;

			string selected = LB.Items[LB.SelectedIndex].ToString();

			switch (editData.Element)
			{
				case EditData.ElementEdit.Filter:
					// Setting Action runs the Node.Action setter, which restructures the node's
					// children.
					var action = (CamlData.ActionTypes)Array.FindIndex(Consts.ActionStrings, c => c == selected);
					editData.Node.Action = action;
					break;
				case EditData.ElementEdit.Field:
					editData.Node.Field = selected;
                    // FieldType is reset, then copied from any field whose Name matches; if
                    // several match, the last one wins. Node.Save writes a Value element only when
                    // FieldType is not empty.
                    editData.Node.FieldType = string.Empty;

					foreach (XmlElement field in fields)
					{
						if (field.GetAttribute("Name", String.Empty) == selected)
						{
                            editData.Node.FieldType = field.GetAttribute("Type", String.Empty);
                        }
					}
					break;
				case EditData.ElementEdit.Expression:
					var expression = (CamlData.ExpressionTypes)Array.FindIndex(Consts.ExpressionStrings, c => c == selected);
					editData.Node.Expression = expression;
					break;
				case EditData.ElementEdit.OrderField:
					((CamlData.OrderBy) camlData.OrdersList[editData.Order]).Field = selected;
					break;
				case EditData.ElementEdit.OrderType:
					((CamlData.OrderBy) camlData.OrdersList[editData.Order]).Ascending = 
						(selected == Consts.OrderStrings[0]);
					break;
			}

			Update();
			this.Invalidate();
		}
		#endregion

		#region popup_LostFocus method

		private void popup_LostFocus(object sender, EventArgs e)
		{
			popup.Hide();
		}
		#endregion

		#region txtData_LeaveFocus

		/// <summary>
		/// Set only while Focus runs during Escape handling and cleared right after, so it affects
		/// only a LostFocus raised inside that call.
		/// </summary>
		private bool cancelChanges;

		/// <summary>
		/// Wired to txtData.LostFocus in InitializeComponent. Escape hides the box without writing
		/// its text; any other focus loss commits it.
		/// </summary>
		private void txtData_LeaveFocus(object sender, EventArgs e)
		{
			if (cancelChanges)
				txtData.Hide();
			else
				CloseEdit();
		}

		#endregion

		#region txtData_PreviewKeyDown method

		private void txtData_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
		   // Marks Return and Escape as input keys so txtData_KeyDown receives them rather than
		   // losing them to dialog-key processing.
		   e.IsInputKey = e.KeyCode == Keys.Return || e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape;
		}
		
		#endregion

		#region txtData_KeyDown method

		private void txtData_KeyDown(object sender, KeyEventArgs e)
		{
			// Return commits indirectly: moving focus to the control raises LostFocus, which calls
			// CloseEdit.
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
			{
				e.Handled = true;
				this.Focus();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				cancelChanges = true;
				this.Focus();
				cancelChanges = false;
			}
		}
		#endregion

		#region DrawOrders method

		private void DrawOrders(Graphics g, Point currentPoint)
		{
			// The x position is reset for each row to startX + elementPadding. The icon is drawn
			// half its height below the row top, as CalculateOrderEdit assumes when hit-testing
			// it.
			int startX = currentPoint.X;
			currentPoint.Y = currentPoint.Y + GetNodeHeight(camlData.TopNode) * filterHeight + orderDelta;

			DrawCamlItem(false, g, currentPoint, fieldWidth, "ORDER BY:");
			currentPoint.Y += filterHeight;

			foreach (CamlData.OrderBy order in camlData.OrdersList)
			{
				currentPoint.X = startX + elementPadding;

				g.DrawIcon(this.imageList, currentPoint.X, currentPoint.Y + imageList.Height / 2);
				currentPoint.X += imageList.Width;

				DrawCamlItem(false, g, currentPoint, fieldWidth, order.Field);

				currentPoint.X += fieldWidth;
				DrawCamlItem(false, g, currentPoint, tableWidth, Consts.OrderStrings[order.Ascending ? 0 : 1]);
				currentPoint.X += tableWidth;

				currentPoint.Y += filterHeight;
			}
		}

		#endregion

		#region CloseEdit method

		/// <summary>
		/// Only Field, OrderField and Value take their result from the TextBox; other kinds just
		/// hide it. Update runs even when nothing was written.
		/// </summary>
		private void CloseEdit()
		{
			if (editData == null)
				return;

			switch (editData.Element)
			{
				case EditData.ElementEdit.Field:
					editData.Node.Field = txtData.Text;
					break;
				case EditData.ElementEdit.OrderField:
					((CamlData.OrderBy) camlData.OrdersList[editData.Order]).Field = txtData.Text;
					break;
				case EditData.ElementEdit.Value:
					editData.Node.Value = txtData.Text;
					break;
			}
			txtData.Hide();

			Update();
		}
		#endregion

		#region UpdateDpiDependentSizes method

		private void UpdateDpiDependentSizes()
		{
            // Multiplies each base size in Consts by the helper's scale and rounds it. At 1.5,
            // FieldWidth 150 becomes 225 and NodeDelta 5 becomes 8, since Math.Round rounds 7.5 to
            // the even 8. It is called only from the constructor, so the sizes are fixed for the
            // control's lifetime.
            float dpiScale = HighDpiHelper.GetDpiScale(this);
            filterWidth =       (int) Math.Round(Consts.FilterWidth * dpiScale);
            fieldWidth =        (int) Math.Round(Consts.FieldWidth * dpiScale);
            expressionWidth =   (int) Math.Round(Consts.ExpressionWidth * dpiScale);
            filterHeight =      (int) Math.Round(Consts.FilterHeight * dpiScale);
            valueWidth =        (int) Math.Round(Consts.ValueWidth * dpiScale);
            elementPadding =    (int) Math.Round(Consts.NodeDelta * dpiScale);
            orderDelta =        (int) Math.Round(Consts.OrderDelta * dpiScale);
            tableWidth =        (int) Math.Round(Consts.AscendingWidth * dpiScale);
        }

		#endregion

		#region InitializeComponent method

		private void InitializeComponent()
		{
			this.txtData = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtData
			// 
			this.txtData.Location = new System.Drawing.Point(268, 126);
			this.txtData.Name = "txtData";
			this.txtData.Size = new System.Drawing.Size(100, 21);
			this.txtData.TabIndex = 1;
			this.txtData.Visible = false;
			this.txtData.LostFocus += new System.EventHandler(this.txtData_LeaveFocus);
			// 
			// CamlDesigner
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.txtData);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "CamlDesigner";
			this.Size = new System.Drawing.Size(603, 150);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Private fields
		/// <summary>
		/// Pixel sizes set by UpdateDpiDependentSizes; tableWidth is the width of the
		/// Ascending/Descending box.
		/// </summary>
		private int filterWidth;
		private int fieldWidth;
		private int expressionWidth;
		private int filterHeight;
		private int valueWidth;
		private int tableWidth;
        private int elementPadding;
		private int orderDelta;

		/// <summary>
		/// The model being edited; Query converts it to and from XML.
		/// </summary>
		private CamlData camlData = new CamlData();

		Pen penRect;
		Brush brText;
		Brush brTextBack;
		StringFormat sf;

		/// <summary>
		/// The box hit by the most recent click, or null if the click hit nothing.
		/// </summary>
		private EditData editData;

		private ArrayList fields = new ArrayList();

		private Popup popup;

		/// <summary>
		/// A single icon, not a list, drawn at the start of each order row.
		/// </summary>
		private Icon imageList;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox txtData;

		#endregion

		#region CAML data structures

		/// <summary>
		/// Holds the Where condition as a binary tree rooted at TopNode and the sort fields as an
		/// ArrayList of OrderBy.
		/// </summary>
		private sealed class CamlData
		{
			#region ActionTypes enum

			/// <summary>
			/// The numeric values index Consts.ActionStrings, and the names become XML element
			/// names in Node.Save.
			/// </summary>
			public enum ActionTypes : int
			{
				Filter,
				And,
				Or
			}

			#endregion

			#region ExpressionTypes enum

			/// <summary>
			/// The names are written as XML element names by Node.Save and matched
			/// case-insensitively by Node.Load; the values index Consts.ExpressionStrings.
			/// </summary>
			public enum ExpressionTypes : int
			{
				Eq,
				Neq,
				Gt,
				Geq,
				Lt,
				Leq,
				IsNull,
				IsNotNull,
				BeginsWith,
				Contains,
	            DateRangesOverlap
	        }

			#endregion

			#region Node class
			
			/// <summary>
			/// A leaf uses Field, FieldType, Expression and Value; an And/Or node uses FirstNode
			/// and SecondNode.
			/// </summary>
			public sealed class Node
			{
				#region Constructor

				public Node()
				{
				}

				#endregion

				#region Load method

				/// <summary>
				/// The element name is tried first as an expression, then as an action; a name
				/// matching neither leaves Filter with Eq. Example: &lt;Eq&gt;&lt;FieldRef
				/// Name="Title"/&gt;&lt;Value Type="Text"&gt;x&lt;/Value&gt;&lt;/Eq&gt; gives
				/// Filter, Eq, Field "Title", FieldType "Text", Value "x".
				/// </summary>
				public void Load(XmlElement parentElement)
				{
					// Resetting to Filter drops any existing children through the Action setter.
					// Setting And/Or afterwards creates fresh FirstNode and SecondNode for the
					// child elements to load into.
					Action = ActionTypes.Filter;
					this.Expression = ExpressionTypes.Eq;

					try 
					{ 
						this.Expression = (ExpressionTypes) Enum.Parse(typeof(ExpressionTypes), parentElement.Name, true); 
					}
					catch
					{
						try
						{
							Action = (ActionTypes) Enum.Parse(typeof(ActionTypes), parentElement.Name, true);
						}
						catch
						{}
					}

					switch (Action)
					{
						case ActionTypes.Filter:
							XmlElement fieldRefElement = (XmlElement) parentElement.SelectSingleNode("FieldRef");
							if (fieldRefElement != null)
								this.Field = fieldRefElement.GetAttribute("Name");
							else
								this.Field = String.Empty;
							
							XmlElement valueElement = (XmlElement) parentElement.SelectSingleNode("Value");
							if (valueElement != null)
							{
								this.FieldType = valueElement.GetAttribute("Type");
								// InnerXml keeps any markup inside Value as it is, and Save writes
								// it back the same way.
								this.Value = valueElement.InnerXml;
							}
							else
							{
								this.FieldType = String.Empty;
								this.Value = String.Empty;
							}
							break;
						case ActionTypes.And:
						case ActionTypes.Or:
							// A missing child element leaves the default node created by the
							// Action setter.
							if (parentElement.ChildNodes.Count > 0)
								FirstNode.Load((XmlElement) parentElement.ChildNodes[0]);
							if (parentElement.ChildNodes.Count > 1)
								SecondNode.Load((XmlElement) parentElement.ChildNodes[1]);
							break;
						default:
							throw new Exception("Unknown action type");
					}
				}

				#endregion

				#region Save method

				/// <summary>
				/// A filter becomes &lt;Expr&gt;&lt;FieldRef Name="f" /&gt;[&lt;Value
				/// Type="t"&gt;v&lt;/Value&gt;]&lt;/Expr&gt;, and And/Or wraps both children's
				/// output. Field and value text are inserted as they are.
				/// </summary>
				public string Save()
				{
					string query = String.Empty; 

					switch (Action)
					{
						case ActionTypes.Filter:
							string filterValue = String.Empty;

							if (!string.IsNullOrEmpty(this.FieldType))
							    filterValue = String.Format("<Value Type=\"{0}\">{1}</Value>", this.FieldType, this.Value);

							query = String.Format("<{0}><FieldRef Name=\"{1}\" />{2}</{0}>", this.Expression.ToString(), this.Field, filterValue);
							break;
						case ActionTypes.And:
						case ActionTypes.Or:
							query = String.Format("<{0}>{1}{2}</{0}>", this.Action.ToString(), this.FirstNode.Save(), this.SecondNode.Save());
							break;
						default:
							throw new Exception("Unknown action type");				
					}
					return query;
				}
				#endregion

				#region IsValueUsed method

				public bool IsValueUsed()
				{
					// Only IsNull and IsNotNull take no value.
					return this.Expression != ExpressionTypes.IsNull && this.Expression != ExpressionTypes.IsNotNull;
				}

				#endregion

				#region Public properties

				/// <summary>
				/// Only a real change restructures the node. Going to Filter copies FirstNode's
				/// condition up and drops both children. Going from Filter to And/Or moves the
				/// current condition into a new FirstNode and adds an empty SecondNode. Switching
				/// between And and Or keeps both existing children.
				/// </summary>
				public ActionTypes Action
				{
					get
					{
						return action;
					}
					set
					{
						if (action != value)
						{
							action = value;

							if (action == ActionTypes.Filter)
							{
								if (this.FirstNode != null)
								{
									this.Field = FirstNode.Field;
									this.FieldType = FirstNode.FieldType;
									this.Expression = FirstNode.Expression;
									this.Value = FirstNode.Value;

									this.FirstNode = null;
								}
								this.SecondNode = null;
							}
							else
							{
								if (this.FirstNode == null)
								{
									this.FirstNode = new Node();
									this.FirstNode.Field = Field;
	                                this.FirstNode.FieldType = FieldType;
									this.FirstNode.Expression = Expression;
									this.FirstNode.Value = Value;
								}
								if (this.SecondNode == null)
								{
									this.SecondNode = new Node();
								}
							}
						}
					}
				}

				#endregion

				#region Private fields

				/// <summary>
				/// The defaults are the first enum members: Filter for the action and Eq for the
				/// expression.
				/// </summary>
				private ActionTypes action;

				public string Field = String.Empty;
				public string FieldType = String.Empty;
				public ExpressionTypes Expression;
				public string Value = String.Empty;

				public Node FirstNode;
				public Node SecondNode;

				#endregion

			}

			#endregion

			#region OrderBy class

			public sealed class OrderBy
			{
				/// <summary>
				/// Ascending starts false, so a new row sorts descending.
				/// </summary>
				public string Field = String.Empty;
				public bool Ascending;
			}

			#endregion

			#region Constructor

			public CamlData()
			{
			}

			#endregion

			#region Load method

			/// <summary>
			/// Looks for Where and OrderBy as direct children of the document from
			/// Utils.LoadXmlDocSafe. A missing Where leaves TopNode unchanged, while the order list
			/// is always cleared and rebuilt.
			/// </summary>
			public void Load(string queryInner)
			{
	            XmlDocument xmlDoc = Utils.LoadXmlDocSafe(queryInner);

	            XmlElement whereElement = (XmlElement) xmlDoc.SelectSingleNode("Where");
				if (whereElement != null)
					TopNode.Load((XmlElement) whereElement.ChildNodes[0]);

				ordersList.Clear();
				XmlElement orderByElement = (XmlElement) xmlDoc.SelectSingleNode("OrderBy");
				if (orderByElement != null)
				{
					foreach (XmlElement el in orderByElement.ChildNodes)
					{
						OrderBy order = new OrderBy();
						order.Field = el.GetAttribute("Name");
						// Convert.ToBoolean accepts "True" or "False" in any case and throws on
						// anything else, including a missing attribute.
						order.Ascending = Convert.ToBoolean(el.GetAttribute("Ascending"));
						ordersList.Add(order);
					}
				}
			}

			#endregion

			#region Save method

			/// <summary>
			/// Where is always written, OrderBy only when rows exist. bool.ToString gives "True" or
			/// "False", which Load reads back.
			/// </summary>
			public string Save()
			{
	 			string query = string.Empty;

				query = String.Format("<Where>{0}</Where>", TopNode.Save());

				if (ordersList.Count > 0)
				{
					string ordByInner = String.Empty;
					foreach (OrderBy order in ordersList)
					{
						ordByInner += String.Format("<FieldRef Name=\"{0}\" Ascending=\"{1}\" />", 
							order.Field, order.Ascending.ToString());
					}
					query += String.Format("<OrderBy>{0}</OrderBy>", ordByInner);
				}

				query = String.Format("<Query>{0}</Query>", query);

				return query;
			}

			#endregion

			#region Public properties

			public Node TopNode
			{
				// The root node is never replaced; loading and editing change it in place.
				get
				{
					return topNode;
				}
			}

			public ArrayList OrdersList
			{
				get
				{
					return ordersList;
				}
			}

			#endregion

			#region Private fields
			
			private Node topNode = new Node();
			private ArrayList ordersList = new ArrayList();

			#endregion
		}

		#endregion

		#region Consts class

		/// <summary>
		/// Unscaled pixel sizes that UpdateDpiDependentSizes multiplies by the DPI scale. The
		/// string arrays are indexed by the enum values, so their order must match those enums.
		/// </summary>
		private static class Consts
		{
			public const int FilterWidth = 55;
			public const int FieldWidth = 150;
			public const int ExpressionWidth = 130;
			public const int FilterHeight = 25;
			public const int ValueWidth = 100;
			public const int NodeDelta = 5;
			public const int OrderDelta = 20;
			public const int AscendingWidth = 100;

			public static string[] ActionStrings = new string[] 
				{
					"Filter",
					"And",
					"Or"
				};
			public static string[] ExpressionStrings = new string[] 
				{
					"Eq",
					"Neq",
					"Gt",
					"Geq",
					"Lt",
					"Leq",
					"IsNull",
					"IsNotNull",
					"BeginsWith",
					"Contains",
                    "DateRangesOverlap"
                };
			public static string[] OrderStrings = new string[] 
				{
					"Ascending",
					"Descending"
				};
		}
		#endregion

		#region EditData class

		/// <summary>
		/// Records what a click hit: the element kind, the node for tree boxes, the row index for
		/// order boxes (-1 otherwise), and the box rectangle used to place the popup or TextBox.
		/// </summary>
		private sealed class EditData
		{
			#region ElementEdit enum

			public enum ElementEdit : int
			{
				Filter,
				Field, 
				Expression, 
				Value,
				OrderNew,
				OrderDelete,
				OrderField,
				OrderType
			}
			#endregion

			public ElementEdit Element;
			public int Order = -1;
			public CamlData.Node Node;
			public Rectangle Rectangle;

		}

		#endregion

		#region ResizableLB class

		/// <summary>
		/// The list shown inside the popup. IntegralHeight false lets it fill any height the popup
		/// is resized to, and each message is offered to the hosting Popup's ProcessResizing first,
		/// skipping the list box's own handling when that returns true.
		/// </summary>
		private sealed class ResizableLB : ListBox
		{
			public ResizableLB()
			{
				DoubleBuffered = true;
				this.ResizeRedraw = true;
				IntegralHeight = false;
			}
			protected override void WndProc(ref Message m)
			{
				ResizableLB lb = this;

				Popup p = lb.Parent as Popup;

				//let the popup class handle the message if this returns true
				if (p.ProcessResizing(ref m))
					return;

				base.WndProc(ref m);
			}
		}
		#endregion
	}

	#endregion

}
