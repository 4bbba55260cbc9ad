/*
 * Lets a user build a NetSuite search object by clicking a tree of rounded boxes drawn with GDI+.
 * Each paint walks the search object through reflection and rebuilds the list of SearchData hit
 * regions. The top box shows the search type. Each array element or non-null property gets a name
 * box, with a value box or a nested object one column to its right, and rows stack downward. A
 * click finds the first SearchData under the cursor, asks it for choices, and shows either a popup
 * list or an inline text box. The chosen text goes through SearchData.SetSearch, which changes the
 * object graph, and OnSearchChanged raises SearchChanged and repaints; clicks and scroll sizing
 * use the regions from the last paint.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using WelreRio.NetSuite;

namespace WelreRio.SqlServer.SSIS
{
	public class NetSuiteSearchDesigner : UserControl
	{
		/// <summary>
		/// Layout sizes in pixels, passed to ItemSize on the first paint, plus the list entry that
		/// means deleting an item.
		/// </summary>
		private static class Consts
		{
			/// <summary>
			/// Column step for each box; GetRectangle draws the box narrower than this by Delta.
			/// </summary>
			public const int Width = 200;
			public const int Height = 25;
			public const int Delta = 5;

			public const string ItemSeparator = ",";
			/// <summary>
			/// SetSearch compares the chosen text to this exact string to take the remove branch.
			/// </summary>
			public const string RemoveItem = "[Remove]";
		}

		//control to pop up
		private sealed class ResizableLB : ListBox
		{
			/// <summary>
			/// IntegralHeight is off so the list height follows the resizable popup instead of
			/// snapping to whole rows.
			/// </summary>
			public ResizableLB()
			{
				DoubleBuffered = true;
				ResizeRedraw = true;
				IntegralHeight = false;
			}

			protected override void WndProc(ref Message m)
			{
				// Expects to be hosted in a Popup; messages the popup handles for edge dragging do
				// not reach the list box.
				Popup popUp = this.Parent as Popup;
				if(popUp.ProcessResizing(ref m))
					return;
				base.WndProc(ref m);
			}
		}

		//search data
		private sealed class SearchData
		{
			/// <summary>
			/// Used only to list saved searches for a savedSearch property.
			/// </summary>
			public IConnection Connection;
			/// <summary>
			/// The object this box edits: the whole search for the top box, the owning object for
			/// name and value boxes, or the array itself for array boxes.
			/// </summary>
			public Object Search;
			/// <summary>
			/// Hit region in client coordinates including the scroll offset, the same rectangle
			/// DrawRectangle draws.
			/// </summary>
			public Rectangle Rectangle;
			public bool IsTop;
			/// <summary>
			/// Object that owns the array property, so added or removed items can be written back
			/// as a new array.
			/// </summary>
			public object Parent;
			/// <summary>
			/// Non-empty only on name boxes: the property name for object rows, the element's type
			/// name for array rows.
			/// </summary>
			public string RemoveProperty;
			/// <summary>
			/// Value boxes: the property edited. Array boxes: the parent's array property. Null on
			/// an object's trailing empty box, where the choice names a property to add.
			/// </summary>
			public PropertyInfo PropertyInfo;
			/// <summary>
			/// Element position for array boxes; -1 marks the trailing add box.
			/// </summary>
			public int SearchIndex = -1;

			/// <summary>
			/// Returns the popup choices; an empty array makes OnMouseClick open the text box for
			/// value boxes or do nothing for name boxes. The checks run in order: top box,
			/// savedSearch, removal, enum, bool, array, then unset properties of a complex object.
			/// </summary>
			public string[] GetEditList()
			{
				string[] editList = new string[0];
				Type vt = Search.GetType();

				//top object
				if(this.IsTop)
				{
					//allowed types
					ArrayList types = new ArrayList();
					// Already sorted by name in the static constructor.
					Array.ForEach(searchTypes, delegate(Type t)
					{
						types.Add(t.Name);
					}
					);
					editList = (string[])types.ToArray(typeof(string));
				}
				//saved search
				else if(PropertyInfo != null && PropertyInfo.Name == "savedSearch")
				{
					// Saved searches for the owning object's type, sorted alphabetically.
					editList = this.Connection.GetSavedSearch(vt);
					Array.Sort(editList);
				}
				else
				{
					//native type
					Type type = null;
					// Element type for arrays, property type for value boxes, or the object's own
					// type for the trailing add box.
					if(vt.IsArray)
						type = vt.GetElementType();
					else if(PropertyInfo != null)
						type = PropertyInfo.PropertyType;
					else
						type = vt;

					if(!String.IsNullOrEmpty(RemoveProperty))
					{
						// Array rows short-circuit before this property is used. Removal is
						// offered for array items and string or complex properties; other name
						// boxes get an empty list, so clicking them does nothing.
						PropertyInfo propertyInfo = type.GetProperty(RemoveProperty);
						//array or string or complex
						if(vt.IsArray || propertyInfo.PropertyType == typeof(System.String) || NsRecord.IsComplexType(propertyInfo.PropertyType))
							editList = new string[1] { Consts.RemoveItem };
					}
					//enums
					else if(type.IsSubclassOf(typeof(System.Enum)))
						editList = Enum.GetNames(type);
					else if(type == typeof(System.Boolean))
						editList = new string[2] { Boolean.FalseString, Boolean.TrueString };
					//array and grouping
					else if(vt.IsArray)
					{
						//abstract
						if(type.IsAbstract)
						{
							ArrayList names = new ArrayList();
							// For an abstract element type, the concrete types listed by
							// XmlInclude attributes are offered for adding.
							foreach(XmlIncludeAttribute attribute in type.GetCustomAttributes(typeof(XmlIncludeAttribute), true))
								names.Add(attribute.Type.Name);
							editList = (string[])names.ToArray(typeof(string));
						}
						else if(this.SearchIndex == -1)
							editList = new string[1] { type.Name };
					}
					//complex
					else if(NsRecord.IsComplexType(type))
					{
						ArrayList names = new ArrayList();
						// Only properties that are still null are offered, so picking one adds a
						// new row.
						foreach(PropertyInfo propertyInfo in type.GetProperties())
						{
							if(propertyInfo.GetValue(Search, null) == null)
								names.Add(propertyInfo.Name);
						}
						names.Sort();
						editList = (string[])names.ToArray(typeof(string));
					}
				}

				return editList;
			}

			/// <summary>
			/// Text for a box: the type name for the top box, ToString of the element or property
			/// value, or empty for add boxes.
			/// </summary>
			public string GetSearch()
			{
				string valueStr = String.Empty;

				if(this.IsTop)
					return Search.GetType().Name;

				if(Search.GetType().IsArray)
				{
					if(this.SearchIndex == -1)
						return valueStr;
					valueStr = ((Array)Search).GetValue(this.SearchIndex).ToString();
				}
				else
				{
					if(PropertyInfo == null)
						return String.Empty;

					valueStr = PropertyInfo.GetValue(Search, null).ToString();
					// A property with a paired flag is shown empty while the flag is false; for a
					// property named Foo the flag is searchFoosearch.
					PropertyInfo boolProperty = GetSearchedBoolProperty(PropertyInfo.Name);
					if(boolProperty != null && !(bool)boolProperty.GetValue(Search, null))
						valueStr = String.Empty;
				}

				return valueStr;
			}

			/// <summary>
			/// Applies chosen or typed text. The top box builds a new search instance, which the
			/// caller copies back. Arrays remove, add or set one element. Objects clear a property,
			/// add one with a default value, or parse the text into it.
			/// </summary>
			public void SetSearch(string valueStr)
			{
				Type vt = Search.GetType();
				PropertyInfo propertyBoolValue = null;

				//top assignment
				if(IsTop && !vt.Name.Equals(valueStr, StringComparison.OrdinalIgnoreCase))
				{
					// Case-insensitive match against the names GetEditList offered.
					Type type = Array.Find(searchTypes, delegate(Type t)
					{
						return String.Equals(t.Name, valueStr, StringComparison.OrdinalIgnoreCase);
					}
					);
					// Needs a public parameterless constructor.
					Search = type.GetConstructor(new Type[0]).Invoke(new object[0]);
					return;
				}
				// Picking the type already chosen changes nothing.
				if(IsTop)
					return;

				//delete action for an array type
				if(vt.IsArray)
				{
					Type type = vt.GetElementType();
					Array valueArray = (Array)Search;

					//remove operation
					if(valueStr == Consts.RemoveItem && !String.IsNullOrEmpty(RemoveProperty))
					{
						// Arrays cannot shrink, so a list copy without the item at SearchIndex is
						// written to Parent as a new array of the element type.
						ArrayList arrayList = new ArrayList(valueArray);
						arrayList.RemoveAt(this.SearchIndex);
						this.PropertyInfo.SetValue(Parent, arrayList.ToArray(type), null);
						return;
					}
					//add operation
					else if(this.SearchIndex == -1)
					{
						// Appends a default element; for an abstract element type the chosen name
						// is first resolved to a concrete type.
						ArrayList arrayList = new ArrayList(valueArray);
						Type t = type;
						//abstract type need to get real class
						if(t.IsAbstract)
							t = WelreRio.NetSuite.Connection.GetNsType(valueStr);
						arrayList.Add(GetDefaultValue(t));
						this.PropertyInfo.SetValue(Parent, arrayList.ToArray(type), null);
						return;
					}

					//assign value
					Object valueObj = null;
					// Empty text leaves the element unchanged.
					if(String.IsNullOrEmpty(valueStr))
						return;
					if(type == typeof(string))
						valueObj = valueStr;
					else if(type.IsSubclassOf(typeof(System.Enum)))
						valueObj = Enum.Parse(type, valueStr);
					else
						try
						{
							// Text that will not convert is ignored and the old value stays.
							valueObj = Convert.ChangeType(valueStr, type);
						}catch
						{
							return;
						}
					// The array is the same object the parent holds, so setting the element needs
					// no write-back.
					valueArray.SetValue(valueObj, this.SearchIndex);
					return;
				}

				//remove operation
				if(valueStr == Consts.RemoveItem && !String.IsNullOrEmpty(this.RemoveProperty))
				{
					// Clears the property and switches its paired flag off, if it has one.
					vt.GetProperty(this.RemoveProperty).SetValue(Search, null, null);
					propertyBoolValue = GetSearchedBoolProperty(RemoveProperty);
					if(propertyBoolValue != null)
						propertyBoolValue.SetValue(Search, false, null);
					return;
				}

				if(PropertyInfo == null)
				{
					// Trailing add box: the chosen name picks the property, which gets a default
					// value and has its flag set so it shows as a row on the next paint.
					PropertyInfo = vt.GetProperty(valueStr);
					PropertyInfo.SetValue(Search, GetDefaultValue(PropertyInfo.PropertyType), null);
					propertyBoolValue = GetSearchedBoolProperty(valueStr);
					if(propertyBoolValue != null)
						propertyBoolValue.SetValue(Search, true, null);
					return;
				}

				// The flag follows whether text was given and is set before the empty check, so
				// clearing the text keeps the old value but hides it in GetSearch.
				propertyBoolValue = GetSearchedBoolProperty(PropertyInfo.Name);
				if(propertyBoolValue != null)
					propertyBoolValue.SetValue(Search, !String.IsNullOrEmpty(valueStr), null);

				Type propertyType = PropertyInfo.PropertyType;

				Object propertyValue = null;
				//value into property
				if(String.IsNullOrEmpty(valueStr))
					return;
				if(propertyType.IsSubclassOf(typeof(System.Enum)))
					propertyValue = Enum.Parse(propertyType, valueStr);
		  else if(propertyType == typeof(Guid))
				try
				{
					// Invalid Guid text is ignored.
					propertyValue = new Guid(valueStr);
				}catch
				{
					return;
				}
			else
				try
				{
					// Uses the current culture; failed conversions leave the property unchanged.
					propertyValue = Convert.ChangeType(valueStr, propertyType);
				}catch
				{
					return;
				}

				PropertyInfo.SetValue(Search, propertyValue, null);
			}

			/// <summary>
			/// Starting value for a new property or element: empty string, false, zero-tick
			/// DateTime, empty Guid, first enum name, an empty array, or a new complex instance.
			/// </summary>
			private object GetDefaultValue(Type type)
			{
				Object value = null;

				//primitive
				if(type == typeof(string))
					value = String.Empty;
				else if(type == typeof(bool))
					value = false;
				else if(type == typeof(DateTime))
					value = new DateTime(0);
				else if(type == typeof(Guid))
					value = Guid.Empty;
				else if(type.IsSubclassOf(typeof(System.Enum)))
					value = Enum.Parse(type, Enum.GetNames(type)[0]);
				//array
				else if(type.IsArray)
					value = type.GetConstructor(new Type[] { typeof(int) }).Invoke(new object[] { 0 });
				//complex
				else if(NsRecord.IsComplexType(type))
					value = type.GetConstructor(new Type[0]).Invoke(new object[0]);
				else
				{
					// Other types start from the text "1" converted to the type, giving 1 for an
					// int.
					value = "1";
					value = Convert.ChangeType(value, type);
				}

				return value;
			}

			private PropertyInfo GetSearchedBoolProperty(string name)
			{
				// Null when the type has no such flag property.
				return Search.GetType().GetProperty(String.Format("search{0}{1}", name, "search")); ;
			}
		}
		//types
		private static readonly Type[] searchTypes;
		/// <summary>
		/// Handed to every SearchData for saved-search lookups.
		/// </summary>
		private IConnection connection;
		/// <summary>
		/// Root object being edited; the Search setter never stores null.
		/// </summary>
		private object search;
		/// <summary>
		/// Hit regions in drawing order; replaced on every paint and null until the first.
		/// </summary>
		private ArrayList searchDatas;
		private Pen combineLine;
		private Brush foreBrush;
		private Brush backBrush;
		private StringFormat stringFormat;
		/// <summary>
		/// Box whose popup or text box is open; null when no edit is pending.
		/// </summary>
		private SearchData currentSearchData;
		private Popup popUp;
		/// <summary>
		/// Created on the first paint because it is built from the control.
		/// </summary>
		private ItemSize itemSize;
		private IContainer components;
		private System.Windows.Forms.TextBox editBox;

		static NetSuiteSearchDesigner()
		{
			// Sorting by name fixes the list order and makes searchTypes[0] the default search.
			searchTypes = WelreRio.NetSuite.Connection.GetSearchRecordTypeList();

			//order by name
			Array.Sort(searchTypes, delegate(Type a, Type b)
			{
				return a.Name.CompareTo(b.Name);
			}
			);
		}

		//constructor
		public NetSuiteSearchDesigner()
		{
			InitializeComponent();

			// User painting with double buffering keeps the full repaint on each mouse move from
			// flickering.
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);

			ListBox lb = new ResizableLB();
			// Losing focus only hides the popup; a selection applies at once.
			lb.LostFocus += LbLostFocus;
			lb.SelectedIndexChanged += LbSelectedIndexChanged;
			this.popUp = new Popup(lb);
			this.popUp.Resizable = true;
			this.combineLine = new Pen(ForeColor);
			this.foreBrush = new SolidBrush(ForeColor);
			this.backBrush = new SolidBrush(Color.LightGray);
			this.stringFormat = new StringFormat();
			this.stringFormat.LineAlignment = StringAlignment.Center;
			this.stringFormat.Alignment = StringAlignment.Center;
		}

		//search tree changed
		public event EventHandler SearchChanged;

		//connection
		public IConnection Connection
		{
			set { this.connection = value; }
		}

		//search
		public object Search
		{
			get { return this.search; }
			set
			{
				// Null becomes a new instance of the first search type; every set raises
				// SearchChanged and repaints.
				if(value == null)
					value = searchTypes[0].GetConstructor(new Type[0]).Invoke(new object[0]);
				this.search = value;
				OnSearchChanged();
			}
		}

		//dispose
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
				popUp.Dispose();
				combineLine.Dispose();
				foreBrush.Dispose();
				backBrush.Dispose();
				stringFormat.Dispose();
			}

			base.Dispose(disposing);
		}

		//ovveride OnPaint event
		protected override void OnPaint(PaintEventArgs e)
		{
			// Created here on first use; callers outside paint assume a paint has already
			// happened.
			if(this.itemSize == null)
				this.itemSize = new ItemSize(this, Consts.Width, Consts.Height, Consts.Delta);

			base.OnPaint(e);

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// Starting at the scroll position puts every rectangle in client coordinates, so
			// clicks hit-test without conversion.
			Point point = new Point(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);

			//draw gui elements
			this.searchDatas = new ArrayList();
			// Also registers the top box as the first hit region.
			SearchData searchData = CreateSearchData(this.search, point);
			searchData.IsTop = true;
			DrawRectangle(e.Graphics, point, this.itemSize.Width, searchData.GetSearch());
			point.X += this.itemSize.Width + this.itemSize.Delta;

			DrawObject(e.Graphics, this.search, null, ref point);
		}

		//override on mouse move
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Repaints everything so DrawRectangle can highlight the box under the cursor.
			base.OnMouseMove(e);

			//redraw for hover highlight
			Invalidate();
		}

		//override on mouse click
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);

			// Commits any pending edit before a new box is chosen.
			EditResult_Click();

			Point point = new Point(e.X, e.Y);
			// First region in drawing order wins.
			this.currentSearchData = GetSearchDataAtPoint(point);
			if(this.currentSearchData == null)
				return;

			this.popUp.Width = this.currentSearchData.Rectangle.Width;

			// The popup keeps the box width and at least 50 pixels of height.
			this.popUp.MinimumSize = new Size(this.popUp.Width, 50);

			ListBox lb = (ListBox)this.popUp.Content;
			lb.Items.Clear();
			//update editBox position
			this.editBox.Location = this.currentSearchData.Rectangle.Location;
			this.editBox.Size = this.currentSearchData.Rectangle.Size;

			//set list source
			string[] sourceList = this.currentSearchData.GetEditList();

			//null object or complex object
			if(sourceList.Length == 0)
			{
				//complex object
				if(String.IsNullOrEmpty(this.currentSearchData.RemoveProperty))
				{
					// Value with no fixed choices: the text box is placed over the box and commits
					// on lost focus.
					this.editBox.Text = this.currentSearchData.GetSearch();
					this.editBox.Show();
					this.editBox.Select();
				}
				else
					this.currentSearchData = null;
				// A name box with nothing to offer leaves no edit pending.
				return;
			}

			lb.Items.AddRange(sourceList);

			//limit height
			this.popUp.Height = 300;
			// Shown just below the box in screen coordinates.
			Point screenPoint = PointToScreen(new Point(this.currentSearchData.Rectangle.X, this.currentSearchData.Rectangle.Bottom));
			this.popUp.Show(screenPoint);
		}

		//override resize evemt
		protected override void OnResize(EventArgs e)
		{
			// Scroll extent is taken from the regions of the last paint.
			base.OnResize(e);

			//autoscrol size
			if(this.searchDatas != null)
			{
				Size size = GetAllSearchDataBounds();
				AutoScrollMinSize = size;
			}
		}

		//add complex object
		private void DrawObject(Graphics graphics, object obj, PropertyInfo parentProperty, ref Point point)
		{
			// Lays out obj, or its parentProperty value, at point; point is passed by reference so
			// the caller continues below the last row. Each row puts a name box at point.X and the
			// value or nested object one column right, then returns X and moves down a row. An
			// empty trailing box is added always for arrays and for objects with a null property;
			// otherwise Y steps back the row the loop advanced past.
			bool addEndDatas = false;
			SearchData searchData = null;

			// Without parentProperty the object itself is laid out.
			object propertyObject = parentProperty != null ? parentProperty.GetValue(obj, null) : obj;
			Type vt = propertyObject.GetType();
			if(vt.IsArray)
			{ //array case
				Type type = vt.GetElementType();
				Array values = (Array)propertyObject;
				int index;

				for(int valuesLength = values.Length, i = 0;i < valuesLength;i++)
				{
					#region add remove item

					Object value = values.GetValue(i);
					// An array item's name box shows the element's runtime type name.
					string valueStr = value.GetType().Name;

					//create gui elements
					searchData = CreateSearchData(propertyObject, point);
					searchData.Parent = obj;
					searchData.PropertyInfo = parentProperty;
					searchData.SearchIndex = i;
					// RemoveProperty marks this as a name box; SearchIndex picks the item to
					// remove.
					searchData.RemoveProperty = valueStr; //set this to point array items
					DrawRectangle(graphics, point, this.itemSize.Width, valueStr);
					index = point.X;
					point.X += this.itemSize.Width + this.itemSize.Delta;
					#endregion

					//draw contents
					if(NsRecord.IsComplexType(value.GetType()))
						DrawObject(graphics, value, null, ref point);
					else
					{
						//create data item
						searchData = CreateSearchData(propertyObject, point);
						// Simple element: value box edited in place in the array.
						searchData.SearchIndex = i;
						DrawRectangle(graphics, point, this.itemSize.Width, searchData.GetSearch());
					}
					// Back to the name column for the next row.
					point.X = index;
					point.Y += this.itemSize.Height + this.itemSize.Delta;
				}

				//always add empty to array
				addEndDatas = true;
			}
			else 
			{ //draw complex
				PropertyInfo[] infos = vt.GetProperties();

				foreach(PropertyInfo propertyInfo in infos)
				{
					string propertyName = propertyInfo.Name;
					// Paired flag properties end in "search" and are never shown as rows.
					if(propertyName.EndsWith("search", StringComparison.Ordinal))
						continue;

					//empty items recorded too
					if(propertyInfo.GetValue(propertyObject, null) == null)
					{
						// Null properties get no row but need the trailing add box.
						addEndDatas = true;
						continue;
					}

					//create gui elements
					searchData = CreateSearchData(propertyObject, point);
					// Name box used to remove this property.
					searchData.RemoveProperty = propertyInfo.Name; //set this to handle complex objects
					DrawRectangle(graphics, point, this.itemSize.Width, propertyInfo.Name);
					int index = point.X;
					point.X += this.itemSize.Width + this.itemSize.Delta;

					// Nested objects get the owner and property so nested arrays know where to
					// write back.
					if(NsRecord.IsComplexType(propertyInfo.PropertyType))
						DrawObject(graphics, propertyObject, propertyInfo, ref point);
					else
					{
						//create data item
						searchData = CreateSearchData(propertyObject, point);
						// Value box for a simple property.
						searchData.PropertyInfo = propertyInfo;
						DrawRectangle(graphics, point, this.itemSize.Width, searchData.GetSearch());
					}
					point.X = index;
					point.Y += this.itemSize.Height + this.itemSize.Delta;
				}
			}

			//next on the same row
			if(addEndDatas)
			{
				// Drawn one row below the last. For arrays it carries Parent and PropertyInfo with
				// SearchIndex -1, so SetSearch adds; for objects PropertyInfo stays null, so the
				// choice names a property.
				searchData = CreateSearchData(propertyObject, point);
				if(vt.IsArray)
				{
					searchData.Parent = obj;
					searchData.PropertyInfo = parentProperty;
				}
				DrawRectangle(graphics, point, this.itemSize.Width, String.Empty);
			}
			else
				point.Y -= this.itemSize.Height + this.itemSize.Delta;
		}

		#region eventHandlers

		//LB selection 
		private void LbSelectedIndexChanged(object sender, EventArgs e)
		{
			// A list selection commits at once.
			EditResult_Click();
		}
		//LB lost focus
		private void LbLostFocus(object sender, EventArgs e)
		{
			// Hides without applying anything.
			this.popUp.Hide();
		}
		//edit box lost focus
		private void EditBoxLostFocus(object sender, EventArgs e)
		{
			// Typed text commits when the box loses focus.
			EditResult_Click();
		}

		#endregion

		#region SSIS

		//change search
		private void OnSearchChanged()
		{
			// Listeners are told first, then Update repaints at once so searchDatas matches the
			// new object before the scroll size is computed from it.
			if(this.SearchChanged != null)
				this.SearchChanged(this, EventArgs.Empty);

			this.Invalidate();
			this.Update();

			//agjust scroll
			if(this.searchDatas != null)
			{
				Size size = GetAllSearchDataBounds();
				AutoScrollMinSize = size;
			}
		}

		//bounds of all
		private Size GetAllSearchDataBounds()
		{
			// Takes the far right and bottom edges plus Delta, then subtracts the non-positive
			// scroll position; with an edge at 400 and a scroll of 100, the width is 400 plus
			// Delta plus 100.
			Size size = new Size(0, 0);
			foreach(SearchData dt in this.searchDatas)
			{
				if(dt.Rectangle.Right > size.Width)
					size.Width = dt.Rectangle.Right + this.itemSize.Delta;
				if(dt.Rectangle.Bottom > size.Height)
					size.Height = dt.Rectangle.Bottom + this.itemSize.Delta;
			}

			size.Width = size.Width - this.AutoScrollPosition.X;
			size.Height = size.Height - this.AutoScrollPosition.Y;

			return size;
		}

		#endregion

		#region gdi

		//create general shape
		private GraphicsPath CreateGraphicsPath(Rectangle rectangle)
		{
			// Rounded rectangle with 14-pixel corner arcs, traced clockwise from the top edge; the
			// caller disposes the path.
			int curveSize = 14;
			float x = rectangle.X;
			float y = rectangle.Y;
			float width = rectangle.Width;
			float height = rectangle.Height;

			GraphicsPath path = new GraphicsPath();

			path.AddLine(x + curveSize, y, x + width - curveSize, y);
			path.AddArc(x + width - curveSize, y, curveSize, curveSize, 270f, 90f);
			path.AddLine(x + width, y + curveSize, x + width, y + height - curveSize);
			path.AddArc(x + width - curveSize, y + height - curveSize, curveSize, curveSize, 0f, 90f);
			path.AddLine(x + width - curveSize, y + height, x + curveSize, y + height);
			path.AddArc(x, y + height - curveSize, curveSize, curveSize, 90f, 90f);
			path.AddLine(x, y + height - curveSize, x, y + curveSize);
			path.AddArc(x, y, curveSize, curveSize, 180f, 90f);
			path.CloseFigure();

			return path;
		}

		//draw a rectangle
		private void DrawRectangle(Graphics Graphics, Point point, int width, string text)
		{
			// Same rectangle CreateSearchData stores, so what is drawn matches what is clicked.
			Rectangle rectangle = GetRectangle(point, width);
			Point mousePoint = this.PointToClient(Control.MousePosition);
			bool mouseOver = rectangle.Contains(mousePoint.X, mousePoint.Y);

			using(Brush back = GetBrush(rectangle, mouseOver))
			{
				// Shadow offset by 4 and 3 pixels, drawn first so the box covers it.
				using(GraphicsPath shadowPath = CreateGraphicsPath(new
		Rectangle(rectangle.X + 4, rectangle.Y + 3, rectangle.Width, rectangle.Height)))
				{
					Graphics.FillPath(this.backBrush, shadowPath);
				}

				using(GraphicsPath path = CreateGraphicsPath(rectangle))
				{
					// Clipping to the rounded path keeps the fill inside the corners.
					Graphics.SetClip(path);
					Graphics.FillRectangle(back, rectangle);
					Graphics.ResetClip();

					Graphics.DrawPath(this.combineLine, path);
				}

				Graphics.DrawString(text, Font, this.foreBrush, rectangle, this.stringFormat);
			}

			point.X += width;
		}

		//draw fill brush
		private Brush GetBrush(Rectangle rect, bool mouseOver)
		{
			// White on hover, otherwise a gradient; the caller disposes the brush.
			if(mouseOver)
				return new SolidBrush(Color.White);
			return new LinearGradientBrush(rect, Color.FromArgb(210, 222, 240), Color.White, 0f, true);
		}

		//get rectangle
		private Rectangle GetRectangle(Point point, int width)
		{
			// Insets the box by Delta on the left and top; with width 200, height 25 and delta 5,
			// point (0,0) gives a 195 by 20 box at (5,5).
			return new Rectangle(point.X + this.itemSize.Delta, point.Y + this.itemSize.Delta, width - this.itemSize.Delta, this.itemSize.Height - this.itemSize.Delta);
		}

		#endregion

		//create new search item
		private SearchData CreateSearchData(object search, Point point)
		{
			// Appends to searchDatas, so it may only run during a paint after the list is reset.
			SearchData searchData = new SearchData();
			searchData.Connection = this.connection;
			searchData.Search = search;
			searchData.Rectangle = GetRectangle(point, this.itemSize.Width);
			this.searchDatas.Add(searchData);

			return searchData;
		}

		//first item at point
		private SearchData GetSearchDataAtPoint(Point point)
		{
			// First region in drawing order that contains the point.
			SearchData searchDataFind = null;
			foreach(SearchData searchData in this.searchDatas)
			{
				if(searchData.Rectangle.Contains(point))
				{
					searchDataFind = searchData;
					break;
				}
			}
			return searchDataFind;
		}

		//edit result
		private void EditResult_Click()
		{
			// Applies text box or list selection to the pending box; a top box change replaces the
			// root search.
			if(this.currentSearchData == null)
				return;

			string editResult = String.Empty;

			//editBox or listBox
			if(this.editBox.Visible)
				editResult = this.editBox.Text;
			else
			{
				ListBox listBox = (ListBox)this.popUp.Content;
				// No selection yet: nothing is applied and the popup stays open.
				if(listBox.SelectedIndex == -1)
					return;
				editResult = listBox.Items[listBox.SelectedIndex].ToString();
			}
			//assign value
			this.currentSearchData.SetSearch(editResult);

			//top search object changed

			if(this.currentSearchData.IsTop)
				this.search = this.currentSearchData.Search;

			// Cleared before hiding so focus events raised while the editors hide find no pending
			// edit.
			this.currentSearchData = null;
			this.editBox.Hide();
			this.popUp.Hide();
			OnSearchChanged();
		}

		//initializer
		private void InitializeComponent()
		{
			this.editBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// editBox
			// 
			this.editBox.Location = new System.Drawing.Point(268, 126);
			this.editBox.Name = "editBox";
			this.editBox.Size = new System.Drawing.Size(100, 21);
			this.editBox.TabIndex = 1;
			this.editBox.Visible = false;
			this.editBox.LostFocus += new System.EventHandler(this.EditBoxLostFocus);
			// 
			// SearchMultiControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.editBox);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SearchMultiControl";
			this.Size = new System.Drawing.Size(603, 150);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
