/*
 * Outcome of one write: record ID, edit sequence, code and message.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
	public interface IQbStatus
	{
		string ID { get; }
		string EditSequence { get; }
		Int32 Code { get; }
		string Message { get; }
	}
}
