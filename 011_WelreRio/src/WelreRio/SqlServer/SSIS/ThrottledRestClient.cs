/*
 * Spaces synchronous REST calls so at least the given number of milliseconds passes between one
 * response and the next request.
 */
using RestSharp;
using System;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
  // Helper class for throttling the requests.
	class ThrottledRestClient : RestClient
	{
		private readonly int m_time;
		private int m_lastRequestTime;
		private bool m_hasLastRequest;

		public ThrottledRestClient(int time)
		{
			m_time = time;
		}

		public override IRestResponse Execute(IRestRequest request)
		{
			int time = Environment.TickCount - m_lastRequestTime;
			// With a 1000 ms gap and 300 ms elapsed, the call sleeps 700 ms; the first call never
			// waits.
			int delay = m_time - time;
			if (m_hasLastRequest && delay > 0)
				Thread.Sleep(delay);

			IRestResponse result = base.Execute(request);

			// Stamped after the response, so the gap counts from completion.
			m_lastRequestTime = Environment.TickCount;
			m_hasLastRequest = true;

			return result;
		}
	}
}
