using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// Attribute for specifying browse dialog for the associated property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class LocalBrowserDialogAttribute : Attribute, IEditor
	{
		/// <summary>
		/// Shared across all instances; it stays null until assigned from outside.
		/// </summary>
		public static Type[] TheEditor;
		bool _isFileMode;
		bool _isSaveMode;
		bool _multiple = false;
		string _filterProperty;
		bool _isRelative = false;
        string _initialFolderProperty;

		/// <summary>
		/// Used only by ForFolder, so every flag stays false: folder mode, a single selection, not
		/// relative.
		/// </summary>
		private LocalBrowserDialogAttribute()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalBrowserDialogAttribute"/> class.
		/// </summary>
		/// <param name="isFileMode">if set to <c>true</c> [is file mode].</param>
		/// <param name="isMultiple">if set to <c>true</c> [multiple].</param>
		/// <param name="filterProperty">The filter property.</param>
		/// <param name="isSaveMode">if set to <c>true</c> [is save].</param>
		/// <param name="isRelative">if set to <c>true</c> [is relative].</param>
		/// <param name="initialFolderProperty">A string property containing a folder path for initial dialog path.
		/// Ignore if no value or path does not exists.</param>
		public LocalBrowserDialogAttribute(bool isFileMode, bool isMultiple = false, string filterProperty = null, bool isSaveMode = false, bool isRelative = false, string initialFolderProperty = null)
		{
			_isFileMode = isFileMode;
			_isSaveMode = isSaveMode;
			_multiple = isMultiple;
			_filterProperty = filterProperty;
			_isRelative = isRelative;
            _initialFolderProperty = initialFolderProperty;
		}

		/// <summary>
		/// Returns a new instance initialized for browsing folder.
		/// </summary>
		/// <returns></returns>
		public static LocalBrowserDialogAttribute ForFolder()
		{
			return new LocalBrowserDialogAttribute();
		}

		/// <summary>
		/// Returns a new instance initialized for browsing file.
		/// </summary>
		/// <param name="isMultiple">if set to <c>true</c> [multiple].</param>
		/// <param name="filterProperty">The filter property.</param>
		/// <param name="isSaveMode">
		/// 	<c>true</c> if [is save mode]; otherwise, <c>false</c>.
		/// </param>
		/// <returns></returns>
		public static LocalBrowserDialogAttribute ForFile(bool isMultiple = false, string filterProperty = null, bool isSaveMode = false)
		{
            return new LocalBrowserDialogAttribute(true, isMultiple, filterProperty, isSaveMode);
        }

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <value>
		/// The editor.
		/// </value>
		public Type[] Editor { get { return TheEditor; } }
		/// <summary>
		/// Gets a value indicating whether this instance is file mode.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is file mode; otherwise, <c>false</c>.
		/// </value>
		public bool IsFileMode { get { return _isFileMode; } }
		/// <summary>
		/// Gets a value indicating whether this instance is multiple.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is multiple; otherwise, <c>false</c>.
		/// </value>
		public bool IsMultiple { get { return _multiple; } }
		/// <summary>
		/// Gets a value indicating whether this instance is save mode.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is save mode; otherwise, <c>false</c>.
		/// </value>
		public bool IsSaveMode { get { return _isSaveMode; } }
		/// <summary>
		/// Gets the filter property.
		/// </summary>
		/// <value>
		/// The filter property.
		/// </value>
		public string FilterProperty { get { return _filterProperty; } }
		/// <summary>
		/// Gets a value indicating whether this instance is relative.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is relative; otherwise, <c>false</c>.
		/// </value>
		public bool IsRelative { get { return _isRelative; } }
        /// <summary>
        /// Gets a string property containing a folder path for initial dialog path.
        /// </summary>
        public string InitialFolderProperty { get { return _initialFolderProperty; } }
    }
}
