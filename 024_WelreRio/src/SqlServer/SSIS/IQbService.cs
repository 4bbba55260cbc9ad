/*
 * Executes a request object and reports the application type and version.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
	public interface IQbService
	{
		QbApplicationTypes ApplicationType { get; }
		string ApplicationVersion { get; }
		Object Execute(Object qbxml);
	}
}
