/*
 * RuntimeException subtype that only passes its description to the base class.
 */
namespace WelreRio.SharpFtp
{
	public class UnkownReplyStateException : RuntimeException
	{
		public UnkownReplyStateException(string description) :base(description)
		{
		}
	}

}
