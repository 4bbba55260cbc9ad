/*
 * Starts the web bridge process. It reads options.json and the command-line arguments, sets up
 * log4net, starts the shared execution context, then builds and runs an ASP.NET Core web host
 * configured by Startup. When --service is given and no debugger is attached, the bridge runs as a
 * Windows service from the assembly's folder rather than as a console app. The execution context
 * is started before the host is built because Startup maps routes against it, and it is ended in a
 * finally block on every exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using WelreRio.AspNetCoreBridge.Configuration;
using WelreRio.Bridge.AspNetCore.Configuration;
using WelreRio.Services;
using WelreRio.Services.Configuration;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.AspNetCore.Identity.UI.Services;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Rewrite;
using Bridge.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using WelreRio.Bridge.AspNetCore.ServiceHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Bridge.AspNetCore
{
    public class BridgeApp
    {
        /// <summary>
        /// These are the keys read from configuration; on the command line they appear as --config,
        /// --profile and --service, and the defaults apply when a key is absent.
        /// </summary>
        private static class Consts
        {
            internal const string ArgumentNameConfig = "config";
            internal const string ArgumentNameProfile = "profile";
            internal const string ArgumentNameService = "service";

            internal const string DefaultConfigValue = "default-config.xml";
            internal const string DefaultProfileValue = "Default";
            internal const string AppConfigurationJsonFileName = "options.json";
            
        }

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(BridgeApp));

        /// <summary>
        /// This is the folder of the running assembly, used as the working directory in service
        /// mode and named in the port-error hint.
        /// </summary>
        private static string WebBridgeAssemblyFolder
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static void Main(string[] args)
        {
            bool isRunningAsService = IsRunningAsService(args);

            try
            {
                if (isRunningAsService)
                {
                    // Makes relative names such as options.json and default-config.xml resolve
                    // against the assembly's folder rather than whatever directory the service was
                    // launched from.
                    Directory.SetCurrentDirectory(WebBridgeAssemblyFolder);
                }

                // Command-line values are added last, so they override options.json, and the JSON
                // file may be missing.
                var builder = new ConfigurationBuilder()
                    .AddJsonFile(Consts.AppConfigurationJsonFileName, optional: true)
                    .AddCommandLine(args);
                var configuration = builder.Build();
                var configPath = configuration.GetValue<string>(Consts.ArgumentNameConfig, Consts.DefaultConfigValue);
                var bridgeConfigurationPath = Path.GetFullPath(configPath);

                // Logging is set up before the existence check so that the missing-file exception
                // thrown below is written out by the catch block's Log.Error.
                _SetupLogService(configuration, bridgeConfigurationPath);

                if (!File.Exists(bridgeConfigurationPath))
                {
                    throw new InvalidOperationException($"Error: Unable to locate configuration file: '{bridgeConfigurationPath}'!\n\nPlease check that it exists or use --{Consts.ArgumentNameConfig} argument to specify the path explicitly.");
                }

                var profile = configuration.GetValue<string>(Consts.ArgumentNameProfile, Consts.DefaultProfileValue);

                Log.Info($"Starting new execution context with Profile: \"{profile}\" and Configuration: \"{bridgeConfigurationPath}\") ...");
                ExecutionContextManager
                    .StartExecutionContext(configurationPath: bridgeConfigurationPath,
                        profile: profile);
                Log.Info("Execution context started successfully.");

                var webHost =
                    _CreateWebHostBuilder(args.Where(arg => arg != "--" + Consts.ArgumentNameService).ToArray())
                        .Apply(_ => { Log.Info("Loading Web Bridge configuration ..."); })
                        .UseConfiguration(configuration)
                        .ConfigureLogging(logBuilder =>
                                   logBuilder.ClearProviders().AddLog4Net(new Log4NetProviderOptions {
                                       ExternalConfigurationSetup = true
                                   }))
                        .Build()
                        .Apply(_ => { Log.Info("Starting Web Bridge ..."); });

                if (isRunningAsService)
                {
                    webHost.RunAsWebHostService();
                    return;
                }

                webHost.Run();
            }
            catch (SocketException)
            {
                Log.Error($"The Web Bridge couldn't start listening for requests at the specified port. Please check if another application is already using that port. A different port can be specified via {(isRunningAsService ? $"`{WebBridgeAssemblyFolder}\\appsettings.json` file in 'Kestrel' section urls." : "the `--urls` argument.")}");
            }
            catch (Exception e)
            {
                // Any other failure, including the missing configuration file, is reduced to its
                // message in the log.
                Log.Error(e.Message);
            }
            finally
            {
                // Runs after Run returns, after the service stops or after an error, so the
                // execution context is disposed on every exit path.
                Log.Info("Closing execution context ...");
                ExecutionContextManager.EndExecutionContext();
                Log.Info("Execution context closed.");
            }
        }

        private static IWebHostBuilder _CreateWebHostBuilder(string[] args) =>
            WebHost.CreateDefaultBuilder(args)
                .UseStartup<Startup>();

        private static bool IsRunningAsService(string[] args)
        {
            // An attached debugger suppresses service mode, so the process can be debugged as a
            // console app even when launched with --service.
            return args.Contains("--" + Consts.ArgumentNameService) && !Debugger.IsAttached;
        }
        
        /// <summary>
        /// Configures log4net from the optional logconfig value, using the bridge configuration
        /// file's folder as the working directory; the process name and PID are logged only when
        /// LogUtils reports success.
        /// </summary>
        private static void _SetupLogService(IConfigurationRoot configuration, string configPath)
        {
            var currentProcess = Process.GetCurrentProcess();
            string logConfigPath = configuration.GetValue<string>("logconfig", string.Empty);
            string workingDirectory = Path.GetDirectoryName(configPath);

            if (LogUtils.SetupLogService(logConfigPath, workingDirectory))
            {
                Log.Info($"Logging for process: \"{currentProcess.ProcessName}\", PID: {currentProcess.Id}");
            }
        }
    }
}
