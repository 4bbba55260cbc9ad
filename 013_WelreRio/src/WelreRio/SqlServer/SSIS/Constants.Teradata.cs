namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Names the Teradata loader reads (written from their callers in TeradataBulkCopy: no part holds them).
	/// </summary>
	internal static partial class Constants
	{
		internal static class Teradata
		{
			/// <summary>The Teradata connection's inner connection and its enlist-in-transaction field, reached by reflection.</summary>
			public const string ConnectionInternal = "InternalConnection";
			public const string SetEnlistInTransaction = "enlistInTransaction";

			/// <summary>Appended to the destination table's name to name the loader's error table.</summary>
			public const string ErrorTableSuffix = "_ERR";

			/// <summary>Connection-string keys of the Teradata provider.</summary>
			internal static class CSProperty
			{
				public const string Uid = "User Id";
				public const string Pwd = "Password";
				public const string LogonMech = "Authentication Mechanism";
				public const string MechData = "Authentication String";
				public const string AccountId = "Account String";
				public const string Charset = "Session Character Set";
			}
		}

		/// <summary>Custom properties of a destination's external columns.</summary>
		internal static class Destination
		{
			internal static class Input
			{
				internal enum ExternalColumnProperty
				{
					/// <summary>The column's length in the destination table.</summary>
					Length
				}
			}
		}

		/// <summary>The property name an enum member stands for.</summary>
		internal static string GetValue(this Destination.Input.ExternalColumnProperty property)
		{
			return property.ToString();
		}
	}
}
