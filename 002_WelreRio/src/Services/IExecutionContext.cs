using System;

namespace WelreRio.Services
{
    /// <summary>
    /// The job engine as the bridge sees it: runners that execute jobs, jobs made from configured services.
    /// </summary>
    public interface IExecutionContext : IDisposable
    {
        /// <summary>Makes sure the runners are up, waiting at most the given milliseconds for them.</summary>
        void LaunchRunners(int timeout);

        /// <summary>A new job for the named service of the configuration.</summary>
        Job CreateJob(string serviceName);

        /// <summary>Queues the job for a runner; synchronized waits until it has finished. False when no runner takes it.</summary>
        bool SubmitJob(Job job, bool synchronized);
    }
}
