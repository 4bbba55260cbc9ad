/*
 * Runs a delegate up to maxAttemptCount times with a pause between attempts, and retries only
 * exceptions whose message matches an optional regular expression. The void overload wraps the
 * action in a function that returns null, so both overloads share one loop.
 */
using System;
using System.Text.RegularExpressions;

using af = Assembly;

namespace WelreRio.SqlServer.SSIS
{
    public static class Retry
    {
        public static void Do(Action action, TimeSpan retryInterval, int maxAttemptCount, string errorRegex)
        {
            Do<object>(() =>
            {
                action();
                return null;
            }, retryInterval, maxAttemptCount, errorRegex);
        }

        public static T Do<T>(Func<T> action, TimeSpan retryInterval, int maxAttemptCount, string errorRegex)
        {
            // Zero or negative counts are rejected up front, so the loop always makes at least one
            // attempt.
            if (maxAttemptCount <= 0)
            {
                throw new ArgumentException("Invalid max attempt count.", "maxAttemptCount");
            }

            for (int attempt = 0; attempt < maxAttemptCount; attempt++)
            {
                try
                {
                    // The first attempt runs at once. For example, 3 attempts with a 2 s interval
                    // sleep before attempts 2 and 3, 4 s in total.
                    if (attempt > 0 && retryInterval > TimeSpan.Zero)
                    {
                        System.Threading.Thread.Sleep(retryInterval);
                    }

                    return action();
                }
                catch (Exception ex)
                {
                    // On the final attempt the exception is rethrown with its stack trace kept,
                    // whatever its message.
                    if (attempt == maxAttemptCount - 1)
                        throw;

                    // A null or empty pattern retries every exception. Otherwise, a message that
                    // doesn't match stops retrying at once.
                    if (!string.IsNullOrEmpty(errorRegex) && !Regex.IsMatch(ex.Message, errorRegex))
                        throw;
                }
            }

            throw new Exception(af.S.A.bme(1616425875)); // Unreachable code.
        }
    }
}
