using System;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// Attribute for specifying text editor dialog for the associated property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class TextDialogAttribute : Attribute, IEditor
	{
		public static Type[] TheEditor;
		string title;
		string validateMethod;
		/// <summary>
		/// No constructor sets this; it stays null until the setter is called.
		/// </summary>
		MethodInfo validateMethodInfo;
		string format = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextDialogAttribute"/> class.
		/// </summary>
		/// <param name="title">The title for the dialog.</param>
		public TextDialogAttribute(string title)
			: this(title, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextDialogAttribute"/> class.
		/// </summary>
		/// <param name="title">The title for the dialog.</param>
		/// <param name="validateMethod">The clientside validation methodd.</param>
		public TextDialogAttribute(string title, string validateMethod)
			: this(title, validateMethod, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextDialogAttribute"/> class.
		/// </summary>
		/// <param name="title">The title for the dialog.</param>
		/// <param name="validateMethod">The clientside validation methodd.</param>
		public TextDialogAttribute(string title, string validateMethod, string format)
		{
			this.title = title;
			this.validateMethod = validateMethod;
			this.format = format;
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <value>The editor.</value>
		public Type[] Editor { get { return TheEditor; } }

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title { get { return title; } }

		/// <summary>
		/// Gets the validate method.
		/// </summary>
		/// <value>The validate method.</value>
		public string ValidateMethod { get { return validateMethod; } }

		/// <summary>
		/// Gets the validate method information.
		/// </summary>
		/// <value>The validate method information.</value>
		public MethodInfo ValidateMethodInfo { get { return validateMethodInfo; } set { validateMethodInfo = value; } }

		/// <summary>
		/// Gets the format.
		/// </summary>
		/// <value>The format.</value>
		public string Format { get { return format; } }
	}
}
