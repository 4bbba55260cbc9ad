/*
 * Parses one EPLF listing line into an FTPFile. The line must start with '+'; the rest is split on
 * commas, and each token's first character sets one field: '/' directory, 'r' readable, 's' size,
 * 'm' modification time, tab the name. The line without its '+' is kept as the file's raw text.
 */
using System;

namespace WelreRio.SharpFtp
{
	/// <summary>
	/// EPLF file list parser
	/// </summary>
	class EPLFFileParser : IFileParser
	{
		public const char EPLF_START_CHAR = '+';

		private Logger log = Logger.GetLogger(typeof(EPLFFileParser));

		public EPLFFileParser()
		{
		}
		public FTPFile parse(string serverString, string parentDirectory)
		{
			if (serverString[0] != '+') {
				throw new System.FormatException("Not an EPLF LIST response (no '+' on line start)");
			}
			serverString = serverString.Substring(1);
			string[] tokens = Util.Split(serverString, ",");
			DateTime date = new DateTime();
			string name = "";
			string modeString = "";
			long size = -1;
			bool directory = false;
			for (int index = 0, len = tokens.Length; index < len; index++) {
				string token = tokens[index];
				switch (token[0]) {
				case '/':
					{
						directory = true;
						// Prepended, so "d" leads whether '/' comes before or after 'r'; "/,r" and
						// "r,/" both give "dr--r--r--".
						modeString = "d" + modeString;
						break;
					}

				case 'r':
					{
						modeString += "r--r--r--";
						break;
					}

				case '\t':
					{
						// The name is everything after the first tab in the line, so commas inside
						// the name survive. Setting index to len ends the loop.
						name = serverString.Substring(serverString.IndexOf('\t')).Trim();
						index = len;
						break;
					}

				case 's':
					{
						size = long.Parse(token.Substring(1));
						break;
					}

				case 'm':
					{
						date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(long.Parse(token.Substring(1))).ToLocalTime();
						break;
					}

				default:
					{
						log.Debug("skip unnessacry token: " + token);
						break;
					}

				}
			}
			// Only a readable non-directory reaches 9 characters and becomes "-r--r--r--"; with no
			// 'r' token the mode stays "d" or empty.
			if (modeString.Length == 9)
			{
				modeString = "-" + modeString;
			}
			FTPFile parsed = new FTPFile(-1, parentDirectory, name, serverString);
			parsed.setDate(date);
			parsed.setMode(modeString);
			parsed.setDirectory(directory);
			parsed.setSize(size);
			return parsed;
		}
	}

}
