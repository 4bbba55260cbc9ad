/*
 * Runs the web host as a Windows service through BridgeWebHostService; ServiceBase.Run blocks
 * until the service stops.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;
using Microsoft.Extensions.Hosting;
using System.ServiceProcess;

namespace WelreRio.Bridge.AspNetCore.ServiceHost
{
    public static class WebHostServiceExtesions
    {
        public static void RunAsWebHostService(this IWebHost host)
        {
            var webHostService = new BridgeWebHostService(host);
            ServiceBase.Run(webHostService);
        }
    }
}
