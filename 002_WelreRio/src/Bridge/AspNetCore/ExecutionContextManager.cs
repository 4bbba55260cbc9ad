/*
 * Holds one process-wide ExecutionContext in a static property. Starting again does nothing unless
 * a reset is requested, in which case the old context is disposed first. Ending disposes the
 * context and clears the property, and does nothing when no context exists.
 */
using WelreRio.Services;

namespace Bridge.AspNetCore
{
    public class ExecutionContextManager
    {
        public static ExecutionContext ExecutionContext{ get; private set; }

        public static void StartExecutionContext(string configurationPath, string profile, bool resetExecutionContext = false)
        {
            if (ExecutionContext != null
                && !resetExecutionContext) {
                return;
            }
            EndExecutionContext();
            ExecutionContext = new ExecutionContext(configPath: configurationPath,
                                                    profile: profile);
        }

        public static void EndExecutionContext()
        {
            ExecutionContext?.Dispose();
            ExecutionContext = null;
        }
    }
}
