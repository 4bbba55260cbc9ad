/*
 * Draws a query object as rows of rounded boxes, a name box on the left and its value or nested
 * object to the right, and lets the user edit the object by clicking the boxes. Each paint walks
 * the object by reflection in _DrawQuery and rebuilds m_editList, with one QueryData for each box
 * that records its hit rectangle and which part of the object it edits. A click finds the
 * QueryData under the mouse and opens either the popup list from GetEditList or the in-place text
 * box. Losing focus or picking a list entry calls _FinishTextEdit, which writes the value through
 * SetQuery and then _OnQueryChanged raises QueryChanged and repaints. QbConnection and Query must
 * both be set before the first paint, since drawing calls IsTypeSupported on the connection and
 * GetType on the query.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using WelreRio.Intuit.QuickBooks;

namespace WelreRio.SqlServer.SSIS
{
	public class QbQueryDesigner : UserControl
	{
		public event EventHandler	QueryChanged;

		/// <summary>
		/// One clickable box. Query is the object that owns the box. FilterIndex is a slot in its
		/// Items array, or -1. RemoveFilter names the item or property that a name box can remove.
		/// PropertyInfo is the property a value box edits. A box with FilterIndex -1, no
		/// RemoveFilter and no PropertyInfo is the empty trailing box, used to add a new item or
		/// property.
		/// </summary>
		private class QueryData
		{
			public QueryData()
			{
			}

			public Connection				Connection;
			public object					Query;
			public int						FilterIndex		= -1;
			public string					RemoveFilter;
			public PropertyInfo				PropertyInfo;
			public Rectangle				Rectangle;

			/// <summary>
			/// Builds the choices for the popup list. An empty result makes the control use the
			/// text box, or do nothing if RemoveFilter is set.
			/// </summary>
			public string[] GetEditList()
			{
				string[]					list = new string[]{};

				PropertyInfo				pi = Query.GetType().GetProperty("Items");

				if (pi != null)
				{
					// arrayed type:
					//		- enum
					//		- complex
					//		- char

					Type					type = null;
					// A value box in the Items array takes its choices from the type of its own
					// slot. The empty box (-1) uses the query type, so a complex query offers the
					// element names it can add.
					if (FilterIndex != -1)
					{
						object[] values = (object[])pi.GetValue(Query, null);
						type = values[FilterIndex].GetType();
					}
					else
						type = Query.GetType();

					if (!string.IsNullOrEmpty(RemoveFilter))
						list = new string[]{"[Remove]"};
					else if (type.IsSubclassOf(typeof(System.Enum)))
						list = Enum.GetNames(type);
					else if (QbxObject.IsComplexType(type))
					{
						// filter selector for new filters
						ArrayList			filters = new ArrayList();
						// array type, filter items
						XmlElementAttribute[]	elements = pi.GetCustomAttributes(
							typeof(XmlElementAttribute), 
							true) as XmlElementAttribute[];
						// Element names come from the XmlElement attributes on Items. Each name
						// must be supported by the connection both alone and qualified by the type
						// name, for example "TypeName.ElementName".
						foreach(XmlElementAttribute xea in elements)
						{
							switch (xea.ElementName)
							{
								// these are not real filters
								case "MaxReturned":
								case "ItemsElementName":
									continue;
							}
							// apply filter
							string		propertyFull = string.Format("{0}.{1}", type.Name, xea.ElementName);
							// filter elements must be supported
							if (!Connection.IsTypeSupported(xea.ElementName) || !Connection.IsTypeSupported(propertyFull))
								continue;
							filters.Add(xea.ElementName);
						}
						filters.Sort();
						list = (string[])filters.ToArray(typeof(string));
					}
				}
				else
				{
					// complex types
					// this is array element or property

					Type				type = (PropertyInfo != null) ? PropertyInfo.PropertyType : Query.GetType();

					// i must find parent type, to check add/remove actions
					if (!string.IsNullOrEmpty(RemoveFilter))
					{
						// Removal is offered only for string or complex properties. For any other
						// type the list stays empty, and OnMouseClick then drops the edit.
						PropertyInfo	removePi = type.GetProperty(RemoveFilter);
						if (removePi.PropertyType == typeof(string) || QbxObject.IsComplexType(removePi.PropertyType))
							list = new string[]{"[Remove]"};
					}
					else if (type.IsSubclassOf(typeof(System.Enum)))
						list = Enum.GetNames(type);
					else if (!type.IsArray && QbxObject.IsComplexType(type))
					{
						// filter selector for new filters
						ArrayList			filters = new ArrayList();
						// array type, filter items
						PropertyInfo[]		infos = type.GetProperties();
						// Only properties that are still null are offered, so the empty box lists
						// what can be added but not what is already there.
						foreach(PropertyInfo pi2 in infos)
						{
							// apply filter
							string			propertyFull = string.Format("{0}.{1}", type.Name, pi2.Name);
							// filter elements must be supported
							if (!Connection.IsTypeSupported(propertyFull))
								continue;
							// don't contain child objects
							if (pi2.GetValue(Query, null) == null)
								filters.Add(pi2.Name);
						}
						filters.Sort();
						list = (string[])filters.ToArray(typeof(string));
					}
				}

				return list;
			}

			/// <summary>
			/// Returns the text shown in a value box. Name boxes and the empty box give an empty
			/// string.
			/// </summary>
			public string GetQuery()
			{
				string					valueStr = string.Empty;

				PropertyInfo			pi = Query.GetType().GetProperty("Items");

				if (pi != null)
				{
					if (FilterIndex == -1)
						return valueStr;
					
					// filter
					object[] values = (object[])pi.GetValue(Query, null);
					valueStr = values[FilterIndex].ToString();
				}
				else
				{
					if (PropertyInfo == null)
						return valueStr;

					// property
					object value = PropertyInfo.GetValue(Query, null);
					valueStr = value.ToString();
					// Arrays are joined with commas, so an int array {1, 2, 3} shows as "1,2,3",
					// the same form SetQuery splits.
					if (value is Array)
					{
						Array array = (Array)value;
						valueStr = string.Empty;
						if (array.Length > 0)
						{
							valueStr = array.GetValue(0).ToString();
							for(int i = 1; i < array.Length; i++)
								valueStr += ',' + array.GetValue(i).ToString();
						}
					}
				}

				return valueStr;
			}

			/// <summary>
			/// Applies an edit. valueStr is either a list pick ("[Remove]", an element or property
			/// name, an enum name) or text from the text box.
			/// </summary>
			public void SetQuery(string valueStr)
			{
				PropertyInfo		pi = Query.GetType().GetProperty("Items");

				if (pi != null)
				{
					// check for removal
					if (valueStr == "[Remove]" && !string.IsNullOrEmpty(RemoveFilter))
					{
						_RemoveFilter();
						return;
					}
					// add item to arrayed filter
					if (FilterIndex == -1)
					{
						_AddFilter(valueStr);
						return;
					}

					// set item value of arrayed filter

					object[]		values = (object[])pi.GetValue(Query, null);

					Type			type = values[FilterIndex].GetType();

					object			value = null;
					
					// Empty text leaves the slot as it was.
					if (string.IsNullOrEmpty(valueStr))
						return;
					
					if (type == typeof(string))
						value = valueStr;
					else if (type.IsSubclassOf(typeof(System.Enum)))
						value = Enum.Parse(type, valueStr);

					values[FilterIndex] = value;
				}
				else
				{
					// check for removal
					if (valueStr == "[Remove]" && !string.IsNullOrEmpty(RemoveFilter))
					{
						PropertyInfo removePi = Query.GetType().GetProperty(RemoveFilter);
						removePi.SetValue(Query, null, null);
						return;
					}

					// The empty box of a plain object: valueStr is the chosen property name, and
					// that property gets a default value from _NewFilter.
					if (PropertyInfo == null)
					{
						PropertyInfo = Query.GetType().GetProperty(valueStr);
						PropertyInfo.SetValue(Query, _NewFilter(PropertyInfo.PropertyType), null);
						return;
					}

					Type			type = PropertyInfo.PropertyType;

					object			value = null;
					
					if (string.IsNullOrEmpty(valueStr))
						return;
					
					if (type == typeof(string))
						value = valueStr;
					else if (type.IsSubclassOf(typeof(System.Enum)))
						value = Enum.Parse(type, valueStr);
					else if (type.IsArray)
					{
						// Text such as "1, 2" splits into {"1", " 2"}. Each piece is trimmed and
						// converted, giving {1, 2} for an int array. If any piece fails to
						// convert, the catch returns and the property keeps its old value.
						string[]	items = valueStr.Split(new string[]{","}, StringSplitOptions.None);
						int			num = items.Length;
						
						// create instance
						ConstructorInfo ci = type.GetConstructor(new Type[]{typeof(int)});
						IList arrayValue = (IList)ci.Invoke(new object[]{num});

						Type		itemType = type.GetElementType();
						try
						{
							for(int i = 0; i < num; i++)
							{
								if (itemType.IsSubclassOf(typeof(System.Enum)))
									arrayValue[i] = Enum.Parse(itemType, items[i].Trim());
								else
									arrayValue[i] = Convert.ChangeType(items[i].Trim(), itemType);
							}
						}
						catch {return;}

						value = arrayValue;
					}

					PropertyInfo.SetValue(Query, value, null);
				}
			}

			/// <summary>
			/// Creates the starting value for a newly added item or property: an empty string, the
			/// first enum member, a zero-length array, or a new complex object. A new complex
			/// object that has Items gets an empty array and an empty choice list, so _DrawQuery
			/// can read both at once.
			/// </summary>
			object _NewFilter(Type type)
			{
				// add value, based on type
				object valueAdd = null;

				if (type == typeof(string))
					// string
					valueAdd = string.Empty;
				else if (type.IsSubclassOf(typeof(System.Enum)))
					// enums, pick first option
					valueAdd = Enum.Parse(type, Enum.GetNames(type)[0]);
				else if (type.IsArray)
				{
					// create array instance
					ConstructorInfo ci = type.GetConstructor(new Type[]{typeof(int)});
					valueAdd = ci.Invoke(new object[]{0});
				}
				else if (QbxObject.IsComplexType(type))
				{
					// complex type
					valueAdd = type.GetConstructor(new Type[]{}).Invoke(new object[]{});
					// check for Items property
					// initialize if exists
					PropertyInfo pi = type.GetProperty("Items");
					if (pi != null)
					{
						// create instance
						Type itemType = pi.PropertyType.GetElementType();
						pi.SetValue(valueAdd, Array.CreateInstance(itemType, 0), null);
						Connection.SetItemsChoice(valueAdd, new string[0]);
					}
				}
				else
					throw new Exception("Unhandled type.");

				return valueAdd;
			}

			/// <summary>
			/// Appends one element to Items and its name to the ItemsElementName list. The two
			/// lists must stay index-aligned, because _DrawQuery reads the name for Items[y] at
			/// position y.
			/// </summary>
			void _AddFilter(string filter)
			{
				Type				filterType = _GetFilterType(filter);
				// A name that matches no XmlElement attribute on Items adds nothing.
				if (filterType == null)
					return;
				object				filterObj = _NewFilter(filterType);

				PropertyInfo		pi = Query.GetType().GetProperty("Items");
				Type				type = pi.PropertyType.GetElementType();
				ICollection			values = (ICollection)pi.GetValue(Query, null);
				// create null collection if none
				if (values == null)
				{
					values = Array.CreateInstance(type, 0);
					pi.SetValue(Query, values, null);
					Connection.SetItemsChoice(Query, new object[0]);
				}

				// Both lists are copied into ArrayLists, extended, and written back as new arrays
				// of the element type.
				ArrayList			arrayList = new ArrayList(values);
				ArrayList			items = new ArrayList(UtilsUI.GetProperty(Query, "ItemsElementName") as ICollection);

				arrayList.Add(filterObj);
				items.Add(filter);

				pi.SetValue(Query, arrayList.ToArray(type), null);
				Connection.SetItemsChoice(Query, items.ToArray());
			}

			/// <summary>
			/// Removes position FilterIndex from both Items and the choice list, so they stay
			/// aligned.
			/// </summary>
			void _RemoveFilter()
			{
				PropertyInfo		pi = Query.GetType().GetProperty("Items");
				ArrayList			arrayList = new ArrayList(pi.GetValue(Query, null) as ICollection);
				ArrayList			items = new ArrayList(UtilsUI.GetProperty(Query, "ItemsElementName") as ICollection);

				arrayList.RemoveAt(FilterIndex);
				items.RemoveAt(FilterIndex);

				Type						type = pi.PropertyType.GetElementType();
				pi.SetValue(Query, arrayList.ToArray(type), null);
				Connection.SetItemsChoice(Query, items.ToArray());
			}

			/// <summary>
			/// Maps an element name to the Type declared for it in Items' XmlElement attributes, or
			/// null if no attribute has that name.
			/// </summary>
			Type _GetFilterType(string filter)
			{
				PropertyInfo		pi = Query.GetType().GetProperty("Items");
				XmlElementAttribute[]	attrs = pi.GetCustomAttributes(typeof(XmlElementAttribute), true) as XmlElementAttribute[];
				XmlElementAttribute attr = Array.Find(attrs, delegate(XmlElementAttribute attributeToTest){ return attributeToTest.ElementName == filter; });

				return (attr != null) ? attr.Type : null;
			}
		}

		/// <summary>
		/// The list inside the popup. It offers each window message to the parent Popup's
		/// ProcessResizing first, and a true result consumes the message.
		/// </summary>
		private class ResizableLB : ListBox
		{
			public ResizableLB()
			{
				// suppress flickering...
				DoubleBuffered = true;
				ResizeRedraw = true;
				IntegralHeight = false;
			}

			protected override void WndProc(ref Message m)
			{
				if ((Parent as Popup).ProcessResizing(ref m))
					return;
				base.WndProc (ref m);
			}
		}

		static class Consts
		{
			/// <summary>
			/// Width is the column width for each box, and Height the row box height. Delta is both
			/// the inset around a box and the gap between columns.
			/// </summary>
			public const int			Width = 150;
			public const int			Height = 25;
			public const int			Delta = 5;
			public const string			RemoveItem = "[Remove]";
			public const string			ItemSeparator = ",";
		}

		/// <summary>
		/// Boxes from the last paint, in drawing order. It stays null until the first paint and is
		/// used for hit-testing and scroll size.
		/// </summary>
		ArrayList						m_editList;
		Pen								m_forePen;
		Brush							m_foreBrush;
		Brush							m_shadowBrush;
		Connection						m_connection;
		object							m_query;
		StringFormat					m_format;
		/// <summary>
		/// The box being edited, from a click until _FinishTextEdit commits or drops it.
		/// </summary>
		QueryData						m_edit;
		Popup							m_popup;
		private System.Windows.Forms.TextBox textBox;
		private System.ComponentModel.IContainer components;

		public QbQueryDesigner()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// make panel antialias compatible
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

			// The popup wraps this list, and the list's own events drive committing and hiding.
			ListBox			listBox = new ResizableLB();

			listBox.LostFocus += new EventHandler(listBox_LostFocus);
			listBox.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);

			m_popup = new Popup(listBox);
			m_popup.Resizable = true;

			m_forePen = new Pen(this.ForeColor);
			m_foreBrush = new SolidBrush(this.ForeColor);
			m_shadowBrush = new SolidBrush(Color.LightGray);
			m_format = new StringFormat();
			m_format.LineAlignment = StringAlignment.Center;
			m_format.Alignment = StringAlignment.Center;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

				m_popup.Dispose();
				m_forePen.Dispose();
				m_foreBrush.Dispose();
				m_shadowBrush.Dispose();
				m_format.Dispose();
			}
			base.Dispose( disposing );
		}

		#region overrides

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// Layout starts at AutoScrollPosition, which is negative when scrolled. The stored
			// rectangles are therefore in client coordinates, the same as mouse events.
			Point		pt = new Point(
				AutoScrollPosition.X, 
				AutoScrollPosition.Y);

			// draw query and prepare editing data
			m_editList = new ArrayList();
			_DrawQuery(e.Graphics, m_query, ref pt);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Every move repaints so that _DrawBox can highlight the box under the cursor.
			base.OnMouseMove (e);

			// force redraw, to apply highlight
			Invalidate();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick (e);

			// Commits any open edit first. That repaints synchronously, so the hit test below uses
			// the updated layout.
			_FinishTextEdit();

			Point	pt = new Point(e.X, e.Y);

			 m_edit = _FindEdit(pt);

			 if (m_edit == null)
				 return;

			// The popup matches the box width and cannot shrink below it or below 50 pixels in
			// height.
			m_popup.Width = m_edit.Rectangle.Width;
			m_popup.MinimumSize = new Size(m_popup.Width, 50);

			ListBox		listBox = (ListBox)m_popup.Content;
			listBox.Items.Clear();

			textBox.Location = m_edit.Rectangle.Location;
			textBox.Size = m_edit.Rectangle.Size;

			// A non-empty list shows the popup below the box. An empty list shows the text box
			// over it, except for name boxes, which then open nothing.
			string[]	editList = m_edit.GetEditList();

			// hide combo
			if (editList.Length == 0)
			{
				// remove supported for complex properties
				if (string.IsNullOrEmpty(m_edit.RemoveFilter))
				{
					textBox.Text = m_edit.GetQuery();
					textBox.Show();
					textBox.Select();
				}
				else
					m_edit = null;
			}
			else
			{
				listBox.Items.AddRange(editList);

				m_popup.Height = 300;
				Point	pt1 = this.PointToScreen(new Point(
					m_edit.Rectangle.X, 
					m_edit.Rectangle.Bottom));
				m_popup.Show(pt1);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// the edit list is null until the first paint
			if (m_editList != null)
			{
				// enable scrollers
				Size		size = _GetDiagramSize();
				this.AutoScrollMinSize = size;
			}
		}

		#endregion

		#region public props

		/// <summary>
		/// Must be set before painting, because every box checks IsTypeSupported on it.
		/// </summary>
		internal Connection QbConnection
		{
			set {m_connection = value;}
			get {return m_connection;}
		}

		/// <summary>
		/// Assigning raises QueryChanged and repaints at once.
		/// </summary>
		public object Query
		{
			set
			{
				m_query = value;
				_OnQueryChanged();
			}
			get {return m_query;}
		}

		#endregion

		#region drawing

		/// <summary>
		/// Recursive layout. pt is the top-left of the current row and moves down 30 pixels
		/// (Consts.Width/5) for each row drawn. Nested objects are drawn one column to the right,
		/// 155 pixels (Width + Delta), then x is restored.
		/// </summary>
		void _DrawQuery(
			Graphics		graphics,
			object			query, 
			ref Point		pt)
		{
			bool			drawEmpty = false;
			QueryData		editData = null;

			// check if query is arrayed type
			Type			type = query.GetType();
			PropertyInfo	pi = type.GetProperty("Items");
			if (pi != null)
			{
				// arrayed type:
				//		- enum
				//		- complex
				//		- char

				object[]				queryArray = (object[])pi.GetValue(query, null);

				// A missing Items array counts as empty, so only the trailing empty box is drawn.
				if (queryArray == null)
					queryArray = new object[0];

				//
				// query types
				//
				Array					itemsArray = UtilsUI.GetProperty(query, "ItemsElementName") as Array;

				// loop trough bo constraints, check for data connection support
				for(int y = 0, yc = queryArray.Length; y < yc; y++)
				{
					object				objValue = queryArray[y];
					string				itemName = itemsArray.GetValue(y).ToString();

					// search for filed name
					string				propertyFull = string.Format("{0}.{1}", type.Name, itemName);
					
					// filter elements must be supported
					if 
					(
						!QbConnection.IsTypeSupported(itemName) ||
						!QbConnection.IsTypeSupported(propertyFull)
					)
						continue;

					// editable text box
					editData = _AddQueryData(query, pt);
					// The name box carries both the slot index and the element name, so it can
					// remove exactly this slot.
					editData.FilterIndex = y;
					editData.RemoveFilter = itemName;
					_DrawBox(graphics, pt, Consts.Width, itemName);

					// save x pos
					int				x0 = pt.X;

					// draw nested element
					pt.X += Consts.Width + Consts.Delta;

					Type			objValueType = objValue.GetType();

					// complex types
					if (QbxObject.IsComplexType(objValueType))
						_DrawQuery(graphics, objValue, ref pt);
					else
					{
						// editable text box
						editData = _AddQueryData(query, pt);
						editData.FilterIndex = y;
						_DrawBox(graphics, pt, Consts.Width, editData.GetQuery());
					}

					// restore x pos
					pt.X = x0;
					// go down one item
					pt.Y += Consts.Width/5;
				}

				// An Items query always ends with an empty box for adding another element.
				drawEmpty = true;
			}
			else
			{
				//
				// query types
				//
				PropertyInfo[]			infos = type.GetProperties();
				foreach (PropertyInfo qpi in infos)
				{
					// search for filed name
					string				propertyFull = string.Format("{0}.{1}", type.Name, qpi.Name);

					// filter elements must be supported
					if (!QbConnection.IsTypeSupported(propertyFull))
						continue;

					object				value = qpi.GetValue(query, null);

					// An unset property draws no row but requests the empty box, through which it
					// can be added.
					if (value == null)
					{
						drawEmpty = true;
						continue;
					}

					// editable text box
					editData = _AddQueryData(query, pt);
					// The name box knows only the property name. Its edit list offers "[Remove]",
					// which SetQuery turns into setting the property to null.
					editData.RemoveFilter = qpi.Name;
					_DrawBox(graphics, pt, Consts.Width, qpi.Name);

					// save x pos
					int				x0 = pt.X;

					// draw nested element
					pt.X += Consts.Width + Consts.Delta;

					Type			ptype = qpi.PropertyType;

					// complex types
					if (!ptype.IsArray && QbxObject.IsComplexType(ptype))
						_DrawQuery(graphics, value, ref pt);
					else
					{
						// editable text box
						editData = _AddQueryData(query, pt);
						editData.PropertyInfo = qpi;
						_DrawBox(graphics, pt, Consts.Width, editData.GetQuery());
					}

					// restore x pos
					pt.X = x0;
					// go down one item
					pt.Y += Consts.Width/5;
				}
			}

			// draw any empty boxes
			if (drawEmpty)
			{
				// add to data-set so it can be set on demand
				_AddQueryData(query, pt);
				// draw item
				_DrawBox(graphics, pt, Consts.Width, string.Empty);
			}
			else
				pt.Y -= Consts.Width/5;
		}

		#endregion

		#region control logic

		/// <summary>
		/// Picking an entry commits it right away.
		/// </summary>
		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			_FinishTextEdit();
		}

		private void listBox_LostFocus(object sender, EventArgs e)
		{
			m_popup.Hide();
		}

		private void textBox_LostFocus(object sender, System.EventArgs e)
		{
			_FinishTextEdit();
		}

		#endregion

		#region helpers

		/// <summary>
		/// Listeners are notified first. Update then forces the paint, which rebuilds m_editList
		/// before the scroll size is computed from it.
		/// </summary>
		void _OnQueryChanged()
		{
			// notify listeners of change
			if (QueryChanged != null)
				QueryChanged(this, EventArgs.Empty);

			// repaint
			Invalidate();
			Update();

			// prepare editables
			if (m_editList != null)
			{
				// enable scrollers
				Size		size = _GetDiagramSize();
				this.AutoScrollMinSize = size;
			}
		}

		/// <summary>
		/// Takes the furthest right and bottom box edges plus Delta, then subtracts the negative
		/// scroll offset to get the full content size. For example, a right edge of 305 with a
		/// scroll of -100 gives a width of 310 + 100 = 410.
		/// </summary>
		Size _GetDiagramSize()
		{
			// determine node extents
			Size			size = new Size(0, 0);

			foreach (QueryData qd in m_editList)
			{
				if (qd.Rectangle.Right > size.Width)
					size.Width = qd.Rectangle.Right + Consts.Delta;
				if (qd.Rectangle.Bottom > size.Height)
					size.Height = qd.Rectangle.Bottom + Consts.Delta;
			}
			size.Width = size.Width - AutoScrollPosition.X;
			size.Height = size.Height - AutoScrollPosition.Y;

			return size;
		}

		/// <summary>
		/// Rounded rectangle traced clockwise from the top edge, with corner arcs of diameter 14.
		/// </summary>
		GraphicsPath _GetBoxPath(Rectangle rect)
		{
			int				diameter = 14;

			float			x = rect.X;
			float			y = rect.Y;
			float			width = rect.Width;
			float			height = rect.Height;

			GraphicsPath	graphicsPath = new GraphicsPath();

			graphicsPath.AddLine(x + diameter, y, x + width - diameter, y);
			graphicsPath.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
			
			graphicsPath.AddLine(x + width, y + diameter, x + width, y + height - diameter);
			graphicsPath.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 0, 90);
			
			graphicsPath.AddLine(x + width - diameter, y + height, x + diameter, y + height);
			graphicsPath.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);
			
			graphicsPath.AddLine(x, y + height - diameter, x, y + diameter);
			graphicsPath.AddArc(x, y, diameter, diameter, 180, 90);

			graphicsPath.CloseFigure();

			return graphicsPath;
		}

		void _DrawBox(
			Graphics		graphics, 
			Point			pt,
			int				width,
			string			text)
		{
			// get node area
			Rectangle		rect = _GetNodeRect(pt, width);
			// check if mouse is in node area
			Point			ptf = this.PointToClient(Control.MousePosition);
			// Highlighting is decided at paint time from the current mouse position, which is why
			// OnMouseMove invalidates.
			bool			selected = rect.Contains(ptf.X, ptf.Y);

			// node brush
			// highlight if selected
			using (Brush nodeBrush = _GetNodeBrush(rect, selected))
			{
				// shadow
				using (GraphicsPath shadowPath = _GetBoxPath(new Rectangle(rect.X + 4, rect.Y + 3, rect.Width, rect.Height)))
				{
					graphics.FillPath(m_shadowBrush, shadowPath);
				}

				// node
				using (GraphicsPath nodePath = _GetBoxPath(rect))
				{
					// The fill is clipped to the rounded path so the gradient does not spill past
					// the corners. The outline is drawn after the clip is reset.
					graphics.SetClip(nodePath);
					graphics.FillRectangle(nodeBrush, rect);
					graphics.ResetClip();
					graphics.DrawPath(m_forePen, nodePath);
				}

				//
				// caption
				//
				graphics.DrawString(text, this.Font, m_foreBrush, rect, m_format);
			}

			pt.X += width;
		}

		/// <summary>
		/// A white brush for the hovered box, otherwise a pale blue to white gradient. The caller
		/// disposes either one.
		/// </summary>
		Brush _GetNodeBrush(Rectangle rect, bool selected)
		{
			if (selected)
				return new SolidBrush(Color.White);
			return new LinearGradientBrush(rect, Color.FromArgb(210, 222, 240), Color.White, 0F, true);
		}

		/// <summary>
		/// Insets by Delta on the left and top. A box at (0,0) becomes (5, 5, 145, 20).
		/// </summary>
		Rectangle _GetNodeRect(Point pt, int width)
		{
			return new Rectangle(pt.X + Consts.Delta, pt.Y + Consts.Delta, width - Consts.Delta, Consts.Height - Consts.Delta);
		}

		/// <summary>
		/// Returns the first box in drawing order that contains the point, or null.
		/// </summary>
		QueryData _FindEdit(Point find)
		{
			QueryData		qdFind = null;

			foreach (QueryData qd in m_editList)
			{
				if (qd.Rectangle.Contains(find))
				{
					qdFind = qd;
					break;
				}
			}

			return qdFind;
		}

		void _FinishTextEdit()
		{
			// Nothing is open, for example on a click while no edit is in progress.
			if (m_edit == null)
				return;

			string		valueStr = string.Empty;
			if (textBox.Visible)
				valueStr = textBox.Text;
			else
			{
				// combo is visible
				ListBox		listBox = (ListBox)m_popup.Content;
				// The popup is open but nothing is selected yet, so the edit stays open.
				if (listBox.SelectedIndex == -1)
					return;
				valueStr =  listBox.Items[listBox.SelectedIndex].ToString();
			}

			// The value is written before the controls are hidden and the query is repainted.
			m_edit.SetQuery(valueStr);
			m_edit = null;
			textBox.Hide();
			m_popup.Hide();

			// if something has changed, force redraw
			_OnQueryChanged();				
		}

		#endregion

		#region data binding

		/// <summary>
		/// Records a box for hit-testing. Its rectangle comes from _GetNodeRect with the same
		/// arguments _DrawBox uses, so the clickable area matches the drawn box.
		/// </summary>
		QueryData _AddQueryData(object query, Point pt)
		{
			QueryData		qd = new QueryData();

			qd.Connection = QbConnection;
			qd.Query = query;
			qd.Rectangle = _GetNodeRect(pt, Consts.Width);
			m_editList.Add(qd);

			return qd;
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.Location = new System.Drawing.Point(268, 126);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(100, 21);
			this.textBox.TabIndex = 1;
			this.textBox.Visible = false;
			this.textBox.LostFocus += new System.EventHandler(this.textBox_LostFocus);
			// 
			// QbQueryDesigner
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.textBox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "QbQueryDesigner";
			this.Size = new System.Drawing.Size(603, 150);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
