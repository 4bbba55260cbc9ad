/*
 * Fallback for LIST lines no other parser accepts: it logs the line and parent directory at fatal
 * level and returns a placeholder FTPFile with fixed error text instead of throwing.
 */
using System.Globalization;

namespace WelreRio.SharpFtp
{
	/// <summary>
	/// A last chance parser just saying something went wrong
	/// </summary>
	class LastChanceFileParser : IFileParser
	{
		private static Logger log = Logger.GetLogger(typeof(LastChanceFileParser));
		private CultureInfo locale;
		public LastChanceFileParser(CultureInfo locale)
		{
			this.locale = locale;
		}
		public FTPFile parse(string serverString, string parentDirectory)
		{
			log.Fatal("LIST reply line -> " + serverString + " parentDirectory -> " + parentDirectory);
			return new FTPFile("THIS SHOULD NEVER HAPPEN", "THIS IS AN ERROR");

		}
	}

}
