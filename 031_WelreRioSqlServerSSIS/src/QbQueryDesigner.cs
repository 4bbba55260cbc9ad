/*
 * Draws a query object as rows of rounded boxes, found by reflection, and lets the user edit it by
 * clicking those boxes. On each paint, PrepareControl walks either the object's
 * Items/ItemsElementName pair or its public properties. For each supported member it draws a name
 * box and a value box, recursing into complex values, and records a QueryData hit region in
 * m_items. A click hit-tests those regions and either shows the text box for free text or a popup
 * list of choices from QueryData.GetEditList. EnsureValueIsSet writes the choice back through
 * QueryData.SetQuery, and ValueChanged raises QueryChanged, repaints and resizes the scroll area.
 * QbConnection and Query must both be set before the first paint, because painting dereferences
 * both.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Reflection;

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using WelreRio.Intuit.QuickBooks;

namespace WelreRio.SqlServer.SSIS
{
	public class QbQueryDesigner : UserControl
	{
		public QbQueryDesigner()
		{
			InitializeComponent();
			// Every mouse move repaints the whole control, so user painting with double buffering
			// keeps the redraw from flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);

			ListBox listbox = new ResizableLB();
			// Losing focus only hides the list, while choosing an entry commits it at once through
			// EnsureValueIsSet.
			listbox.LostFocus += new EventHandler(OnListLostFocus);
			listbox.SelectedIndexChanged += new EventHandler(OnListSelectedIndexChanged);

			m_popup = new Popup(listbox);
			m_popup.Resizable = true;

			// Drawing resources are created once here and released in Dispose, and text is centred
			// both ways inside each box.
			m_pen = new Pen(ForeColor);
			m_blackBrush = new SolidBrush(ForeColor);
			m_silverBrush = new SolidBrush(Color.LightGray);
			m_format = new StringFormat();
			m_format.LineAlignment = StringAlignment.Center;
			m_format.Alignment = StringAlignment.Center;
		}

		/// <summary>
		/// Raised from ValueChanged, both when Query is assigned and after each committed edit.
		/// </summary>
		public event EventHandler QueryChanged;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				m_popup.Dispose();
				m_pen.Dispose();
				m_blackBrush.Dispose();
				m_silverBrush.Dispose();
				m_format.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Created lazily on the first paint: boxes are 150 by 25 pixels with a 5 pixel gap.
			if (m_itemSize == null)
				m_itemSize = new ItemSize(this, Consts.Width, Consts.Height, Consts.Delta);
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Layout starts at AutoScrollPosition, which is zero or negative when scrolled, so the
			// boxes move with the scroll bars.
			Point point = new Point(AutoScrollPosition.X, AutoScrollPosition.Y);
			// Hit regions are rebuilt from scratch on each paint, so clicks always test the most
			// recently drawn layout.
			m_items = new ArrayList();
			PrepareControl(e.Graphics, m_query, ref point);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// DrawText picks the hover brush from the current cursor position, so moving the mouse
			// must trigger a repaint to move the highlight.
			Invalidate();
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Any pending edit is committed first, because a click elsewhere ends the edit that is
			// in progress.
			EnsureValueIsSet();

			Point point = new Point(e.X, e.Y);
			// A null result means the click hit the background between boxes.
			m_selectedQueryData = GetHitTest(point);

			if (m_selectedQueryData == null)
				return; // self control click

			m_popup.Width = m_selectedQueryData.Rectangle.Width;
			// The popup is as wide as the clicked box and can't be resized shorter than 50 pixels.
			m_popup.MinimumSize = new Size(m_popup.Width, 50);
			ListBox list = (ListBox)m_popup.Content;
			list.Items.Clear();

			m_textEditor.Location = m_selectedQueryData.Rectangle.Location;
			m_textEditor.Size = m_selectedQueryData.Rectangle.Size;

			string[] variantList = m_selectedQueryData.GetEditList();
			if (variantList.Length == 0)
			{
				// A value box with no choices is edited as free text, and for arrays the text
				// holds the elements joined by commas.
				if (string.IsNullOrEmpty(m_selectedQueryData.RemoveFilter))
				{
					m_textEditor.Text = m_selectedQueryData.GetQuery();
					m_textEditor.Show();
					m_textEditor.Select();
				}
				else
				{
					// complex type, no queries
					m_selectedQueryData = null;
				}
			}
			else
			{
				list.Items.AddRange(variantList);
				m_popup.Height = 300;

				// The popup opens just below the clicked box, converted to screen coordinates.
				Point newLocation = PointToScreen(new Point(
					m_selectedQueryData.Rectangle.X,
					m_selectedQueryData.Rectangle.Bottom));
				m_popup.Show(newLocation);
			}
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// m_items stays null until the first paint, so there is nothing to measure before
			// then.
			if (m_items != null)
			{
				Size size = EvalAutoScroll();
				AutoScrollMinSize = size;
			}
		}

		internal Connection QbConnection
		{
			get { return m_connection; }
			set { m_connection = value; }
		}
		public object Query
		{
			get { return m_query; }
			set
			{
				m_query = value;
				ValueChanged();
			}
		}

		/// <summary>
		/// Lays out one object recursively, with point tracking the next row. Each row puts a name
		/// box at point.X and a value box one column (Width plus Delta, 155 px) to the right. For
		/// example, at (0,0) the name box is at (5,5,145,20), the value box at (160,5,145,20), and
		/// the next row starts at Y 30.
		/// </summary>
		private void PrepareControl(Graphics graphics, object query, ref Point point)
		{
			bool complexContent = false;
			QueryData data = null;
			Type type = query.GetType();

			// A choice collection holds values in Items, and ItemsElementName gives each value's
			// element name at the same index.
			PropertyInfo prop = type.GetProperty("Items");
			if (prop != null)
			{
				object[] objs = (object[])prop.GetValue(query, null);
				if (objs == null)
					objs = new object[0];

				Array elementNames = (Array)UtilsUI.GetProperty(query, "ItemsElementName");

				int len = objs.Length;
				for (int i = 0; i < len; i++)
				{
					object item = objs[i];
					string name = elementNames.GetValue(i).ToString();

					string subtypeName = type.Name + "_" + name;
					// An element is shown only when both its bare name and the owner-qualified
					// name are supported by the connection.
					if (!m_connection.IsTypeSupported(name) ||
						!m_connection.IsTypeSupported(subtypeName))
						continue;

					// The name box carries the index and element name, so clicking it offers the
					// remove entry.
					data = PrepareControl(query, point);
					data.FilterIndex = i;
					data.RemoveFilter = name;
					DrawText(graphics, point, m_itemSize.Width, name);

					int tabX = point.X;
					point.X += m_itemSize.Width;
					point.X += m_itemSize.Delta;

					// A complex element's members are drawn starting in the value column, and
					// point comes back advanced past the rows they used.
					if (QbxObject.IsComplexType(item.GetType()))
					{
						PrepareControl(graphics, item, ref point);
					}
					else
					{
						// A leaf value box keeps FilterIndex but no RemoveFilter, so clicking it
						// edits the value instead of removing it.
						data = PrepareControl(query, point);
						data.FilterIndex = i;
						DrawText(graphics, point, m_itemSize.Width, data.GetQuery());
					}

					// Returns to this row's column and moves down one row, 25 plus 5 = 30 pixels.
					point.X = tabX;
					point.Y += m_itemSize.Height;
					point.Y += m_itemSize.Delta;
				}

				// A collection always ends with an empty box through which new elements are added.
				complexContent = true;
			}
			else
			{
				foreach (PropertyInfo pi in type.GetProperties())
				{
					string subtypeName = type.Name + "_" + pi.Name;
					if (!m_connection.IsTypeSupported(subtypeName))
						continue;

					object value = pi.GetValue(query, null);
					// A null property is not drawn, but it makes the trailing empty box appear so
					// the user can add it later.
					if (value == null)
					{
						complexContent = true;
						continue; // skip empty option
					}

					data = PrepareControl(query, point);
					data.RemoveFilter = pi.Name;
					DrawText(graphics, point, m_itemSize.Width, pi.Name);

					int tabX = point.X;
					point.X += m_itemSize.Width;
					point.X += m_itemSize.Delta;

					Type propType = pi.PropertyType;
					// Arrays are shown as one comma-joined text box even when their element type
					// is complex.
					if (!propType.IsArray && QbxObject.IsComplexType(propType))
					{
						PrepareControl(graphics, value, ref point);
					}
					else
					{
						data = PrepareControl(query, point);
						data.PropertyInfo = pi;
						DrawText(graphics, point, m_itemSize.Width, data.GetQuery());
					}

					point.X = tabX;
					point.Y += m_itemSize.Height;
					point.Y += m_itemSize.Delta;
				}
			}

			if (complexContent)
			{
				// This trailing box has neither FilterIndex nor PropertyInfo, which GetEditList
				// and SetQuery treat as an add request.
				PrepareControl(query, point);
				DrawText(graphics, point, m_itemSize.Width, string.Empty);
			}
			else
			{
				// shift to the last position
				point.Y -= m_itemSize.Height;
				// The caller adds its own row advance after this returns, so undoing the last
				// advance here keeps the next row directly below the last one drawn.
				point.Y -= m_itemSize.Delta;
			}
		}

		private void OnListSelectedIndexChanged(object sender, EventArgs e)
		{
			EnsureValueIsSet();
		}
		private void OnListLostFocus(object sender, EventArgs e)
		{
			m_popup.Hide();
		}
		private void OnEditLostFocus(object sender, EventArgs e)
		{
			EnsureValueIsSet();
		}

		/// <summary>
		/// Update paints at once, which rebuilds m_items before EvalAutoScroll measures it.
		/// </summary>
		private void ValueChanged()
		{
			if (QueryChanged != null)
				QueryChanged(this, EventArgs.Empty);

			Invalidate();
			Update();
			if (m_items != null)
			{
				Size size = EvalAutoScroll();
				AutoScrollMinSize = size;
			}
		}

		/// <summary>
		/// Finds the furthest right and bottom edges plus Delta. The boxes are in scrolled client
		/// coordinates, so subtracting AutoScrollPosition turns the result into content size. For
		/// example, with Y scrolled by -40 and the lowest bottom at 200, the height is 205 + 40 =
		/// 245.
		/// </summary>
		private Size EvalAutoScroll()
		{
			Size size = new Size(0, 0);
			foreach (QueryData data in m_items)
			{
				if (data.Rectangle.Right > size.Width)
					size.Width = data.Rectangle.Right + m_itemSize.Delta;
				if (data.Rectangle.Bottom > size.Height)
					size.Height = data.Rectangle.Bottom + m_itemSize.Delta;
			}

			size.Width -= AutoScrollPosition.X;
			size.Height -= AutoScrollPosition.Y;
			return size;
		}
		/// <summary>
		/// Builds a clockwise outline with corner arcs 14 pixels in diameter, starting along the
		/// top edge.
		/// </summary>
		private GraphicsPath GetRoundRectangle(Rectangle rect)
		{
			int d = 14;
			float x = rect.X;
			float y = rect.Y;
			float width = rect.Width;
			float height = rect.Height;
			GraphicsPath path = new GraphicsPath();
			path.AddLine(x + d, y, x + width - d, y);
			path.AddArc(x + width - d, y, d, d, 270, 90);
			path.AddLine(x + width, y + d, x + width, y + height - d);
			path.AddArc(x + width - d, y + height - d, d, d, 0, 90);
			path.AddLine(x + width - d, y + height, x + d, y + height);
			path.AddArc(x, y + height - d, d, d, 90, 90);
			path.AddLine(x, y + height - d, x, y + d);
			path.AddArc(x, y, d, d, 180, 90);
			path.CloseFigure();
			return path;
		}
		private void DrawText(Graphics graphics, Point point, int width, string text)
		{
			Rectangle rect = GetItemRect(point, width);
			Point mousePoint = PointToClient(Control.MousePosition);

			bool hover = rect.Contains(mousePoint.X, mousePoint.Y);

			using (Brush brush = GetBrush(rect, hover))
			{
				// The light gray shadow is drawn first, offset 4 right and 3 down, so the box body
				// covers most of it.
				using (GraphicsPath path = GetRoundRectangle(new Rectangle(rect.X + 4, rect.Y + 3, rect.Width, rect.Height)))
				{
					graphics.FillPath(m_silverBrush, path);
				}
				using (GraphicsPath path = GetRoundRectangle(rect))
				{
					// The fill is clipped to the rounded path so the square corners of the fill
					// rectangle stay hidden.
					graphics.SetClip(path);
					graphics.FillRectangle(brush, rect);
					graphics.ResetClip();
					graphics.DrawPath(m_pen, path);
				}
				graphics.DrawString(text, Font, m_blackBrush, rect, m_format);
			}
			point.X += width;
		}
		private Brush GetBrush(Rectangle rect, bool hover)
		{
			if (hover)
				return new SolidBrush(Color.White);
			// When not hovered, the fill is a horizontal gradient from pale blue on the left to
			// white.
			return new LinearGradientBrush(rect, Color.FromArgb(210, 222, 240), Color.White, 0, true);
		}

		/// <summary>
		/// Insets the box by Delta on the left and top, so a 150 pixel column gives a 145 by 20 box
		/// with a 5 pixel gap.
		/// </summary>
		private Rectangle GetItemRect(Point point, int width)
		{
			return new Rectangle(
				point.X + m_itemSize.Delta,
				point.Y + m_itemSize.Delta,
				width - m_itemSize.Delta,
				m_itemSize.Height - m_itemSize.Delta);
		}

		/// <summary>
		/// The first rectangle in drawing order that contains the point wins, and null is returned
		/// when none does.
		/// </summary>
		private QueryData GetHitTest(Point point)
		{
			QueryData qd = null;
			foreach (QueryData data in m_items)
			{
				if (data.Rectangle.Contains(point))
				{
					qd = data;
					break;
				}
			}
			return qd;
		}

		/// <summary>
		/// Commits the selected box's value: the text box text if it is showing, otherwise the list
		/// selection. With no list selection it returns and the edit stays pending.
		/// </summary>
		private void EnsureValueIsSet()
		{
			if (m_selectedQueryData == null)
				return;

			string query = string.Empty;
			if (m_textEditor.Visible)
			{
				query = m_textEditor.Text;
			}
			else
			{
				ListBox list = (ListBox)m_popup.Content;
				if (list.SelectedIndex == -1)
					return;

				query = list.Items[list.SelectedIndex].ToString();
			}

			m_selectedQueryData.SetQuery(query);
			// Clearing the selection before hiding the editors makes any focus-loss event raised
			// by hiding return early, instead of committing twice.
			m_selectedQueryData = null;

			m_textEditor.Hide();
			m_popup.Hide();

			ValueChanged();
		}

		/// <summary>
		/// Registers a hit region at the given point without drawing anything.
		/// </summary>
		private QueryData PrepareControl(object query, Point point)
		{
			QueryData data = new QueryData();
			data.Connection = QbConnection;
			data.Query = query;
			data.Rectangle = GetItemRect(point, m_itemSize.Width);

			m_items.Add(data);

			return data;
		}

		/// <summary>
		/// The text box starts hidden and is moved over the clicked box only when text editing is
		/// needed.
		/// </summary>
		private void InitializeComponent()
		{
			m_textEditor = new TextBox();
			SuspendLayout();
			m_textEditor.Location = new Point(268, 126);
			m_textEditor.Name = "m_textEditor";
			m_textEditor.Size = new Size(100, 21);
			m_textEditor.TabIndex = 1;
			m_textEditor.Visible = false;
			m_textEditor.LostFocus += new EventHandler(OnEditLostFocus);
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoScroll = true;
			BackColor = SystemColors.Window;
			Controls.Add(m_textEditor);
			Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			Name = "QbQueryDesigner";
			Size = new Size(603, 150);
			ResumeLayout(false);
			PerformLayout();
		}

		private Connection m_connection;
		private object m_query;
		private ArrayList m_items;
		private Pen m_pen;
		private Brush m_blackBrush;
		private Brush m_silverBrush;
		private StringFormat m_format;
		private QueryData m_selectedQueryData;
		private Popup m_popup;
		private ItemSize m_itemSize;
		private System.ComponentModel.IContainer components = null;
		private TextBox m_textEditor;

		/// <summary>
		/// One clickable box. Its role comes from which fields are set: RemoveFilter marks a name
		/// box, FilterIndex a collection element, PropertyInfo a property value, and none of them
		/// the trailing add box.
		/// </summary>
		private sealed class QueryData
		{
			public int FilterIndex = -1; // collection index
			public Connection Connection;
			public object Query;
			public string RemoveFilter; // skippable element name
			public PropertyInfo PropertyInfo;
			public Rectangle Rectangle;

			public QueryData()
			{
			}

			public string[] GetEditList()
			{
				string[] list = new string[0];

				PropertyInfo propItems = Query.GetType().GetProperty("Items");
				if (propItems != null)
				{
					Type type = null;
					// An element box lists choices for that element's type, while the trailing box
					// uses the collection owner's type.
					if (FilterIndex != -1)
					{
						object[] arr = (object[])propItems.GetValue(Query, null);
						object item = arr[FilterIndex];
						type = item.GetType();
					}
					else
					{
						type = Query.GetType();
					}

					// A name box in a collection offers only the remove entry.
					if (!string.IsNullOrEmpty(RemoveFilter))
					{
						list = new string[] { Consts.RemoveItem };
					}
					else if (type.IsSubclassOf(typeof(Enum)))
					{
						list = Enum.GetNames(type);
					}
					else if (QbxObject.IsComplexType(type))
					{
						ArrayList values = new ArrayList();
						// The element names the collection may hold come from the XmlElement
						// attributes on its Items property, filtered by connection support.
						foreach (XmlElementAttribute attr in (XmlElementAttribute[])propItems.GetCustomAttributes(typeof(XmlElementAttribute), true))
						{
							if (attr.ElementName.Equals("ItemsElementName"))
								continue;
							if (attr.ElementName.Equals("Items"))
								continue;

							string subtypeName = type.Name + "_" + attr.ElementName;
							if (!Connection.IsTypeSupported(attr.ElementName) ||
								!Connection.IsTypeSupported(subtypeName))
								continue;

							values.Add(attr.ElementName);
						}

						// sort alphabetically
						values.Sort();

						list = (string[])values.ToArray(typeof(string));
					}
				}
				else
				{
					Type type = PropertyInfo != null ? PropertyInfo.PropertyType : Query.GetType();
					if (!string.IsNullOrEmpty(RemoveFilter))
					{
						// Only string and complex properties can be removed, so other name boxes
						// get an empty list and a click does nothing.
						PropertyInfo pi = type.GetProperty(RemoveFilter);
						if (pi.PropertyType == typeof(string) || QbxObject.IsComplexType(pi.PropertyType))
						{
							list = new string[] { Consts.RemoveItem };
						}
					}
					else if (type.IsSubclassOf(typeof(Enum)))
					{
						list = Enum.GetNames(type);
					}
					else if (!type.IsArray && QbxObject.IsComplexType(type))
					{
						ArrayList values = new ArrayList();
						// For the trailing box, this offers the supported properties that are
						// still null, which are the ones not yet shown.
						foreach (PropertyInfo prop in type.GetProperties())
						{
							string subtypeName = type.Name + "_" + prop.Name;
							if (!Connection.IsTypeSupported(subtypeName) ||
								prop.GetValue(Query, null) != null)
								continue;
							values.Add(prop.Name);
						}

						// sort alphabetically
						values.Sort();

						list = (string[])values.ToArray(typeof(string));
					}
				}

				return list;
			}

			/// <summary>
			/// Returns the text shown in a value box, and an empty string for name and trailing
			/// boxes. Array elements are joined by commas, so {1,2,3} becomes "1,2,3".
			/// </summary>
			public string GetQuery()
			{
				string query = string.Empty;

				PropertyInfo propItems = Query.GetType().GetProperty("Items");
				if (propItems != null)
				{
					if (FilterIndex == -1)
						return query;

					object[] arr = (object[])propItems.GetValue(Query, null);
					query = arr[FilterIndex].ToString();
				}
				else
				{
					if (PropertyInfo == null)
						return query;
					object value = PropertyInfo.GetValue(Query, null);
					query = value.ToString();
					if (value is Array)
					{
						Array arr = (Array)value;
						query = string.Empty;
						if (arr.Length > 0)
						{
							query = arr.GetValue(0).ToString();
							for (int i = 1; i < arr.Length; i++)
							{
								query += Consts.ItemSeparator + arr.GetValue(i).ToString();
							}
						}
					}
				}

				return query;
			}

			public void SetQuery(string query)
			{
				PropertyInfo propItems = Query.GetType().GetProperty("Items");
				if (propItems != null)
				{
					// collection with filter, adds more filters

					if (query == Consts.RemoveItem && !string.IsNullOrEmpty(RemoveFilter))
					{
						RemoveFilterFromCollection();
						return;
					}

					// Here query is the element name the user picked for the trailing box.
					if (FilterIndex == -1)
					{
						// complex element, filter count increased
						AppendFilterToCollection(query);
						return;
					}

					object[] arr = (object[])propItems.GetValue(Query, null);
					Type type = arr[FilterIndex].GetType();
					object value = null;

					// Empty text leaves the current value unchanged.
					if (string.IsNullOrEmpty(query))
						return;

					if (type == typeof(string))
					{
						value = query;
					}
					else if (type.IsSubclassOf(typeof(Enum)))
					{
						// Enum values are parsed from the names that GetEditList offered.
						value = Enum.Parse(type, query);
					}

					arr[FilterIndex] = value;
				}
				else
				{
					if (query == Consts.RemoveItem && !string.IsNullOrEmpty(RemoveFilter))
					{
						Query.GetType().GetProperty(RemoveFilter).SetValue(Query, null, null);
						return;
					}

					if (PropertyInfo == null)
					{
						// switch type
						PropertyInfo = Query.GetType().GetProperty(query);
						PropertyInfo.SetValue(Query, CreateInstance(PropertyInfo.PropertyType), null);
						return;
					}

					Type type = PropertyInfo.PropertyType;
					object value = null;

					if (string.IsNullOrEmpty(query))
						return;

					if (type == typeof(string))
					{
						value = query;
					}
					else if (type.IsSubclassOf(typeof(Enum)))
					{
						value = Enum.Parse(type, query);
					}
					else if (type.IsArray)
					{
						// Splits on commas and trims each part, so "1, 2" becomes an int array
						// {1,2}. A part that fails to convert abandons the whole assignment and
						// keeps the old value.
						string[] arr = query.Split(new string[] { Consts.ItemSeparator }, StringSplitOptions.None);
						int len = arr.Length;
						IList list = (IList)type.GetConstructor(new Type[] { typeof(int) }).Invoke(new object[] { len });
						Type elementType = type.GetElementType();
						try
						{
							for (int i = 0; i < len; i++)
							{
								if (elementType.IsSubclassOf(typeof(Enum)))
								{
									list[i] = Enum.Parse(elementType, arr[i].Trim());
								}
								else
								{
									list[i] = Convert.ChangeType(arr[i].Trim(), elementType);
								}
							}
						}
						catch { return; }
						value = list;
					}

					PropertyInfo.SetValue(Query, value, null);
				}
			}

			/// <summary>
			/// Builds a default value: an empty string, the first enum member, an empty array, or a
			/// complex object made with its parameterless constructor and given empty Items and
			/// choice lists.
			/// </summary>
			private object CreateInstance(Type type)
			{
				object instance = null;
				if (type == typeof(string))
				{
					instance = string.Empty;
				}
				else if (type.IsSubclassOf(typeof(Enum)))
				{
					instance = Enum.Parse(type, Enum.GetNames(type)[0]);
				}
				else if (type.IsArray)
				{
					instance = type.GetConstructor(new Type[] { typeof(int) }).Invoke(new object[] { 0 });
				}
				else if (QbxObject.IsComplexType(type))
				{
					instance = type.GetConstructor(new Type[] { }).Invoke(null);
					PropertyInfo pi = type.GetProperty("Items");
					if (pi != null)
					{
						Type itemType = pi.PropertyType.GetElementType();
						pi.SetValue(instance, Array.CreateInstance(itemType, 0), null);
						Connection.SetItemsChoice(instance, new string[] { });
					}
				}
				else
				{
					throw new Exception("Create instance for unsupported type.");
				}
				return instance;
			}

			/// <summary>
			/// Adds a default element of the chosen kind. It appends to Items and the element-name
			/// list together so the two stay the same length and aligned by index.
			/// </summary>
			private void AppendFilterToCollection(string query)
			{
				Type elementType = GetElementType(query);
				if (elementType == null)
					return;
				object item = CreateInstance(elementType);

				PropertyInfo piItems = Query.GetType().GetProperty("Items");

				Type itemType = piItems.PropertyType.GetElementType();
				System.Collections.ICollection collection = (System.Collections.ICollection)piItems.GetValue(Query, null);
				// A null Items is first replaced by empty arrays so the copies below have
				// something to start from.
				if (collection == null)
				{
					collection = Array.CreateInstance(itemType, 0);
					piItems.SetValue(Query, collection, null);
					Connection.SetItemsChoice(Query, new object[] { });
				}

				ArrayList items = new ArrayList(collection);
				ArrayList elementNames = new ArrayList((System.Collections.ICollection)UtilsUI.GetProperty(Query, "ItemsElementName"));

				items.Add(item);
				elementNames.Add(query);

				piItems.SetValue(Query, items.ToArray(itemType), null);
				Connection.SetItemsChoice(Query, elementNames.ToArray());
			}

			/// <summary>
			/// Removes the same index from Items and the element-name list, keeping the two arrays
			/// aligned.
			/// </summary>
			private void RemoveFilterFromCollection()
			{
				PropertyInfo piItems = Query.GetType().GetProperty("Items");

				ArrayList items = new ArrayList((System.Collections.ICollection)(object[])piItems.GetValue(Query, null));
				ArrayList elementNames = new ArrayList((System.Collections.ICollection)UtilsUI.GetProperty(Query, "ItemsElementName"));

				items.RemoveAt(FilterIndex);
				elementNames.RemoveAt(FilterIndex);

				Type itemType = piItems.PropertyType.GetElementType();
				piItems.SetValue(Query, items.ToArray(itemType), null);
				Connection.SetItemsChoice(Query, elementNames.ToArray());
			}

			/// <summary>
			/// Returns the type on the Items attribute whose element name matches, or null when
			/// none does, in which case AppendFilterToCollection adds nothing.
			/// </summary>
			private Type GetElementType(string filter)
			{
				XmlElementAttribute attr = Array.Find<XmlElementAttribute>(
					(XmlElementAttribute[])Query.GetType().GetProperty("Items").GetCustomAttributes(typeof(XmlElementAttribute), true),
					delegate(XmlElementAttribute a)
					{
						return a.ElementName == filter;
					}
				);
				return attr != null ? attr.Type : null;
			}
		}
		/// <summary>
		/// The list is hosted as popup content. IntegralHeight is off so it can take any height
		/// when the popup is resized.
		/// </summary>
		private sealed class ResizableLB : ListBox
		{
			public ResizableLB()
			{
				DoubleBuffered = true;
				ResizeRedraw = true;
				IntegralHeight = false;
			}

			protected override void WndProc(ref Message m)
			{
				Popup popup = Parent as Popup;
				// Messages the popup reports as handled for resizing are not passed on to the list
				// box.
				if (popup.ProcessResizing(ref m)) return;
				base.WndProc(ref m);
			}
		}

		/// <summary>
		/// Box sizes are in pixels. RemoveItem is the list entry that deletes an element, and
		/// ItemSeparator joins and splits array text.
		/// </summary>
		private static class Consts
		{
			public const int Width = 150;
			public const int Height = 25;
			public const int Delta = 5;
			public const string RemoveItem = "[Remove]";
			public const string ItemSeparator = ",";
		}
	}
}
