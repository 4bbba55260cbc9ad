/*
 * Wraps RestSharp's RestClient so each Execute call is throttled, checked for an acceptable status
 * and retried on failure. Throttling and retry waits share lastRequestTime and read
 * RequestsPerMinute, Retry, RetryPause and RetryError, which callers set beforehand. Error
 * responses go to OnErrorResponse before they become exceptions.
 */
using System;
using RestSharp;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class RestClientEx : RestClient
	{
		public event EventHandler<IRestResponse> OnErrorResponse;

		public RestClientEx() : base() { }

		/// <summary>Whether the web requests keep the connection alive.</summary>
		public bool KeepAlive { set { ConfigureWebRequest(r => r.KeepAlive = value); } }

		public override IRestResponse Execute(IRestRequest request)
		{
			IRestResponse response = null;

			// A parameter named expect-status-code names one status that is accepted even outside
			// 200-399; it is removed so it is not sent with the request.
			var expectStatusCodeParameterIndex = request.Parameters.FindIndex(j => j.Name == "expect-status-code");
			var expectedStatusCode = -1;
			if (expectStatusCodeParameterIndex != -1)
			{
				expectedStatusCode = Convert.ToInt32(request.Parameters[expectStatusCodeParameterIndex].Value.ToString());
				request.Parameters.RemoveAt(expectStatusCodeParameterIndex);
			}

			// Up to Retry + 1 attempts are made: with Retry = 2, the third failure has retryCount
			// 3 > 2 and is rethrown.
			var retryCount = 1;
			while (true)
			{
				// Sleeps only for the rest of requestDelay since the previous attempt ended: at 30
				// per minute with 0.5 s elapsed, it sleeps 1.5 s.
				if(requestDelay > TimeSpan.Zero && lastRequestTime != DateTime.MinValue)
				{
					var lastDelta = DateTime.UtcNow - lastRequestTime;
					var delayRequired = requestDelay - lastDelta;
					if(delayRequired > TimeSpan.Zero)
					{
						System.Threading.Thread.Sleep(delayRequired);
					}
				}

				try
				{
					response = null;
					response = base.Execute(request);
					var statusCode = (int)response.StatusCode;
					if (statusCode != expectedStatusCode)
					{
						// Statuses below 200 or above 399 fail; the message prefers the body, then
						// the transport error, then the status description.
						if ((statusCode < 200) || (statusCode > 399))
						{
							OnErrorResponse?.Invoke(this, response);

							if (response.RawBytes?.Length > 0)
							{
								throw new Exception(response.Content);
							}

							if (response.ErrorException != null)
							{
								throw new Exception(response.ErrorException.ToString());
							}

							throw new Exception(response.StatusDescription);
						}
					}
					break;
				}
				catch (Exception ex)
				{
					if(retryCount > Retry)
						throw;
					// When RetryError is set, only failures whose message matches it as a regular
					// expression are retried.
					if (!string.IsNullOrEmpty(RetryError))
					{
						if (!Regex.IsMatch(ex.Message, RetryError))
							throw;
					}
					System.Threading.Thread.Sleep(DetermineWaitTime(response));
				}
				finally
				{
					lastRequestTime = DateTime.UtcNow;
				}
				retryCount++;			
			}
			return response;
		}

		/// <summary>
		/// A Retry-After made only of digits means seconds ("120" gives 2 minutes), and an RFC 1123
		/// date gives the time left, clamped at zero. Otherwise, or with no response, the wait is
		/// RetryPause seconds.
		/// </summary>
		private TimeSpan DetermineWaitTime(IRestResponse xresult)
		{
			var retryAfter = xresult?.Headers?.FirstOrDefault(i => string.Equals(i.Name, "Retry-After", StringComparison.OrdinalIgnoreCase))?.Value?.ToString()?.Trim();

			if (!string.IsNullOrEmpty(retryAfter))
			{
				if (retryAfter.All(k => (k >= '0' && k <= '9')))
				{
					if (!long.TryParse(retryAfter, NumberStyles.None, CultureInfo.InvariantCulture, out var retryAfterTotalSeconds) || retryAfterTotalSeconds > long.MaxValue / TimeSpan.TicksPerSecond)
						return TimeSpan.MaxValue;
					return TimeSpan.FromTicks(retryAfterTotalSeconds * TimeSpan.TicksPerSecond);
				}

				var time = DateTime.UtcNow;
				if (DateTime.TryParseExact(retryAfter, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal | DateTimeStyles.AllowWhiteSpaces, out var retryAfterDateTime))
				{
					var delta = retryAfterDateTime - time;
					return delta > TimeSpan.Zero ? delta : TimeSpan.Zero;
				}
			}
			return TimeSpan.FromSeconds(RetryPause);
		}

		private TimeSpan requestDelay = TimeSpan.Zero;
		public int RequestsPerMinute
		{
			// Zero or less turns throttling off; 30 gives a 2-second gap.
			set => requestDelay = value <= 0 ? TimeSpan.Zero : TimeSpan.FromMinutes(1.0 / value);
		}

		private int retry = 0;
		public int Retry
		{
			get => retry;
			set => retry = value;
		}

		private int retryPause = 0;
		public int RetryPause
		{
			get => retryPause;
			set => retryPause = value;
		}

		private string retryError = null;
		public string RetryError
		{
			get => retryError;
			set => retryError = value;
		}

		private DateTime lastRequestTime = DateTime.MinValue;
	}
}
