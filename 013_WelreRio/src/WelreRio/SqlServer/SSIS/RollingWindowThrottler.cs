using System;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The RollingWindowThrottler limits the average rate of an event stream to 
    /// the configured number of events per time unit and prevents bursts. It 
    /// can be used, for instance, to implement throttling when working with
    /// external web service APIs where usage is limited to a certain number
    /// of requests per second or minute.
    /// </summary>
    public class RollingWindowThrottler
    {
        readonly object syncLock = new object();
        readonly int occurrences;
        readonly long timeUnit;

        int available;
        readonly Queue<long> expirations;
        long firstExpiration;

        /// <summary>
        /// Initializes a new instance of the RollingWindowThrottler class.
        /// </summary>
        /// <param name="occurrences">The maximum number of events that may
        /// occur, per time unit.</param>
        /// <param name="timeUnit">The time period during which the specified
        /// number of events may occur.</param>
        public RollingWindowThrottler(int occurrences, TimeSpan timeUnit)
        {
            if (occurrences <= 0)
                throw new ArgumentOutOfRangeException(af.S.A.bme(-516282273), af.S.A.bme(-516282296));

            this.occurrences = occurrences;
            // Stored as ticks so expiries compare directly with DateTime.UtcNow.Ticks.
            this.timeUnit = timeUnit.Ticks;

            available = occurrences;
            // Capacity equals occurrences because at most that many tokens can be outstanding.
            expirations = new Queue<long>(occurrences);
        }

        /// <summary>
        /// Gets the maximum number of events that may occur, per time unit.
        /// </summary>
        public int Occurrences { get { return occurrences; } }

        /// <summary>
        /// Gets the time period during which a specified number of events may occur.
        /// </summary>
        public TimeSpan TimeUnit { get { return TimeSpan.FromTicks(timeUnit); } }

        /// <summary>
        /// Gets the count of currently available throttling tokens.
        /// </summary>
        public int AvailableTokens { get { lock (syncLock) { return available; } } }

        /// <summary>
        /// If total number of requests are with-in the allowed limit (occurences), do NOT throttle.
        /// If total number of requests in a given time unit (TimeSpan) exceed the occurrences, throttle and 
        /// the next attempt to process the request should be postpone by waitTimeMillis.
        /// </summary>
        /// <param name="waitTimeMillis"></param>
        /// <returns>true if should throttle; otherwise false</returns>
        public bool ShouldThrottle(out long waitTimeMillis)
        {
            return ShouldThrottle(1, out waitTimeMillis);
        }

        /// <summary>
        /// Takes tokens at once if available; otherwise returns true and leaves the state
        /// unchanged, e.g. with occurrences 5 and 5 taken, a sixth call waits until the first
        /// expires.
        /// </summary>
        public bool ShouldThrottle(int tokens, out long waitTimeMillis)
        {
            if (tokens <= 0)
                throw new ArgumentOutOfRangeException(af.S.A.bme(-516282351), af.S.A.bme(-516282358));

            long utcNow = DateTime.UtcNow.Ticks;

            lock (syncLock)
            {
                Refresh();
                // A request for more tokens than remain is refused as a whole; none are taken
                // partially.
                if ((available - tokens) >= 0)
                {
                    available -= tokens;
                    waitTimeMillis = 0;

                    // All tokens of one call share a single expiry, one timeUnit from the time
                    // read before the lock.
                    long expiration = utcNow + timeUnit;

                    for (int i = 0; i < tokens; i++)
                        expirations.Enqueue(expiration);

                    return false;
                }

                // Time until the oldest token expires, truncated to whole milliseconds; it can be
                // zero when expiry is under a millisecond away.
                waitTimeMillis = (firstExpiration - utcNow) / TimeSpan.TicksPerMillisecond;
                return true;
            }
        }

        private void Refresh()
        {
            // Skips the queue scan while the earliest known expiry is still in the future.
            if (firstExpiration > DateTime.UtcNow.Ticks)
                return;

            // Each expired entry gives back one token; entries leave in insertion order, which is
            // also expiry order because expirations only grow with time.
            while (expirations.Count > 0 && expirations.Peek() <= DateTime.UtcNow.Ticks)
            {
                expirations.Dequeue();
                available++;
            }

            if (expirations.Count > 0)
            {
                long peek = expirations.Peek();
                firstExpiration = peek;
            }
            else
            {
                // With an empty queue this stores the bare timeUnit tick count as firstExpiration,
                // which is far below current UTC ticks, so the next Refresh always scans.
                firstExpiration = timeUnit;
            }
        }
    }
}
