/*
 * Shared protocol sizes, the ready message and two compiled validation patterns used by the buffer
 * definitions and codecs.
 */
using System.Text.RegularExpressions;

namespace OftpConnector.data
{
	sealed class Const
	{
		public const string CR					= "\r";
		/// <summary>
		/// The total of 18 equals the digit count OftpDateTime writes.
		/// </summary>
		public const short TIMESTAMP_LEN		= 15 + 1 + 2;
		public const int MIN_BUFFER_SIZE		= 1024;
		public const int MAX_BUFFER_SIZE		= 99999;
		public const short IDCODE_LEN			= 25;
		public const short CHALLENGE_LEN		= 20;
		public const short AES_KEY_LEN			= 256;
		public const short DES3_KEY_LEN			= 128;
		public const string SSRMMSG				= "ODETTE FTP READY ";

		public static readonly Regex			RE_ALPHANUMERIC = new Regex(Strings.nm9, RegexOptions.Compiled);
		public static readonly Regex			RE_NUMERIC		= new Regex(Strings.nm10, RegexOptions.Compiled);
	}
}
