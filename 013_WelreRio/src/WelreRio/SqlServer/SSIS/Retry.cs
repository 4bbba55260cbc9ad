/*
 * Runs a delegate up to maxAttemptCount times and returns the first successful result, sleeping
 * retryInterval before every attempt after the first. The Action overload wraps its delegate in a
 * Func that returns null, so both overloads share one loop.
 */
using System;
using System.Text.RegularExpressions;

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
            if (maxAttemptCount <= 0)
                throw new ArgumentException(af.S.A.bme(-516278281), af.S.A.bme(-516278388));

            for (int attempted = 0; attempted < maxAttemptCount; attempted++)
            {
                try
                {
                    if (attempted > 0 && retryInterval > TimeSpan.Zero)
                        System.Threading.Thread.Sleep(retryInterval);

                    return action();
                }
                catch (Exception ex)
                {
                    // The last failure rethrows the original exception. Earlier failures are
                    // retried only if errorRegex is null or empty, or if the exception message
                    // matches it; any other exception rethrows immediately.
                    if (attempted == maxAttemptCount - 1)
                        throw;

                    if (!string.IsNullOrEmpty(errorRegex) && !Regex.IsMatch(ex.Message, errorRegex))
                        throw;
                }
            }

            throw new Exception(af.S.A.bme(-516278343));
        }
    }
}
