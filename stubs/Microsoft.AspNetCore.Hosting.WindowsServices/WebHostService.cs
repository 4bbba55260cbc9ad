// Stand-in for Microsoft.AspNetCore.Hosting.WindowsServices: a ServiceBase that starts and stops a web host.
using System;
using System.ServiceProcess;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Microsoft.AspNetCore.Hosting.WindowsServices
{
    public class WebHostService : ServiceBase
    {
        private readonly IWebHost m_host;
        private bool m_stopRequestedByWindows;

        public WebHostService(IWebHost host)
        {
            m_host = host ?? throw new ArgumentNullException(nameof(host));
        }

        protected sealed override void OnStart(string[] args)
        {
            OnStarting(args);
            m_host.Start();
            OnStarted();

            // The host may stop by itself (e.g. a fatal error): the service then stops too.
            var lifetime = m_host.Services.GetRequiredService<IHostApplicationLifetime>();
            lifetime.ApplicationStopped.Register(() =>
            {
                if (!m_stopRequestedByWindows)
                    Stop();
            });
        }

        protected sealed override void OnStop()
        {
            m_stopRequestedByWindows = true;
            OnStopping();
            try
            {
                m_host.StopAsync().GetAwaiter().GetResult();
            }
            finally
            {
                m_host.Dispose();
                OnStopped();
            }
        }

        protected virtual void OnStarting(string[] args) { }
        protected virtual void OnStarted() { }
        protected virtual void OnStopping() { }
        protected virtual void OnStopped() { }
    }
}
