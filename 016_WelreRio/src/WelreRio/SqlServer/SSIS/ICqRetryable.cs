/*
 * Declares the retry settings: maximum retries, the wait between attempts and an error-matching
 * pattern.
 */
using System;
using Rebex.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using WelreRio.Sforce.Service;
using System.Xml.Schema;

namespace WelreRio.SqlServer.SSIS
{
	internal interface ICqRetryable
	{
		int MaxRetries { get; set; }
		TimeSpan RetryInterval { get; set; }
		string RetryErrorRegex { get; set; }
	}
}
