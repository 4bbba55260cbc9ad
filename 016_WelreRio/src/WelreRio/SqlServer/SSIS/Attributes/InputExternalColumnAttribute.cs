using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
	/// <summary>
	/// An attribute to specify a list containing the external columns from an input. <see cref="ListAttribute"/>
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class InputExternalColumnAttribute : ListAttribute, IEditor
	{
		/// <summary>
		/// Separate from ListAttribute.TheEditor and must be assigned on its own.
		/// </summary>
		public static Type[] TheEditor;
		string inputProperty;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputExternalColumnAttribute"/> class.
		/// </summary>
		public InputExternalColumnAttribute()
			: this(string.Empty, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputExternalColumnAttribute"/> class.
		/// </summary>
		/// <param name="inputProperty">The input property.</param>
		/// <param name="single">if set to <c>true</c> [single].</param>
		public InputExternalColumnAttribute(string inputProperty, bool single)
			: base(string.Empty, true, single)
		{
			this.inputProperty = inputProperty;
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <value>The editor.</value>
		public Type[] Editor { get { return TheEditor; } }

		/// <summary>
		/// Gets the input property.
		/// </summary>
		/// <value>The input property.</value>
		public string InputProperty
		{
			get { return inputProperty; }
		}
	}
}
