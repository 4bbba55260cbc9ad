using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// An attribute to specify a list containing the external columns from an output. <see cref="ListAttribute"/>
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class OutputExternalColumnAttribute : ListAttribute, IEditor
	{
		/// <summary>
		/// Separate from ListAttribute.TheEditor and must be assigned on its own.
		/// </summary>
		public static Type[] TheEditor;
		string outputProperty;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutputExternalColumnAttribute"/> class.
		/// </summary>
		public OutputExternalColumnAttribute()
			: this(string.Empty, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OutputExternalColumnAttribute"/> class.
		/// </summary>
		/// <param name="outputProperty">The output property.</param>
		/// <param name="single">if set to <c>true</c> [single].</param>
		public OutputExternalColumnAttribute(string outputProperty, bool single)
			: base(string.Empty, true, single)
		{
			this.outputProperty = outputProperty;
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <value>The editor.</value>
		public Type[] Editor { get { return TheEditor; } }

		/// <summary>
		/// Gets the output property.
		/// </summary>
		/// <value>The output property.</value>
		public string OutputProperty
		{
			get { return outputProperty; }
		}
	}
}
