using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// Attribute for specifying a connection linked to the pointed property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class LinkedTaskDialogAttribute : Attribute, IEditor
	{
		/// <summary>
		/// Never read: Editor returns LinkedComponentDialogAttribute.TheEditor instead.
		/// </summary>
		public static Type[] TheEditor;
		string connectionProperty;
		string taskType;
		Type resourceType;
		string skipContentProperty;
		string checkMethod;
		string title;
		string subTitle;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedTaskDialogAttribute"/> class.
        /// </summary>
        /// <param name="connectionProperty">The connection property.</param>
        /// <param name="taskType">The linked component's class name.</param>
        /// <param name="resourceType">The resource type.</param>
        /// <param name="skipContentProperty">The skip content property.</param>
        /// <param name="checkMethod">The method for checking metadata before opening with CheckObjectMethodAttribute.</param>
        public LinkedTaskDialogAttribute(string connectionProperty, string taskType, Type resourceType, string skipContentProperty = null, string checkMethod = null)
		{
			this.connectionProperty = connectionProperty;
			this.taskType = taskType;
			this.resourceType = resourceType;
			this.skipContentProperty = skipContentProperty;
			this.checkMethod = checkMethod;
		}

        /// <summary>
        /// This form leaves ResourceType null, and the resource-type form leaves Title and SubTitle
        /// null.
        /// </summary>
        public LinkedTaskDialogAttribute(string connectionProperty, string taskType, string title, string subtitle, string skipContentProperty = null, string checkMethod = null)
        {
            this.connectionProperty = connectionProperty;
            this.taskType = taskType;
            this.title = title;
            this.subTitle = subtitle;
            this.skipContentProperty = skipContentProperty;
            this.checkMethod = checkMethod;
        }

        /// <summary>
        /// Gets the editor.
        /// </summary>
        /// <value>The editor.</value>
        public virtual Type[] Editor { get { return LinkedComponentDialogAttribute.TheEditor; } }
		/// <summary>
		/// Gets the connection property.
		/// </summary>
		/// <value>The connection property.</value>
		public string ConnectionProperty { get { return connectionProperty; } }
		/// <summary>
		/// Gets the linked component's class name.
		/// </summary>
		/// <value>The linked component's class name.</value>
		public string TaskType { get { return taskType; } }
		/// <summary>
		/// Gets the resource type.
		/// </summary>
		/// <value>The type of the resource.</value>
		public Type ResourceType { get { return resourceType; } }
		/// <summary>
		/// Gets the skip content property.
		/// </summary>
		/// <value>The skip content property.</value>
		public string SkipContentProperty { get { return skipContentProperty; } }

		/// <summary>
		/// Gets the method used to check metadata of objects in the database before opening the list of objects.
		/// </summary>
		/// <value>
		/// The check method.
		/// </value>
		public string CheckMethod { get { return checkMethod; } }

        /// <summary>
        /// Control labels if any
        /// </summary>
        public string Title { get { return title; } }
        /// <summary>
        /// Control secondary labels if any
        /// </summary>
        public string SubTitle { get { return subTitle; } }
    }
}
