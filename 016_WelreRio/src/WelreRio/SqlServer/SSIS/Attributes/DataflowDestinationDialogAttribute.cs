using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// Attribute for specifying database linked to the dialog editor and is associated to the specified database property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DataflowDestinationDialogAttribute : LinkedComponentDialogAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataflowDestinationDialogAttribute"/> class.
		/// </summary>
		/// <param name="connectionProperty">The connection property.</param>
		public DataflowDestinationDialogAttribute(string connectionProperty)
            : base(connectionProperty, "OLEDBDestination", null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataflowDestinationDialogAttribute"/> class.
		/// </summary>
		/// <param name="connectionProperty">The connection property.</param>
		/// <param name="destinationType">Type of the destination.</param>
		public DataflowDestinationDialogAttribute(string connectionProperty, string destinationType)
			: base(connectionProperty, destinationType, null)
		{
		}

        /// <summary>
        /// Uses LinkedComponentDialogAttribute's editor, so no separate TheEditor has to be set for
        /// this subclass.
        /// </summary>
        public override Type[] Editor { get { return LinkedComponentDialogAttribute.TheEditor; } }
    }
}
