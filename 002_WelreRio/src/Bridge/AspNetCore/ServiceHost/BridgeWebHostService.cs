/*
 * Windows service wrapper around the web host that only adds log lines around the start and stop
 * callbacks of WebHostService.
 */
using log4net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;

namespace WelreRio.Bridge.AspNetCore.ServiceHost
{
    public class BridgeWebHostService : WebHostService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BridgeWebHostService));

        public BridgeWebHostService(IWebHost host) : base(host)
        {
        }

        protected override void OnStarting(string[] args)
        {

            Log.Info("Starting web host service...");
            base.OnStarting(args);
        }

        protected override void OnStarted()
        {

            // The base call runs first, so the message is logged only after the host has started
            // without throwing.
            base.OnStarted();
            Log.Info("Web host service started.");
        }

        protected override void OnStopping()
        {
            Log.Info("Stopping web host service...");
            base.OnStopping();
        }
    }
}
