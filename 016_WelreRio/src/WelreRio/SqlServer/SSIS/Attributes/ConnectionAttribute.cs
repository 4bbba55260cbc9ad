using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// Attribute for specifying connection that is linked to the dialog editor and is associated to the specified connection type property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ConnectionAttribute : Attribute, IEditor
	{
		/// <summary>
		/// Shared by every instance and set from outside; Editor returns null until it is assigned.
		/// </summary>
		public static Type[] TheEditor;
		string _connectionTypeProperty;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionAttribute"/> class.
		/// </summary>
		/// <param name="connectionTypeProperty">A property defining connection type.</param>
		public ConnectionAttribute(string connectionTypeProperty)
		{
			_connectionTypeProperty = connectionTypeProperty;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionAttribute"/> class.
		/// </summary>
		/// <param name="connectionTypeProperty">Not in use.</param>
		/// <param name="isConnectionID">Not in use.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("No longer used. Connection will always be identified by ID.")]
		public ConnectionAttribute(string connectionTypeProperty, bool isConnectionID)
		{
			_connectionTypeProperty = connectionTypeProperty;
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <value>The editor.</value>
		public Type[] Editor { get { return TheEditor; } }
		/// <summary>
		/// Gets the connection type property.
		/// </summary>
		/// <value>The connection type property.</value>
		public string ConnectionTypeProperty { get { return _connectionTypeProperty; } }
		/// <summary>
		/// Gets a value indicating whether the associated property is connection ID. Not in use.
		/// </summary>
		/// <value><c>true</c> if connection ID; otherwise, <c>false</c>.</value>
        [Obsolete("No longer used. Connection will always be identified by ID.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsConnectionID { get { return true; } }
	}
}
