/*
 * Replaces "@[Scope::Name]" placeholders in a string with values read from an SSIS variable
 * dispenser. The component overload builds a formatter from the component's locale and the
 * optional formatter delegates, then hands off to the dispenser overload, which does the
 * replacement. RemoveQuotesAroundStringVariables strips the double quotes around a placeholder
 * only when its variable is a string. Each variable lookup locks the variable for read and
 * releases the lock in a finally block.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
	public static class VariablesPlaceholdersHelper
	{
		/// <summary>
		/// The tokenizer regex captures only the name between "@[" and "]" via lookarounds, so
		/// it is wrapped to also consume the brackets and replace the whole placeholder.
		/// </summary>
		static readonly Regex PlaceholderRegex = new Regex(@"\@\[(?:" + VariablesTokenizer.SsisVariableRegex.ToString() + @")\]", VariablesTokenizer.SsisVariableRegex.Options);

		public static string ReplaceValues(
			string value,
			Microsoft.SqlServer.Dts.Pipeline.PipelineComponent component,
			VariableValueFormatter.DateFormatter dateFormatter = null,
			VariableValueFormatter.NumericFormatter numericFormatter = null,
			VariableValueFormatter.StringFormatter stringFormatter = null
		)
		{
			// Returns early when no "@[" is present, so the formatter is never built and the
			// dispenser is never touched. Text that has "@[" but no valid placeholder still goes
			// through the regex unchanged. A null value fails here.
			if (!value.Contains("@["))
				return value;

			return ReplaceValues(value, component.VariableDispenser, new VariableValueFormatter(component.ComponentMetaData.LocaleID)
			{
				FormatDate = dateFormatter,
				FormatNumber = numericFormatter,
				FormatString = stringFormatter
			});
		}

		public static string ReplaceValues(
			string value,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser,
			VariableValueFormatter options
		)
		{
			value = PlaceholderRegex.Replace(
				value,
				(Match match) =>
				{
					// The named "variable" group is the only capturing group, so it is group 1 and
					// holds the bare name without brackets.
					string variableName = match.Groups[1].Value;

					// An unknown name throws, which aborts the whole Replace, so no partially
					// substituted string is returned.
					if (!variableDispenser.Contains(variableName))
						throw new Exception(string.Format(Res.Common.VariableNameDoesntExists_1P, variableName));

					Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 variableHolder = null;
					try
					{
						// LockForRead then GetVariables fills the holder with the locked variable.
						// If LockForRead throws, the holder is still null and the finally block
						// skips Unlock.
						variableDispenser.LockForRead(variableName);
						variableDispenser.GetVariables(out variableHolder);

						Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 variable = variableHolder[variableName];
						return options.ConvertValue(variable.Value);
					}
					finally
					{
						variableHolder?.Unlock();
					}
				}
			);

			return value;
		}

		public static string RemoveQuotesAroundStringVariables(
			string value,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser
		)
		{
			// Matches only a double-quoted placeholder whose scope uses letters, digits and colons
			// and whose name uses letters and digits. For example, "\"@[User::Path]\"" becomes
			// @[User::Path] when the variable is a string and stays quoted otherwise. A name
			// containing an underscore is not matched and is left as is.
			value = Regex.Replace(
				value,
				@"""\@\[([a-zA-Z0-9:]+::[a-zA-Z0-9]+)\]""",
				(Match match) =>
				{
					string variableName = match.Groups[1].Value;

					if (!variableDispenser.Contains(variableName))
						throw new Exception(string.Format(Res.Common.VariableNameDoesntExists_1P, variableName));

					Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 variableHolder = null;
					try
					{
						variableDispenser.LockForRead(variableName);
						variableDispenser.GetVariables(out variableHolder);

						Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 variable = variableHolder[variableName];
						if (System.TypeCode.String == Microsoft.SqlServer.Dts.Runtime.DtsConvert.TypeCodeFromVarType(variable.DataType))
							return $"@[{variableName}]";
						else
							return $"\"@[{variableName}]\"";
					}
					finally
					{
						variableHolder?.Unlock();
					}
				}
			);

			return value;
		}
	}
}
