/*
 * Extends the RestSharp client with throttling, retries and error reporting around synchronous
 * Execute. Before each attempt it waits until requestInterval has passed since the last request. A
 * status outside 200–399 is a failure, unless it equals the code passed in the "Any-Response-Code"
 * parameter. On failure it raises OnErrorResponse and throws. The catch block retries up to Retry
 * extra times when the message matches RetryError, pausing as the Retry-After header says or for
 * RetryPause seconds. lastRequestTime is updated in finally, so every attempt counts toward
 * throttling.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using RestSharp;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class RestClientEx : RestClient
    {
        private EventHandler<IRestResponse> onErrorResponse;
        /// <summary>
        /// Zero turns throttling off.
        /// </summary>
        private TimeSpan requestInterval = TimeSpan.Zero;
        /// <summary>
        /// MinValue marks that no request has been sent yet, so the first request is not delayed.
        /// </summary>
        private DateTime lastRequestTime = DateTime.MinValue;
        private int retry;
        private int retryPause;
        private string retryError;

        public RestClientEx()
        {
        }

        public event EventHandler<IRestResponse> OnErrorResponse
        {
            add
            {
                // The compare-exchange loop retries whenever another thread changed the delegate
                // between the read and the write. This lets subscribers be added without a lock.
                EventHandler<IRestResponse> comparand = this.onErrorResponse;
                EventHandler<IRestResponse> eventHandler;
                do
                {
                    eventHandler = comparand;
                    EventHandler<IRestResponse> value2 =
                        (EventHandler<IRestResponse>) Delegate.Combine((Delegate) eventHandler, (Delegate) value);
                    comparand =
                        Interlocked.CompareExchange<EventHandler<IRestResponse>>(ref this.onErrorResponse, value2,
                            eventHandler);
                } while (comparand != eventHandler);
            }
            remove
            {
                EventHandler<IRestResponse> comparand = this.onErrorResponse;
                EventHandler<IRestResponse> eventHandler;
                do
                {
                    eventHandler = comparand;
                    EventHandler<IRestResponse> value2 =
                        (EventHandler<IRestResponse>) Delegate.Remove((Delegate) eventHandler, (Delegate) value);
                    comparand =
                        Interlocked.CompareExchange<EventHandler<IRestResponse>>(ref this.onErrorResponse, value2,
                            eventHandler);
                } while (comparand != eventHandler);
            }
        }

        public override IRestResponse Execute(IRestRequest request)
        {
            IRestResponse response = (IRestResponse) null;

            // This pseudo-parameter names one extra status code to accept as success. It is
            // removed before the loop, so it is never sent and later retries do not see it. A
            // value that is not an integer makes Convert throw before any attempt is made.
            var flag1 = request.Parameters.FindIndex(param => param.Name == "Any-Response-Code");
            // -1 matches no real status code, so by default only 200–399 counts as success.
            var flag2 = -1;
            if (flag1 != -1)
            {
                flag2 = Convert.ToInt32(request.Parameters[flag1].Value.ToString());
                request.Parameters.RemoveAt(flag1);
            }

            for (var tryCount = 1;; ++tryCount)
            {
                // For example, RequestsPerMinute 30 gives a 2 s interval. If the previous attempt
                // ended 0.5 s ago, this sleeps for 1.5 s.
                if (this.requestInterval > TimeSpan.Zero && this.lastRequestTime != DateTime.MinValue)
                {
                    var dt = DateTime.UtcNow - this.lastRequestTime;
                    var timeout = this.requestInterval - dt;
                    if (timeout > TimeSpan.Zero)
                        Thread.Sleep(timeout);
                }

                response = (IRestResponse) null;
                try
                {
                    response = base.Execute(request);

                    // A status code of 0 is below 200, so it counts as a failure here.
                    var intCode = (int) response.StatusCode;
                    if (intCode != flag2 &&
                        ((intCode < 200 || intCode > 399)))
                    {
                        if (onErrorResponse != null)
                            onErrorResponse((object) this, response);
                        // The message is taken from the response body first, then the transport
                        // exception, then the status description. This message is what RetryError
                        // is matched against.
                        if (response.RawBytes != null && response.RawBytes.Length != 0)
                            throw new Exception(response.Content);
                        if (response.ErrorException != null)
                            throw new Exception(response.ErrorException.ToString());
                        throw new Exception(response.StatusDescription);
                    }
                    else
                        break;
                }
                catch (Exception e)
                {
                    // tryCount starts at 1, so Retry = 2 allows three attempts. The first two
                    // failures sleep, and the third rethrows. An empty RetryError retries any
                    // exception, including ones thrown by base.Execute or by the handler.
                    if (tryCount > this.Retry 
                        || (!string.IsNullOrEmpty(this.RetryError) 
                            && !Regex.IsMatch(e.Message, this.RetryError)))
                        throw;

                    // If base.Execute itself threw, response is null and the RetryPause fallback
                    // is used.
                    Thread.Sleep(calculateRetryPause(response));
                }
                finally
                {
                    // This runs on success too, because break leaves through finally. A successful
                    // request therefore also restarts the interval clock.
                    this.lastRequestTime = DateTime.UtcNow;
                }
            }

            return response;
        }

        private TimeSpan calculateRetryPause(IRestResponse response)
        {
            // The header name is compared case-insensitively, and its value is trimmed before
            // parsing.
            var retryAfter =
                response?.Headers?.FirstOrDefault(
                    h => string.Equals(h.Name, "Retry-After", StringComparison.OrdinalIgnoreCase))
                    ?.Value?.ToString().Trim();


            if (!string.IsNullOrEmpty(retryAfter))
            {
                // Check if it's seconds
                if (retryAfter.All(char.IsDigit))
                {
                    long seconds;
                    // A value too large for a long or for TimeSpan is clamped to
                    // TimeSpan.MaxValue. For example, "120" gives a two-minute pause.
                    if (!long.TryParse(retryAfter, NumberStyles.None, CultureInfo.InvariantCulture, out seconds) ||
                        seconds > TimeSpan.MaxValue.Ticks / TimeSpan.TicksPerSecond)
                    {
                        return TimeSpan.MaxValue;
                    }

                    return TimeSpan.FromTicks(seconds * TimeSpan.TicksPerSecond);
                }
                // Otherwise, treat it as RFC1123 date
                var now = DateTime.UtcNow;
                DateTime targetTime;
                // "R" is the RFC1123 pattern. A time already in the past gives a zero wait, and an
                // unparseable value falls back to RetryPause.
                if (DateTime.TryParseExact(retryAfter, "R", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out targetTime))
                {
                    var waitDuration = targetTime - now;
                    return waitDuration > TimeSpan.Zero ? waitDuration : TimeSpan.Zero;
                }
                return TimeSpan.FromSeconds(RetryPause);
            }
            else
            {
                return TimeSpan.FromSeconds(RetryPause);
            }
        }

        public int RequestsPerMinute
        {
            set
            {
                // For example, 60 per minute gives a 1 s interval, while zero or a negative value
                // turns throttling off. This property can only be set.
                this.requestInterval = value <= 0 ? TimeSpan.Zero : TimeSpan.FromMinutes(1.0 / value);
            }
        }

        public int Retry
        {
            get
            {
                return this.retry;
            }
            set
            {
                this.retry = value;
            }
        }

        /// <summary>
        /// This value is in seconds and is used when no usable Retry-After header is present.
        /// </summary>
        public int RetryPause
        {
            get
            {
                return this.retryPause;
            }
            set
            {
                this.retryPause = value;
            }
        }

        /// <summary>
        /// A regex tested against the failure message decides whether a retry is allowed. Null or
        /// empty allows retrying every failure.
        /// </summary>
        public string RetryError
        {
            get
            {
                return this.retryError;
            }
            set
            {
                this.retryError = value;
            }
        }
    }
}
