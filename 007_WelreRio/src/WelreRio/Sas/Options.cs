namespace WelreRio.Sas
{
	/// <summary>
	/// Global options used when reading and writing SAS datasets.
	/// </summary>
	public static class Options
	{
		static int numberOfVariableValidationsOnWrite = 5;

		static int defaultLengthOfCharacterVariables = 200;

		/// <summary>
		/// This number specifies the number of rows to look at when assigning properties to VariableInfo.
		/// If the value is 0 or less, then all rows are checked when determining length of variables, such as strings.
		/// It is very important for writing SAS datasets to get this right. For example, if a string is too long, the
		/// dataset will be too short and result in a read error on the SAS side.
		/// </summary>
		public static int NumberOfVariableValidationsOnWrite
		{
			get { return numberOfVariableValidationsOnWrite; }
			set { numberOfVariableValidationsOnWrite = value; }
		}

		/// <summary>
		/// This is the default length that any untyped column will be. The exception is doubles and dates which are standard-sized.
		/// This is more a protection measure than anything else. We cannot allow a data reader to read a dataset where some columns were of zero length, as certain data types
		/// will not get resized if found to be larger. This will result in a SAS message stating that ... MAX LENGTH IS ZERO.
		/// </summary>
		public static int DefaultLengthOfCharacterVariables
		{
			get { return defaultLengthOfCharacterVariables; }
			set { defaultLengthOfCharacterVariables = value; }
		}
	}
}
