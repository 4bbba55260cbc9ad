/*
 * Base for connection manager dialogs that hold a connection of type T, the ConnectionManager and
 * an optional service provider. On OK, the subclass's IsValid must pass before StoreProps writes
 * the values back. DisplayName is computed once and cached.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	internal abstract class BaseConnectionForm<T> : BaseForm
	{
		protected T m_connection;
		protected System.IServiceProvider m_serviceProvider;
		protected ConnectionManager m_connectionManager;
		private string m_displayName;

		public BaseConnectionForm(Icon icon, string text, OnLoadHandling onloadHandling, ConnectionManager connectionManager, System.IServiceProvider serviceProvider = null)
			: base(icon, text, onloadHandling)
		{
			this.m_serviceProvider = serviceProvider;
			this.m_connectionManager = connectionManager;
		}

		internal T Connection
		{
			get { return this.m_connection; }
			set { this.m_connection = value; }
		}

		internal ConnectionManager ConnectionManager
		{
			get { return this.m_connectionManager; }
			set { this.m_connectionManager = value; }
		}

		internal string DisplayName
		{
			get
			{
				// A null cached value triggers the lookup; the first non-null result is reused on
				// later reads.
				if (m_displayName == null)
				{
					m_displayName = GetDisplayName();
				}
				return m_displayName;
			}
		}

		protected virtual void btnOK_Click(object sender, EventArgs e)
		{
			// First validate
			if (IsValid())
			{
				StoreProps();
				DialogResult = DialogResult.OK;
			}
			else
			{
				// Setting None keeps the modal dialog open so the user can correct the values.
				DialogResult = DialogResult.None;
			}
		}

		// Validate the values in the form
		protected abstract bool IsValid();

		protected virtual void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected virtual void btnHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

		// Store the values in the form in the connection manager
		protected abstract void StoreProps();

		private string GetDisplayName()
		{
			// Reads only the first DtsConnectionAttribute declared directly on the inner object's
			// type, ignoring inherited ones; indexing [0] throws if the type has none.
			DtsConnectionAttribute attr = (DtsConnectionAttribute)(ConnectionManager.InnerObject.GetType().GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0]);
			return attr.DisplayName;
		}
	}
}
