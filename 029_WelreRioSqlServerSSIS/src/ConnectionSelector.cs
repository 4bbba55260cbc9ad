using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	#region ConnectionSelector

	/// <summary>
	/// UI control that supports offline connections with offline indicator and filtering.
	/// </summary>
	public sealed class ConnectionSelector : ComboBox
	{
		static readonly Image offlineImage = Properties.Resources.Offline.ToBitmap();

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.DrawFocusRectangle();

			// draw offline indicator if needed
			if(e.Index >= 0 && e.Index < Items.Count)
			{
				var item = (ConnectionItem)Items[e.Index];

				bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
				bool isEdit = (e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit;

				var color = isSelected ? SystemColors.HighlightText : e.ForeColor;
				if(item.IsOffline && !isSelected)
				{
					color = Color.Gray;
				}

				// Sizes are designed for a 22 pixel high control and scaled with the actual
				// height; at 44 pixels the indicator is 24 pixels.
				var scaling = Height / 22.0;
				var indicatorSize = (int)(12 * scaling);

				// align indicator to be next to text
				var indicatorPosHorz = e.Bounds.Left;
				// The edit portion already has its own inset, so the extra 2 scaled pixels apply
				// only to list items.
				if(!isEdit)
					indicatorPosHorz = (int)(indicatorPosHorz + 2 * scaling);
				var indicatorPosVert = e.Bounds.Top + (e.Bounds.Height - indicatorSize)/2;

				// align text start after indicator
				var textStartOffset = (int)(indicatorPosHorz - 2 * scaling);

				if(item.IsOffline && offlineImage != null)
				{
					e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					e.Graphics.DrawImage(
						offlineImage,
						new Rectangle(indicatorPosHorz, indicatorPosVert, indicatorSize, indicatorSize),
						new Rectangle(0, 0, offlineImage.Width + 1, offlineImage.Height + 1),
						GraphicsUnit.Pixel);
					// Text moves past the icon plus a quarter of its size as gap; a 12 pixel icon
					// shifts text by 15.
					textStartOffset += indicatorSize + indicatorSize / 4;
				}

				TextRenderer.DrawText(e.Graphics, item.Name, e.Font,
					new Point(textStartOffset, e.Bounds.Bottom),
					color, TextFormatFlags.Bottom);
			}

			base.OnDrawItem(e);
		}

		/// <summary>
		/// Sets selectable connections
		/// </summary>
		public void SetConnections(params ConnectionItem[] items)
		{
			Items.Clear();
			Items.AddRange(items);

			if(items.Any(a => a.IsOffline))
			{
				// switch to owner draw when offline connections are present
				DrawMode = DrawMode.OwnerDrawFixed;
			}
		}

		/// <summary>
		/// Selects item with given name
		/// </summary>
		public void SelectByName(string name)
		{
			foreach(ConnectionItem item in Items)
			{
				// Names compare case-insensitively; the first match wins and no match leaves the
				// selection unchanged.
				if(string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					SelectedItem = item;
					break;
				}
			}
		}

		/// <summary>
		/// Returns if currently selected item is offline
		/// </summary>
		public bool IsSelectedConnectionOffline()
		{
			return (SelectedIndex >= 0) && ((ConnectionItem)SelectedItem).IsOffline;
		}
	}

	/// <summary>
	/// Defines selectable connection with ability to offline state indicator.
	/// </summary>
	public sealed class ConnectionItem
	{
		/// <summary>
		/// Defines selectable connection with ability to offline state indicator.
		/// </summary>
		public ConnectionItem(string name, bool offline = false)
		{
			Name = name;
			IsOffline = offline;
		}

		/// <summary>
		/// Connection name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Indicates offline state
		/// </summary>
		public bool IsOffline { get; set; }

		/// <summary>
		/// The combo box shows this text when not owner drawn.
		/// </summary>
		public override string ToString() { return Name; }
	}

	#endregion
}
