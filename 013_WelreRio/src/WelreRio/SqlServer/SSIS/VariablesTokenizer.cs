/*
 * Splits text into literal runs and SSIS variable names. Because of the lookarounds, a match holds
 * only the "Scope::Name" part, so the "@[" and "]" stay in the neighbouring literal tokens.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
	public static class VariablesTokenizer
	{
		public static readonly Regex SsisVariableRegex
			= new Regex(@"(?<=@\[)(?'variable'[^@\[\]]+::[^@\[\]]+)(?=\])", RegexOptions.Compiled);

		public static bool HasVariables(string text)
		{
			return SsisVariableRegex.IsMatch(text);
		}

		/// <summary>
		/// For "A @[User::X] B" this yields "A @[", then the variable "User::X", then "] B". Null
		/// or empty text yields nothing.
		/// </summary>
		public static IEnumerable<VariableToken> EnumerateVariableTokens(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				int variableStartIndex = 0;

				Match match;

				var enumerator = SsisVariableRegex.Matches(text).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						match = (Match)enumerator.Current;

						if (match.Index > variableStartIndex)
						{
							yield return new VariableToken(
								text.Substring(variableStartIndex, match.Index - variableStartIndex),
								false
							);
						}

						yield return new VariableToken(match.Value, true);

						// The next literal run starts right after the match, at the closing
						// bracket.
						variableStartIndex = match.Index + match.Length;
					}
				}
				finally
				{
					if (enumerator is System.IDisposable d)
						d.Dispose();
				}

				if (variableStartIndex < text.Length)
				{
					yield return new VariableToken(
						text.Substring(variableStartIndex),
						false
					);
				}
			}
		}

		public struct VariableToken
		{
			public string Text;
			public bool IsVariable;

			public VariableToken(string text, bool isVariable)
			{
				Text = text;
				IsVariable = isVariable;
			}
		}
	}
}
