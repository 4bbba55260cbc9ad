/*
 * Read-only result of one write entry: ID, numeric code, message and a Result object.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
	[Guid("05EB815F-AAAA-4D77-9004-3DB62479F8A6"), ComVisible(true)]
	public interface IStatus
	{
		string ID
		{
			get;
		}

		int Code
		{
			get;
		}

		string Message
		{
			get;
		}

		object Result
		{
			get;
		}
	}
}
