namespace WelreRio.SqlServer.SSIS {
	using System.Reflection;
	using System.Windows.Forms;
	using Microsoft.DataTransformationServices.Controls;

	/// <summary>
	/// Extends Microsoft.DataTransformationServices.Controls.PackageLocationControl
	/// to extract the private/internal fields.
	/// </summary>
	/// <remarks>
	/// This control should act as an exact replica of its parent.
	/// </remarks>
	internal class PackageLocationControlEx : PackageLocationControl
	{
		private ComboBox         comboBoxDestinationType;
		private ComboBox         comboBoxServerName;
		private ComboBox         comboBoxAuthenticationType;
		private TextBox          textBoxUserName;
		private TextBox		     textBoxPassword;

		#region Constructors

		/// <summary>
		/// Reads the base control's non-public fields by name once. If a field name is not found,
		/// InvokeMember throws MissingFieldException and construction fails.
		/// </summary>
		public PackageLocationControlEx()
		{
			// We know internals are there, simply grab them.

			comboBoxDestinationType    = (ComboBox)this.GetType().BaseType.InvokeMember("comboBoxDestinationType",    
				BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, this, new object[]{});
			comboBoxServerName         = (ComboBox)this.GetType().BaseType.InvokeMember("comboBoxServerName",
				BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, this, new object[]{});
			comboBoxAuthenticationType = (ComboBox)this.GetType().BaseType.InvokeMember("comboBoxAuthenticationType",
				BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, this, new object[]{});
			textBoxUserName            = (TextBox)this.GetType().BaseType.InvokeMember("textBoxUserName",
				BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, this, new object[]{});
			textBoxPassword            = (TextBox)this.GetType().BaseType.InvokeMember("textBoxPassword",
				BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, this, new object[]{});
		}

		#endregion

		/// <summary>
		/// Assigning true selects index 0; false leaves the selection as it is. The same holds for
		/// the file (1) and DTS (2) destinations.
		/// </summary>
		public bool DestinationSql
		{
			get
			{
				return this.comboBoxDestinationType.SelectedIndex == 0;
			}
			set
			{
				// SQL type index is fixed; false leaves the selection as it is.
				if (value)
					this.comboBoxDestinationType.SelectedIndex = 0;
			}
		}

		public bool DestinationFile
		{
			get
			{
				return this.comboBoxDestinationType.SelectedIndex == 1;
			}
			set
			{
				// File type index is fixed; false leaves the selection as it is.
				if (value)
					this.comboBoxDestinationType.SelectedIndex = 1;
			}
		}

		public bool DestinationDts
		{
			get
			{
				return this.comboBoxDestinationType.SelectedIndex == 2;
			}
			set
			{
				// DTS type index is fixed; false leaves the selection as it is.
				if (value)
					this.comboBoxDestinationType.SelectedIndex = 2;
			}
		}

		public string ServerName
		{
			get
			{
				return this.comboBoxServerName.Text;
			}
			set
			{
				this.comboBoxServerName.Text = value;
			}
		}

		/// <summary>
		/// Index 0 is Windows authentication. Assigning false selects index 1.
		/// </summary>
		public bool WindowsAuthentication
		{
			get
			{
				return this.comboBoxAuthenticationType.SelectedIndex == 0;
			}
			set
			{
				this.comboBoxAuthenticationType.SelectedIndex = value ? 0 : 1;
			}
		}

		public string UserName
		{
			get
			{
				return this.textBoxUserName.Text;
			}
			set
			{
				this.textBoxUserName.Text = value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return this.textBoxPassword.Text;
			}
			set
			{
				this.textBoxPassword.Text = value;
			}
		}
	}
}
