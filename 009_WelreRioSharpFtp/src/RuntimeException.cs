/*
 * Exception that carries only a description message; the reply-state exception derives from it.
 */
using System;

namespace WelreRio.SharpFtp
{
	public class RuntimeException : Exception
	{
		public RuntimeException(string description) :base(description)
		{
		}
	}
}
