using System;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Display name comes from a static non-public property of the given resource type, read for
	/// the current culture each time it is requested.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class LocalizablePropertyNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		private readonly Type type;

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizablePropertyNameAttribute"/> class.
		/// </summary>
		/// <param name="type">The resource type.</param>
		/// <param name="propertyName">The property name of the <paramref name="type"/> class.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="type"/> is null.
		/// </exception>
		public LocalizablePropertyNameAttribute(Type type, String propertyName)
			: base(propertyName)
		{
			if (propertyName == null)
			{
				throw new ArgumentNullException();
			}
			this.type = type ?? throw new ArgumentNullException();
		}

		/// <summary>
		/// Returns the localized value of the display name.
		/// </summary>
		/// <returns>The value of the <see cref="System.ComponentModel.DisplayNameAttribute.DisplayName"/>
		/// property, localized for the current culture.</returns>
		/// <exception cref="ArgumentException">The type, propertyName combination do not exist.</exception>
		public string GetLocalizedValue()
		{
			try
			{
				// Only non-public static properties are found, so a public resource property
				// yields no name.
				System.Reflection.PropertyInfo property = type.GetProperty(DisplayNameValue, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
				if (property == null)
				{
					throw new ArgumentException(String.Format(null, "{0}.{1} is not a property.", DisplayNameValue, this.GetType().ToString()));
				}
				return property.GetValue(null, null) as String;
			}
			catch (Exception)
			{
				// Any failure, including the ArgumentException above, ends here, so callers see a
				// null display name rather than an exception.
				return null;
			}
		}

		/// <summary>
		/// Gets the localized value.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return GetLocalizedValue();
			}
		}
	}
}
