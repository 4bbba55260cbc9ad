/*
 * Draws a search object as a grid of rounded boxes, laid out left to right and top to bottom, and
 * lets the user edit it by clicking those boxes. Each paint rebuilds m_editList with one
 * SearchData per drawn box. That SearchData records the object, property, array index or removable
 * property the box stands for. A click hit-tests that list and asks the SearchData for its
 * choices, then shows either a popup list or an inline text box. Committing a choice goes through
 * SearchData.SetSearch, which changes the object by reflection; _OnSearchChanged then raises
 * SearchChanged, repaints synchronously and recomputes the scroll area.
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
		/// Raised after every change to Search, both from the property setter and after an edit is
		/// committed.
		/// </summary>
		public event EventHandler SearchChanged;

		#region Private

		/// <summary>
		/// Edit target for one drawn box. Search is the object or array the box belongs to, and the
		/// other fields pick the kind of box. IsTop marks the root type box, RemoveProperty a name
		/// box that offers removal, PropertyInfo a property value and SearchIndex an array element.
		/// The trailing add box of an array also carries Parent and PropertyInfo so the enlarged
		/// array can be stored back.
		/// </summary>
		private class SearchData
		{
			public WelreRio.NetSuite.IConnection Connection;
			public object Search;
			public Rectangle Rectangle;
			public bool IsTop;
			public object Parent;
			public string RemoveProperty;
			public PropertyInfo PropertyInfo;
			/// <summary>
			/// -1 means the box is not tied to an existing array element.
			/// </summary>
			public int SearchIndex = -1;

			/// <summary>
			/// Returns the popup choices; an empty array makes OnMouseClick use the text box, or
			/// ignore the click on a name box. The root box offers every search type name, and
			/// savedSearchId offers the connection's sorted saved searches for the owning type.
			/// Name boxes offer [Remove] for array elements and for string or complex properties.
			/// Otherwise the choices are enum names, True/False, an abstract element type's
			/// XmlInclude subtypes or the element type's own name for an add box, or the sorted
			/// null property names of a complex object.
			/// </summary>
			public string[] GetEditList ()
			{
				string[] items = new string[] {};

				Type type = this.Search.GetType();

				if (this.IsTop)
				{
					ArrayList types = new ArrayList();
					Array.ForEach(NetSuiteSearchDesigner.g_types, delegate (Type item)
					{
						types.Add(item.Name);
					});

					items = (string[])types.ToArray(typeof(string));
				}
				else
				{
					if (this.PropertyInfo != null && this.PropertyInfo.Name == "savedSearchId")
					{
						items = this.Connection.GetSavedSearch(type);
						Array.Sort(items);
					}
					else
					{
						Type baseType = null;

						if (type.IsArray)
							baseType = type.GetElementType();
						else if (this.PropertyInfo != null)
							baseType = this.PropertyInfo.PropertyType;
						else
							baseType = type;

						if (!string.IsNullOrEmpty(this.RemoveProperty))
						{
							PropertyInfo pi = baseType.GetProperty(this.RemoveProperty);

							// type.IsArray is tested first, so for array elements, whose
							// RemoveProperty holds a type name rather than a property name, pi is
							// never dereferenced.
							if (type.IsArray || pi.PropertyType == typeof(string) || NsRecord.IsComplexType(pi.PropertyType))
								items = new string[] {Consts.RemoveItem};
						}
						else if (baseType.IsSubclassOf(typeof(Enum)))
							items = Enum.GetNames(baseType);
						else if (baseType == typeof(bool))
							items = new string[]{bool.TrueString, bool.FalseString};
						else
						{
							if (type.IsArray)
							{
								if (baseType.IsAbstract)
								{
									// Get sub types
									ArrayList subTypes = new ArrayList();

									XmlIncludeAttribute[] xmla =
										(XmlIncludeAttribute[]) baseType.GetCustomAttributes(typeof(XmlIncludeAttribute), true);

									foreach (XmlIncludeAttribute xml in xmla)
										subTypes.Add(xml.Type.Name);

									items = (string[])subTypes.ToArray(typeof(string));
								}
								else 
								{
									if (this.SearchIndex == -1)
										items = new string[]{baseType.Name};
								}
							}
							else 
							{
								if (NsRecord.IsComplexType(baseType))
								{
									ArrayList list = new ArrayList();

									PropertyInfo[] pa = baseType.GetProperties();

									// Get type
									foreach (PropertyInfo pi in pa)
									{
										// Only unset properties are offered, so choosing one adds
										// a new row; bool *Specified flags are value types, never
										// null, and so never listed.
										object value = pi.GetValue(this.Search, null);

										if (value == null)
											list.Add(pi.Name);
									}

									list.Sort();

									items = (string[])list.ToArray(typeof(string));
								}
							}
						}
					}
				}

				return items;
			}

			/// <summary>
			/// Text shown in a box: the type name for the root, the element's ToString for an array
			/// element, and empty for an array's add box. Otherwise it is the property value,
			/// blanked when the matching *Specified flag is false so unspecified values read as
			/// empty.
			/// </summary>
			public string GetSearch()
			{
				string str = string.Empty;

				if (this.IsTop)
					return this.Search.GetType().Name;

				if (this.Search.GetType().IsArray)
				{
					if (this.SearchIndex == -1)
						return str;
					
					Array search = (Array)this.Search;
					str = search.GetValue(this.SearchIndex).ToString();
				}
				else
				{
					if (this.PropertyInfo == null) return string.Empty;

					object v = this.PropertyInfo.GetValue(this.Search, null);
					str = v.ToString();
						
					// Check, if "Specified"
					PropertyInfo specifiedPI = this._GetSpecified(this.PropertyInfo.Name);
					
					if (specifiedPI != null)
					{
						bool specified = (bool)specifiedPI.GetValue(this.Search, null);
						if (!specified) 
							str = string.Empty;
					}
				}

				return str;
			}

			/// <summary>
			/// Applies a value picked in the popup or typed in the text box. For the root it
			/// replaces Search with a new instance of the named type, which _FinishTextEdit then
			/// copies into m_search. Arrays cannot grow or shrink, so adding or removing an element
			/// builds a new array through an ArrayList and stores it on Parent; an existing element
			/// is overwritten in place. For objects it clears a removed property, gives a newly
			/// added one a default value, or parses text into the property's type, keeping the
			/// *Specified flag in step.
			/// </summary>
			public void SetSearch (string valueStr)
			{
				Type type = this.Search.GetType();

				PropertyInfo specifiedPI = null;

				// Choosing the current root type keeps the existing object and all its settings.
				if (this.IsTop && type.Name.Equals(valueStr, StringComparison.OrdinalIgnoreCase))
					return;

				if (this.IsTop)
				{
					Type type1 = Array.Find(NetSuiteSearchDesigner.g_types, item => item.Name.Equals(valueStr, StringComparison.OrdinalIgnoreCase));
					this.Search = type1.GetConstructor(new Type[]{}).Invoke(new object[]{});
				} 
				else 
				{
					if (type.IsArray)
					{
						Type baseType = type.GetElementType();
						Array arr = (Array)this.Search;

						if (valueStr == Consts.RemoveItem && !string.IsNullOrEmpty(this.RemoveProperty))
						{
							ArrayList list = new ArrayList(arr);
							list.RemoveAt(this.SearchIndex);
							// PropertyInfo here is Parent's array-valued property, so the whole
							// array is replaced; removing index 1 of a 3-element array stores a
							// new 2-element array.
							this.PropertyInfo.SetValue(this.Parent, list.ToArray(baseType), null);
						} 
						else 
						{
							if (this.SearchIndex == -1)
							{
								ArrayList list = new ArrayList(arr);

								Type singleType = baseType;
								// An abstract element type cannot be created, so the popup offered
								// its XmlInclude subtypes and the chosen name is resolved to a
								// concrete type.
								if (singleType.IsAbstract)
									singleType = WelreRio.NetSuite.Connection.GetNsType(valueStr);

								list.Add(this._NewProperty(singleType));
								this.PropertyInfo.SetValue(this.Parent, list.ToArray(baseType), null);
							}
							else 
							{
								object value = null;

								// Empty input leaves the element unchanged, and text that fails to
								// convert is dropped without a message.
								if (string.IsNullOrEmpty(valueStr))
									return;

								if (baseType == typeof(string)) 
									value = valueStr;
								else if (baseType.IsSubclassOf(typeof(Enum))) 
									value = Enum.Parse(baseType, valueStr);
								else
								{
									try
									{
										value = Convert.ChangeType(valueStr, baseType);
									}
									catch
									{
										return;
									}
								}

								arr.SetValue(value, this.SearchIndex);
							}
						}
					}
					else 
					{
						if (valueStr == Consts.RemoveItem && !string.IsNullOrEmpty(this.RemoveProperty))
						{
							PropertyInfo specifiedPI1 = type.GetProperty(this.RemoveProperty);
							specifiedPI1.SetValue(this.Search, null, null);

							// Check, if "Specified"
							specifiedPI = this._GetSpecified(this.RemoveProperty);

							if (specifiedPI != null)
								specifiedPI.SetValue(this.Search, false, null);
									
						} 
						else 
						{
							// No PropertyInfo means an object's trailing add box: valueStr names a
							// null property listed by GetEditList, which gets a default value from
							// _NewProperty and is marked specified.
							if (this.PropertyInfo == null) 
							{
								this.PropertyInfo = type.GetProperty(valueStr);
								this.PropertyInfo.SetValue(this.Search, this._NewProperty(this.PropertyInfo.PropertyType), null);
								
								// Check, if "Specified"
								specifiedPI = this._GetSpecified(valueStr);

								if (specifiedPI != null)
									specifiedPI.SetValue(this.Search, true, null);

							} 
							else 
							{
								// Check, if "Specified"
								specifiedPI = this._GetSpecified(this.PropertyInfo.Name);
								
								// The flag follows whether the text is empty before any parsing,
								// so empty text marks the property unspecified and leaves its old
								// value in place, which GetSearch then shows blank.
								if (specifiedPI != null)
									specifiedPI.SetValue(this.Search, !string.IsNullOrEmpty(valueStr), null);

								Type type1 = PropertyInfo.PropertyType;
								object v = null;

								if (string.IsNullOrEmpty(valueStr))
									return;

								if (type1.IsSubclassOf(typeof(Enum))) 
									v = Enum.Parse(type1, valueStr);
								else if (type1== typeof(Guid))
								{
									try
									{
										v = new Guid(valueStr);
									}
									catch
									{
										return;
									}
								}
								else 
								{
									try
									{
										v = Convert.ChangeType(valueStr, type1);
									}
									catch
									{
										return;
									}
								}
								
								this.PropertyInfo.SetValue(this.Search, v, null);
							}
						}
					}
				}
			}

			/// <summary>
			/// Default value for a newly added property or array element. It is an empty string,
			/// false, the default DateTime, an empty Guid or the first enum name. An array type
			/// gets a zero-length array from its int-length constructor and a complex type its
			/// parameterless constructor. Other types such as numbers get the text "0" converted,
			/// giving 0 for an int.
			/// </summary>
			private object _NewProperty (Type type)
			{
				object obj = null;

				if (type == typeof(string)) 
					obj = string.Empty;
				else if (type == typeof(bool)) 
					obj = false;
				else if (type == typeof(DateTime)) 
					obj = new DateTime();
				else if (type == typeof(Guid)) 
					obj = Guid.Empty;
				else if (type.IsSubclassOf(typeof(Enum))) 
					obj = Enum.Parse(type, Enum.GetNames(type)[0]);
				else if (type.IsArray) 
				{
					ConstructorInfo ci = type.GetConstructor(new Type[]{typeof(int)});
					obj = ci.Invoke(new object[]{0});
				}
				else if (NsRecord.IsComplexType(type)) 
				{
					obj = type.GetConstructor(new Type[]{}).Invoke(new object[]{});
				}
				else 
				{
					obj = Convert.ChangeType("0", type);
				}

				return obj;
			}
			
			/// <summary>
			/// Looks up the companion bool property X + "Specified" on the Search object's type,
			/// for example X → XSpecified; null when there is none.
			/// </summary>
			private PropertyInfo _GetSpecified (string property)
			{
				Type type = this.Search.GetType();
				return type.GetProperty(property + "Specified");
			}
		}
		
		// Derive to fix VS2005 flickering
		private class ResizableLB : ListBox
		{
			public ResizableLB()
			{
				this.DoubleBuffered = true;
				this.ResizeRedraw = true;
				// IntegralHeight false lets the popup size the list to any pixel height instead of
				// whole rows.
				this.IntegralHeight = false;
			}
		
			protected override void WndProc(ref Message m)
			{
				// The list box is created as the Popup's content, so Parent is expected to be that
				// Popup; it sees each message first, and messages it handles go no further.
				if ((this.Parent as Popup).ProcessResizing(ref m))
					return;

				base.WndProc(ref m);
			}
		}
		
		/// <summary>
		/// Layout units in pixels. Each column steps Width + Delta = 205 across and each row Height
		/// + Delta = 30 down. Box rectangles are inset by Delta and are 195 wide and 20 high.
		/// </summary>
		private static class Consts
		{
			public const int Width = 200;
			public const int Height = 25;
			public const int Delta = 5;
			public const string ItemSeparator = ",";
			/// <summary>
			/// Popup entry for name boxes; SetSearch compares the chosen text with it to remove the
			/// item.
			/// </summary>
			public const string RemoveItem = "[Remove]";
		}

		/// <summary>
		/// Search types the root box can switch to, sorted by name in the static constructor; index
		/// 0 is also the default when Search is set to null.
		/// </summary>
		private static Type[] g_types;
		
		static NetSuiteSearchDesigner()
		{
			g_types = WelreRio.NetSuite.Connection.GetSearchRecordTypeList();
			
			Array.Sort(g_types, 
				delegate(Type x, Type y)
				{
					return x.Name.CompareTo(y.Name);
				});
		}

		private WelreRio.NetSuite.IConnection m_connection;
		private object m_search;
		/// <summary>
		/// Hit-test list with one SearchData per drawn box, rebuilt on every paint; null until the
		/// first paint, which OnResize and _OnSearchChanged check.
		/// </summary>
		private ArrayList m_editList;
		private Pen m_forePen;
		private Brush m_foreBrush;
		private Brush m_shadowBrush;
		private StringFormat m_format;
		/// <summary>
		/// The SearchData being edited between a click and the commit in _FinishTextEdit; null when
		/// no edit is open.
		/// </summary>
		private SearchData m_edit;
		private Popup m_popup;

		private System.ComponentModel.IContainer components = null;
		private TextBox textBox;

		#endregion Private

		public NetSuiteSearchDesigner()
		{
			this.InitializeComponent();
			
			// User painting with double buffering, since OnPaint redraws the whole diagram on
			// every mouse move.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);

			ListBox lb = new ResizableLB();
			lb.LostFocus += this.listBox_LostFocus;
			// Selecting an entry commits at once; losing focus only closes the popup without
			// applying anything.
			lb.SelectedIndexChanged += this.listBox_SelectedIndexChanged;

			this.m_popup = new Popup(lb);
			this.m_popup.Resizable = true;

			this.m_forePen = new Pen(this.ForeColor);
			this.m_foreBrush = new SolidBrush(this.ForeColor);
			this.m_shadowBrush = new SolidBrush(Color.LightGray);

			this.m_format = new StringFormat();
			this.m_format.LineAlignment = StringAlignment.Center;
			this.m_format.Alignment = StringAlignment.Center;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				this.m_popup.Dispose();
				this.m_forePen.Dispose();
				this.m_foreBrush.Dispose();
				this.m_shadowBrush.Dispose();
				this.m_format.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			
			// Drawing starts at the scroll offset, so the rectangles stored in m_editList are in
			// client coordinates and match mouse positions directly.
			Point pt = new Point(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
			
			// A click is hit-tested against the layout of the last paint.
			this.m_editList = new ArrayList();
			
			SearchData sd = this._AddSearchData(this.m_search, pt);
			sd.IsTop = true;

			this._DrawBox(e.Graphics, pt, 200, sd.GetSearch());
			pt.X += this._GetBoxWidth();
			// The tree starts one column to the right of the root type box, 205 pixels over.
			this._DrawSearch(e.Graphics, this.m_search, null, ref pt);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			
			// Repaints on every move so the box under the mouse gets the hover fill.
			this.Invalidate();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			
			// Commits any open text edit before the new click target is chosen.
			this._FinishTextEdit();
			
			Point pt = new Point(e.X, e.Y);
			
			this.m_edit = this._FindEdit(pt);
			
			if (this.m_edit == null) 
				return;
				
			this.m_popup.Width = this.m_edit.Rectangle.Width;
			this.m_popup.MinimumSize = new Size(this.m_popup.Width, 50);

			ListBox lb = (ListBox)this.m_popup.Content;
			lb.Items.Clear();
				
			this.textBox.Location = this.m_edit.Rectangle.Location;
			this.textBox.Size = this.m_edit.Rectangle.Size;
				
			string[] items = this.m_edit.GetEditList();
				
			// With no choices, a value box gets the inline text box over it, while a name box with
			// nothing to offer, such as a non-string simple property, ignores the click.
			if (items.Length == 0) 
			{
				if (string.IsNullOrEmpty(this.m_edit.RemoveProperty))
				{
					this.textBox.Text = this.m_edit.GetSearch();
					this.textBox.Show();
					this.textBox.Select();
				}
				else 
					this.m_edit = null;
			} 
			else 
			{
				lb.Items.AddRange(items);

				// The popup opens 300 pixels tall just below the clicked box, as wide as the box,
				// and cannot be resized below 50 pixels high.
				this.m_popup.Height = 300;
					
				Point popupLoc = this.PointToScreen(new Point(this.m_edit.Rectangle.X, this.m_edit.Rectangle.Bottom));
				this.m_popup.Show(popupLoc);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			
			if (this.m_editList != null)
			{
				Size ds = this._GetDiagramSize();
				this.AutoScrollMinSize = ds;
			}
		}

#region Properties

		public WelreRio.NetSuite.IConnection Connection
		{
			set {this.m_connection = value;}
		}
		
		/// <summary>
		/// Setting null substitutes a new instance of the first search type by name; every set
		/// raises SearchChanged and repaints.
		/// </summary>
		public object Search
		{
			get {return this.m_search;}
			set
			{
				if (value == null) 
				{
					Type type = g_types[0];
					value = type.GetConstructor(new Type[]{}).Invoke(new object[]{});
				}

				this.m_search = value;

				this._OnSearchChanged();
			}
		}

#endregion Properties

		/// <summary>
		/// Draws one object or array starting at pt and leaves pt.Y on the last row used, so the
		/// caller can step down one row. An object gets one row per non-null property, skipping
		/// *Specified flags: a name box, then a value box or a nested drawing one column to the
		/// right. An array gets one row per element, with its type name and value. A trailing empty
		/// add box follows every array and every object with a null property.
		/// </summary>
		private void _DrawSearch (Graphics gr, object parent, PropertyInfo parentProp, ref Point pt)
		{
			bool hasNewRow = false;

			SearchData sd = null;

			// With parentProp the value is read from the parent, so an array can later be replaced
			// on the parent through that property.
			object search = (parentProp != null) ? parentProp.GetValue(parent, null) : parent;

			// Get object or "ANY" items ?
			Type type = search.GetType();

			if (type.IsArray)
			{
				Type baseType = type.GetElementType();

				Array a = (Array)search;
				int cnt = a.Length;

				for (int i = 0; i < cnt; i++)
				{
					// Drawing remove button
					object value = a.GetValue(i);
					string ntype = value.GetType().Name;

					sd = this._AddSearchData(search, pt);
					
					sd.Parent = parent;
					sd.PropertyInfo = parentProp;
					sd.SearchIndex = i;
					// The element's type name in RemoveProperty only marks the box as removable;
					// the array and index locate the element.
					sd.RemoveProperty = ntype;
					this._DrawBox(gr, pt, 200, ntype);
					
					// Item
					int x = pt.X;
					pt.X += this._GetBoxWidth();

					Type valueType = value.GetType();

					if (NsRecord.IsComplexType(valueType)) 
					{
						this._DrawSearch(gr, value, null, ref pt);
					} 
					else 
					{
						sd = this._AddSearchData(search, pt);
						sd.SearchIndex = i;

						this._DrawBox(gr, pt, Consts.Width, sd.GetSearch());
					}

					pt.X = x;
					pt.Y += Consts.Height + Consts.Delta;
				}
				
				hasNewRow = true;
			} 
			else 
			{
				PropertyInfo[] pa = type.GetProperties();

				// Get real properties
				foreach (PropertyInfo pi in pa)
				{
					if (pi.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase))
						continue;

					object value = pi.GetValue(search, null);
					
					// Need to create dummy ?
					if (value == null) 
					{
						hasNewRow = true; 
						continue;
					}
					
					// Drawing remove button
					sd = this._AddSearchData(search, pt);
					
					sd.RemoveProperty = pi.Name;
					this._DrawBox(gr, pt, Consts.Width, pi.Name);
					
					// Item
					int x = pt.X;
					pt.X += this._GetBoxWidth();

					Type propType = pi.PropertyType;

					if (NsRecord.IsComplexType(propType))
					{
						this._DrawSearch(gr, search, pi, ref pt);
					}
					else 
					{
						sd = this._AddSearchData(search, pt);
						sd.PropertyInfo = pi;

						this._DrawBox(gr, pt, Consts.Width, sd.GetSearch());
					}

					pt.X = x;
					pt.Y += Consts.Height + Consts.Delta;
				}					
			}

			// After simple type, simple array, object array, objec..
			// Check if item must be created
			if (hasNewRow) 
			{
				sd = this._AddSearchData(search, pt);

				// if object array..., it will aid editing new item
				if (type.IsArray)
				{
					sd.Parent = parent;
					sd.PropertyInfo = parentProp;
				}

				this._DrawBox(gr, pt, Consts.Width, string.Empty);
			} 
			else 
			{
				// Without an add row, the last row step is undone so the caller's own step leaves
				// no blank row. For example, an object with two set properties drawn from Y = 0
				// uses rows 0 and 30 and returns with Y = 30.
				pt.Y -= Consts.Height + Consts.Delta;
			}
		}

		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this._FinishTextEdit();
		}

		private void listBox_LostFocus(object sender, EventArgs e)
		{
			this.m_popup.Hide();
		}

		private void textBox_LostFocus(object sender, EventArgs e)
		{
			this._FinishTextEdit();
		}

		private void _OnSearchChanged()
		{
			if (this.SearchChanged != null)
				this.SearchChanged(this, EventArgs.Empty);

			// Update paints synchronously, so m_editList matches the new object before the scroll
			// size is computed from it.
			this.Invalidate();
			this.Update();

			if (this.m_editList != null)
			{
				Size ds = this._GetDiagramSize();
				this.AutoScrollMinSize = ds;
			}
		}
		
		/// <summary>
		/// Scroll area: the furthest right and bottom box edges plus Delta, moved into content
		/// coordinates by subtracting AutoScrollPosition, which is zero or negative. A right edge
		/// of 400 while scrolled to X = -100 gives a width of 505.
		/// </summary>
		private Size _GetDiagramSize ()
		{
			Size size = new Size(0, 0);
			
			foreach (SearchData sd in this.m_editList)
			{
				if (sd.Rectangle.Right > size.Width)
					size.Width = sd.Rectangle.Right + Consts.Delta;

				if (sd.Rectangle.Bottom > size.Height)
					size.Height = sd.Rectangle.Bottom + Consts.Delta;
			}

			size.Width -= this.AutoScrollPosition.X;
			size.Height -= this.AutoScrollPosition.Y;

			return size;
		}

		/// <summary>
		/// Rounded outline; each corner arc is drawn inside a 14 by 14 square at that corner.
		/// </summary>
		private GraphicsPath _GetBoxPath (Rectangle rect)
		{
			int radius = 14;
			float x = rect.X;
			float y = rect.Y;
			float width = rect.Width;
			float height = rect.Height;

			GraphicsPath path = new GraphicsPath();
			path.AddLine(x + radius, y, x + width - radius, y);
			path.AddArc(x + width - radius, y, radius, radius, 270, 90);
			path.AddLine(x + width, y + radius, x + width, y + height - radius);
			path.AddArc(x + width - radius, y + height - radius, radius, radius, 0, 90);
			path.AddLine(x + width - radius, y + height, x + radius, y + height);
			path.AddArc(x, y + height - radius, radius, radius, 90, 90);
			path.AddLine(x, y + height - radius, x, y + radius);
			path.AddArc(x, y, radius, radius, 180, 90);
			path.CloseFigure();
			
			return path;
		}
		
		/// <summary>
		/// Paints one box at the node rectangle for pt: a light gray shadow offset 4 right and 3
		/// down, the fill clipped to the rounded outline, then the outline and centred text. The
		/// box under the mouse is filled white instead of with the gradient.
		/// </summary>
		private void _DrawBox(Graphics graphics, Point pt, int width, string text)
		{
			Rectangle rect = this._GetNodeRect(pt, width);

			Point clientPt = this.PointToClient(Control.MousePosition);
			bool selected = rect.Contains(clientPt.X, clientPt.Y);

			using (Brush brush = this._GetNodeBrush(rect, selected))
			{
				using (GraphicsPath shadowBoxPath = this._GetBoxPath(
					new Rectangle(rect.X + 4, rect.Y + 3, rect.Width, rect.Height)))
				{
					graphics.FillPath(this.m_shadowBrush, shadowBoxPath);
				}
			
				using (GraphicsPath boxPath = this._GetBoxPath(rect))
				{
					graphics.SetClip(boxPath);
					graphics.FillRectangle(brush, rect);
					graphics.ResetClip();
					graphics.DrawPath(this.m_forePen, boxPath);
				}
				
				graphics.DrawString(text, this.Font, this.m_foreBrush, rect, this.m_format);
			}
			
			pt.X += width;
		}

		/// <summary>
		/// Returns a new brush on each call; _DrawBox disposes it.
		/// </summary>
		private Brush _GetNodeBrush (Rectangle rect, bool selected)
		{
			if (selected) 
				return new SolidBrush(Color.White);
			
			return new LinearGradientBrush(rect, Color.FromArgb(210, 222, 240), Color.White, 0, true);
		}

		/// <summary>
		/// Box rectangle for a column position, inset by Delta: pt (205, 30) with width 200 gives
		/// (210, 35, 195, 20).
		/// </summary>
		private Rectangle _GetNodeRect (Point pt, int width)
		{
			return new Rectangle(pt.X + Consts.Delta, pt.Y + Consts.Delta, width - Consts.Delta, 20);
		}
		
		/// <summary>
		/// Returns the first box containing the point, or null for a click on empty space.
		/// </summary>
		private SearchData _FindEdit (Point find)
		{
			SearchData foundsd = null;
			
			foreach (SearchData sd in this.m_editList)
			{
				if (sd.Rectangle.Contains(find))
				{
					foundsd = sd;
					break;
				}
			}
			
			return foundsd;
		}
		
		/// <summary>
		/// Commits the open edit from the text box when it is shown, otherwise from the list
		/// selection; with no selection nothing is applied and the edit stays open.
		/// </summary>
		private void _FinishTextEdit ()
		{
			if (this.m_edit == null) 
				return;
			
			string editValue = string.Empty;
			
			if (this.textBox.Visible) 
			{
				editValue = this.textBox.Text;
			} 
			else 
			{
				ListBox lb = (ListBox)this.m_popup.Content;
				
				if (lb.SelectedIndex == -1)
					return;
				
				editValue = lb.Items [lb.SelectedIndex].ToString();
			}

			this.m_edit.SetSearch(editValue);
			// For the root box SetSearch replaced the SearchData's own object, so it is copied
			// back into m_search.
			if (this.m_edit.IsTop)
				this.m_search = this.m_edit.Search;

			// m_edit is cleared before the controls are hidden, so a focus-loss handler fired by
			// hiding returns at once instead of applying the value twice.
			this.m_edit = null;
			
			this.textBox.Hide();
			this.m_popup.Hide();

			this._OnSearchChanged();
		}

		/// <summary>
		/// Registers a hit-test entry for the box at pt, using the standard box width.
		/// </summary>
		private SearchData _AddSearchData (object search, Point pt)
		{
			SearchData sd = new SearchData();

			sd.Connection = this.m_connection;
			sd.Search = search;
			sd.Rectangle = this._GetNodeRect(pt, Consts.Width);

			this.m_editList.Add(sd);

			return sd;
		}
		
		private int _GetBoxWidth ()
		{
			return Consts.Width + Consts.Delta;
		}

		/// <summary>
		/// The text box starts hidden; OnMouseClick places it over a value box, and its focus loss
		/// commits the edit.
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
			// NetSuiteSearchDesigner
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.textBox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "NetSuiteSearchDesigner";
			this.Size = new System.Drawing.Size(603, 150);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
