/*
 * Holds one process-wide execution context, created on demand and replaced only when a reset is
 * requested.
 */
using WelreRio.Services;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    public class ExecutionContextManager
    {
        public static IExecutionContext ExecutionContext { get; private set; }


        public static void StartExecutionContext(string configurationPath, string profile, bool resetExecutionContext = false)
        {
            // If the Execution Context already exist and its not a reset.
            if (ExecutionContext != null && !resetExecutionContext)
                return;

            // On reset the old context is disposed before the new one is built; when there is
            // none, this just leaves it null.
            EndExecutionContext();

            ExecutionContext = new ExecutionContext(configurationPath, profile);
        }

        public static void EndExecutionContext()
        {
            ExecutionContext?.Dispose();
            ExecutionContext = null;
        }
    }
}
