using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// Attribute for specifying remote browse editor dialog for the associated property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class FtpRemoteBrowserDialogAttribute : Attribute, IEditor
	{
		/// <summary>
		/// One static editor is shared by every use of this attribute.
		/// </summary>
		public static Type[] TheEditor;
		private string connectionProperty;
		private FtpBrowseMode mode;
		private string modeProperty;
		private string warnForNonWindowsPathsProperty;

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpRemoteBrowserDialogAttribute"/> class.
		/// </summary>
		/// <param name="connectionProperty">The connection property.</param>
		/// <param name="mode">The remote browser mode.</param>
		public FtpRemoteBrowserDialogAttribute(string connectionProperty, FtpBrowseMode mode)
		{
			this.connectionProperty = connectionProperty;
			this.mode = mode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FtpRemoteBrowserDialogAttribute"/> class.
		/// </summary>
		/// <param name="connectionProperty">The connection property.</param>
		/// <param name="modeProperty">The mode property.</param>
		/// <param name="warnForNonWindowsPathsProperty">The warn for non windows paths property.</param>
		public FtpRemoteBrowserDialogAttribute(string connectionProperty, string modeProperty, string warnForNonWindowsPathsProperty = null)
		{
			this.connectionProperty = connectionProperty;
			this.modeProperty = modeProperty;
			this.warnForNonWindowsPathsProperty = warnForNonWindowsPathsProperty;
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <value>
		/// The editor.
		/// </value>
		public Type[] Editor { get { return TheEditor; } }

		/// <summary>
		/// Gets the connection property.
		/// </summary>
		/// <value>
		/// The connection property.
		/// </value>
		public string ConnectionProperty { get { return connectionProperty; } }

		/// <summary>
		/// Gets the remote browser mode.
		/// </summary>
		/// <value>
		/// The remote browser mode.
		/// </value>
		public FtpBrowseMode Mode { get { return mode; } }

		/// <summary>
		/// Gets the mode property.
		/// </summary>
		/// <value>
		/// The mode property.
		/// </value>
		public string ModeProperty { get { return modeProperty; } }

		/// <summary>
		/// Gets the warn for non windows paths property.
		/// </summary>
		/// <value>
		/// The warn for non windows paths property.
		/// </value>
		public string WarnForNonWindowsPathsPropertyProperty { get { return warnForNonWindowsPathsProperty; } }
	}
}
