/*
 * Holds the message text, title, icon and button set for an error message box in settable
 * properties that travel with an event.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Class holding data for post error message event
	/// </summary>
	public class PostErrorMessageEventArgs : EventArgs
	{
		private string m_message;
		private string m_title;
		private MessageBoxIcon m_icon;
		/// <summary>
		/// Buttons default to OK and Cancel unless a sender sets them, while Icon starts at
		/// MessageBoxIcon.None, its zero value.
		/// </summary>
		private MessageBoxButtons m_buttons = MessageBoxButtons.OKCancel;

		public PostErrorMessageEventArgs()
		{}

		public string Message
		{
			set
			{
				m_message = value;
			} 
			get
			{
				return m_message;
			}
		}

		public string Title
		{
			set
			{
				m_title = value;
			}
			get
			{
				return m_title;
			}
		}

		public MessageBoxButtons Buttons
		{
			set
			{
				m_buttons = value;
			}
			get
			{
				return m_buttons;
			}
		}

		public MessageBoxIcon Icon
		{
			set
			{
				m_icon = value;
			}
			get
			{
				return m_icon;
			}

		}
	}
}
