using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Splits text holding doT.js template expressions ({{= value }} for a value, {{? ... }},
	/// {{~ ... }} and other {{ ... }} for flow control) into tokens for the editors' colouring.
	/// </summary>
	public static class DotJsTemplatesTokenizer
	{
		public enum TokenType
		{
			Text,
			Template,
			FlowControl,
			Parameter
		}

		public sealed class Token
		{
			public Token(TokenType type, string text)
			{
				Type = type;
				Text = text;
			}

			public TokenType Type { get; private set; }
			public string Text { get; private set; }
		}

		static readonly Regex TemplateExpressionRegex = new Regex(@"\{\{(?'kind'[=?~!#]?)(?'body'.*?)\}\}", RegexOptions.Compiled | RegexOptions.Singleline);
		static readonly Regex EmptyTemplateRegex = new Regex(@"^\s*(\{\{[=?~!#]?\s*\}\}\s*)*$", RegexOptions.Compiled);
		static readonly Regex ParameterRegex = new Regex(@"^\s*parameters\.\w+(\.\w+)*\s*$", RegexOptions.Compiled);

		public static bool HasTemplateExpression(string text)
		{
			return !string.IsNullOrEmpty(text) && TemplateExpressionRegex.IsMatch(text);
		}

		/// <summary>True for blank text and for text holding only template markers with nothing inside.</summary>
		public static bool IsEmptyTemplateExpression(string text)
		{
			return text == null || EmptyTemplateRegex.IsMatch(text);
		}

		public static List<Token> TokenizeTemplatedText(string text)
		{
			var tokens = new List<Token>();
			if (string.IsNullOrEmpty(text))
				return tokens;

			int position = 0;
			foreach (Match match in TemplateExpressionRegex.Matches(text))
			{
				if (match.Index > position)
					tokens.Add(new Token(TokenType.Text, text.Substring(position, match.Index - position)));

				string kind = match.Groups["kind"].Value;
				string body = match.Groups["body"].Value;
				if (kind == "=")
				{
					tokens.Add(new Token(TokenType.Template, "{{="));
					tokens.Add(new Token(ParameterRegex.IsMatch(body) ? TokenType.Parameter : TokenType.Template, body));
					tokens.Add(new Token(TokenType.Template, "}}"));
				}
				else
					tokens.Add(new Token(TokenType.FlowControl, match.Value));

				position = match.Index + match.Length;
			}
			if (position < text.Length)
				tokens.Add(new Token(TokenType.Text, text.Substring(position)));
			return tokens;
		}
	}
}
