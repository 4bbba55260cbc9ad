/*
 * Limits how many tokens can be taken within a rolling time window. Each granted token records an
 * expiry tick in a queue, and expired entries go back to the pool before each decision.
 * ShouldThrottle either grants all requested tokens and queues their expiries, or refuses and
 * reports a wait based on the stored checkpoint. All state changes happen under one lock.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    public class RollingWindowThrottler
    {
        private readonly object _lock = new object();
        private readonly int _occurrences;
        /// <summary>
        /// Window length in ticks (100 ns units), compared directly with DateTime.UtcNow.Ticks.
        /// </summary>
        private readonly long _timeUnit;

        /// <summary>
        /// Starts at occurrences and always equals occurrences minus the number of queued entries.
        /// </summary>
        private int _tokens;

        private readonly Queue<long> _queue;
        /// <summary>
        /// Expiry tick of the oldest queued entry. Until that time passes, ProcessQueue skips its
        /// scan.
        /// </summary>
        private long _checkpoint;

        public RollingWindowThrottler(int occurrences, TimeSpan timeUnit)
        {
            if (occurrences <= 0)
            {
                throw new ArgumentOutOfRangeException("occurences", "The value should be greater than zero.");
            }

            _occurrences = occurrences;
            _timeUnit = timeUnit.Ticks;

            _tokens = occurrences;
            _queue = new Queue<long>(occurrences);
        }

        public int Occurrences { get { return _occurrences; } }

        public TimeSpan TimeUnit { get { return new TimeSpan(_timeUnit); } }

        public int AvailableTokens
        {
            get
            {
                lock (_lock)
                {
                    return _tokens;
                }
            }
        }

        public bool ShouldThrottle(out long waitTimeMillis)
        {
            return ShouldThrottle(1, out waitTimeMillis);
        }

        public bool ShouldThrottle(int tokens, out long waitTimeMillis)
        {
            if (tokens <= 0)
            {
                throw new ArgumentOutOfRangeException("tokens", "The value should be greater than zero.");
            }

            long current = DateTime.UtcNow.Ticks;

            lock (_lock)
            {
                ProcessQueue();

                // All or nothing: a request larger than the available tokens takes none.
                if (_tokens - tokens >= 0)
                {
                    _tokens -= tokens;

                    waitTimeMillis = 0;

                    // All tokens from one call share one expiry. For example, 3 tokens at tick T
                    // with a 1 s window each return at T + 10,000,000.
                    long checkpoint = current + _timeUnit;

                    for (int i = 0; i < tokens; i++)
                    {
                        _queue.Enqueue(checkpoint);
                    }

                    return false;
                }
                else
                {
                    // Dividing ticks by 10,000 gives milliseconds, so a checkpoint 25,000,000
                    // ticks ahead gives 2,500 ms.
                    waitTimeMillis = (_checkpoint - current) / 10000;
                    return true;
                }
            }
        }

        private void ProcessQueue()
        {
            // While the oldest expiry is still in the future, nothing can have expired, so the
            // method returns early.
            if (_checkpoint > DateTime.UtcNow.Ticks)
                return;

            // Dequeue everything to the current checkpoint.   
            while (_queue.Count > 0 && _queue.Peek() <= DateTime.UtcNow.Ticks)
            {
                // Entries are queued in expiry order because each one is "now plus the same
                // window", so the loop can stop at the first future entry.
                _queue.Dequeue();
                _tokens++;
            }

            // Update current checkpoint time to a new value.
            if (_queue.Count > 0)
            {
                long checkpoint = _queue.Peek();
                _checkpoint = checkpoint;
            }
            else
            {
                _checkpoint = _timeUnit;
            }
        }
    }
}
