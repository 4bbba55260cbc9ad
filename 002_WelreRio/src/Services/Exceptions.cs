using System;

namespace WelreRio.Services
{
    /// <summary>
    /// A job that could not be submitted or did not run to success; the job carries its status and error.
    /// </summary>
    public class JobExecutionException : Exception
    {
        public JobExecutionException(Job job)
            : base(job?.Error ?? "Job execution failed.")
        {
            Job = job;
        }

        public Job Job { get; }
    }

    /// <summary>
    /// A request that does not fit its route (e.g. a missing parameter); answered with 400.
    /// </summary>
    public class RouteException : Exception
    {
        public RouteException(string message) : base(message)
        {
        }
    }
}
