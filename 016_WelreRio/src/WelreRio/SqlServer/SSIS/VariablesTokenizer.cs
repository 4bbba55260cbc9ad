/*
 * Finds SSIS user-variable placeholders (@[User::Name]) with one compiled regex, which the
 * placeholder helper also uses. EnumerateVariableTokens lazily splits text into literal and
 * variable tokens in their original order, so joining every token's Text rebuilds the input
 * exactly.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    public static class VariablesTokenizer
    {
        public static readonly Regex SsisVariableRegex = new Regex(@"@\[(User::[_A-Za-z][@$#_A-Za-z0-9]*)\]", RegexOptions.Compiled);

        public static bool HasVariables(string text)
        {
            return SsisVariableRegex.IsMatch(text);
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

        public static IEnumerable<VariableToken> EnumerateVariableTokens (string text)
        {
            if (string.IsNullOrEmpty (text))
                yield break;

            int i = 0;
            foreach (Match m in SsisVariableRegex.Matches(text))
            {
                if (m.Index > i)
                    yield return new VariableToken(text.Substring(i, m.Index - i), false);

                yield return new VariableToken(m.Value, true);
                // i marks the end of the previous match, so any text between matches is emitted as
                // a literal. For example, "a@[User::X]b" yields "a", "@[User::X]" as a variable,
                // then "b". Null or empty input yields no tokens at all.
                i = m.Index + m.Length;
            }

            if (i < text.Length)
                yield return new VariableToken(text.Substring(i), false);
        }
    }
}
