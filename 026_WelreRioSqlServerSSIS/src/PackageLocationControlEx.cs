/*
 * Exposes the inner controls of a package location picker as plain properties. The constructor
 * pulls five private combo boxes and text boxes out of the base control by reflection. Each
 * property then reads or writes the selected index or text of one of them, so callers can preset
 * or read back the destination, server and login details without reaching into the base class.
 */
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	internal class PackageLocationControlEx : PackageLocationControl
	{
		private ComboBox comboBoxDestinationType;
		private ComboBox comboBoxServerName;
		private ComboBox comboBoxAuthenticationType;
		private TextBox textBoxUserName;
		private TextBox textBoxPassword;

		/// <summary>
		/// The base constructor runs first, so its controls exist before they are fetched. Each
		/// lookup binds to a private instance field by its exact name; if that name is absent from
		/// the base type, the call throws and construction fails.
		/// </summary>
		public PackageLocationControlEx()
			: base()
		{
			comboBoxDestinationType = (ComboBox)GetType().BaseType.InvokeMember("comboBoxDestinationType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
			comboBoxServerName = (ComboBox)GetType().BaseType.InvokeMember("comboBoxServerName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
			comboBoxAuthenticationType = (ComboBox)GetType().BaseType.InvokeMember("comboBoxAuthenticationType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
			textBoxUserName = (TextBox)GetType().BaseType.InvokeMember("textBoxUserName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
			textBoxPassword = (TextBox)GetType().BaseType.InvokeMember("textBoxPassword", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
		}

		/// <summary>
		/// Destination is chosen by position in the destination list: index 0 here, 1 for
		/// DestinationFile and 2 for DestinationDts. At most one of the three getters returns true.
		/// </summary>
		public bool DestinationSql
		{
			get { return comboBoxDestinationType.SelectedIndex == 0; }
			// Setting this to true selects this destination; false leaves the selection as it is.
			set { if (value) comboBoxDestinationType.SelectedIndex = 0; }
		}

		public bool DestinationFile
		{
			get { return comboBoxDestinationType.SelectedIndex == 1; }
			set { if (value) comboBoxDestinationType.SelectedIndex = 1; }
		}

		public bool DestinationDts
		{
			get { return comboBoxDestinationType.SelectedIndex == 2; }
			set { if (value) comboBoxDestinationType.SelectedIndex = 2; }
		}

		public string ServerName
		{
			get { return comboBoxServerName.Text; }
			set { comboBoxServerName.Text = value; }
		}

		/// <summary>
		/// Unlike the destination setters, this setter does not ignore false: false selects index
		/// 1, so assigning false always moves the list off Windows authentication.
		/// </summary>
		public bool WindowsAuthentication
		{
			get { return comboBoxAuthenticationType.SelectedIndex == 0; }
			set { comboBoxAuthenticationType.SelectedIndex = value ? 0 : 1; }
		}

		public string UserName
		{
			get { return textBoxUserName.Text; }
			set { textBoxUserName.Text = value; }
		}

		public string ServerPassword
		{
			get { return textBoxPassword.Text; }
			set { textBoxPassword.Text = value; }
		}
	}
}
