/*
 * A RestSharp client that throttles and retries requests. Execute sleeps so that each attempt
 * starts at least m_time ms after the previous attempt ended, then calls the base Execute. A
 * response carrying ErrorException counts as a failure, and failures are retried up to Retry extra
 * times. A retry happens only when RetryError is empty or matches the message, after a pause of
 * RetryPause seconds.
 */
using RestSharp;
using System;
using System.Text.RegularExpressions;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    internal class RestClientEx : RestClient
    {
        private int m_time;
        private int m_lastRequestTime;

        private int m_retry;
        private int m_retryPause;
        private string m_retryError;

        public RestClientEx()
            : base()
        {
        }

        public override IRestResponse Execute(IRestRequest request)
        {
            IRestResponse response = null;

            int attempt = 1;

            while (true)
            {
                if (m_time > 0)
                {
                    // Masking keeps the tick count non-negative.
                    int passed = ((Environment.TickCount & Int32.MaxValue) - m_lastRequestTime);
                    int waitFor = m_time - passed;
                    if (waitFor > 0) // sometimes negative when we had long processing due to reties
                    {
                        Thread.Sleep(waitFor);
                    }
                }

                try
                {
                    try
                    {
                        response = base.Execute(request);

                        if (response.ErrorException != null)
                        {
                            throw response.ErrorException;
                        }

                        break;
                    }
                    catch (Exception ex)
                    {
                        // attempt starts at 1, so Retry=2 allows three attempts in total, and
                        // Retry=0 means no retry.
                        if (attempt > Retry)
                            throw;

                        // The pattern is matched against the exception message.
                        if (!string.IsNullOrEmpty(RetryError) && !Regex.IsMatch(ex.Message, RetryError))
                            throw;

                        Thread.Sleep(RetryPause * 1000);
                    }
                }
                finally
                {
                    // Runs after failures too, so throttling also spaces out retries, on top of
                    // RetryPause.
                    m_lastRequestTime = ((Environment.TickCount & Int32.MaxValue));
                }
                attempt++;
            }

            return response;
        }

        public int RequestsPerSecond
        {
            set 
            { 
                // For example, 4 requests per second gives 250 ms. Zero, a negative value, or a
                // value above 1000 yields 0, which disables throttling.
                m_time = value > 0 ? (int)(1d / value * 1000) : 0;
            }
        }

        public int Retry
        {
            get { return m_retry; }
            set { m_retry = value; }
        }

        public int RetryPause
        {
            get { return m_retryPause; }
            set { m_retryPause = value; }
        }

        public string RetryError
        {
            get { return m_retryError; }
            set { m_retryError = value; }
        }
    }
}
