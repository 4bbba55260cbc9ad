/*
 * Runs the web bridge process from start to end. Main reads options from an optional JSON file and
 * the command line, sets up log4net, starts the execution context from the XML configuration file
 * and profile, then builds the web host and runs it either as a service or in the console. The
 * finally block ends the execution context on every exit path, including when startup fails before
 * the context was started. Errors are logged rather than rethrown, so Main returns normally after
 * a failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using WelreRio.Bridge.AspNetCore.ServiceHost;
using WelreRio.Bridge.AspNetCore.Utils;
using WelreRio.Services;
using WelreRio.Services.Configuration;
using log4net;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;


namespace WelreRio.Bridge.AspNetCore
{
    public class BridgeApp
    {
        private static class Consts
        {
            internal const string ArgumentNameConfig = "config";
            internal const string ArgumentNameProfile = "profile";
            internal const string ArgumentNameService = "service";
            internal const string DefaultConfigValue = "default-config.xml";
            internal const string DefaultProfileValue = "Default";
            internal const string AppConfigurationJsonFileName = "options.json";
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(BridgeApp));

        // Being in the current working directory helps avoid certain issues when starting a service
        private static string WebBridgeAssemblyFolder => Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Build the Web Host
        /// </summary>
        /// <param name="args">Default argument is `--config` and value is relative to project</param>
        public static void Main(string[] args)
        {
            // Computed before the try block so the SocketException handler can still use it to
            // choose which hint to log.
            bool runningAsService = IsRunningAsService(args);

            try
            {
                // Make sure the app's working directory is set correctly (if app is running as a service)
                if (runningAsService)
                {
                    // Relative paths below, such as options.json and the default configuration
                    // file, resolve against the working directory, so this must run before the
                    // configuration is built.
                    Directory.SetCurrentDirectory(WebBridgeAssemblyFolder);
                }

                // Later sources override earlier ones, so a command-line value wins over the same
                // key in options.json; the JSON file is optional and its absence is not an error.
                var appConfiguration = new ConfigurationBuilder()
                    .AddJsonFile(Consts.AppConfigurationJsonFileName, true)
                    .AddCommandLine(args)
                    .Build();

                // With no --config argument the value is "default-config.xml", which GetFullPath
                // turns into a path under the current working directory (the assembly folder when
                // running as a service).
                var configFile = appConfiguration.GetValue(Consts.ArgumentNameConfig, Consts.DefaultConfigValue);
                var configPath = Path.GetFullPath(configFile);

                // Logging is set up before the existence check so that the missing-file error
                // thrown below is written through the configured log.
                _SetupLogService(appConfiguration, configPath);

                if (!File.Exists(configPath))
                {
                    throw new InvalidOperationException($"Error: Unable to locate configuration file: '{configPath}'!\n" +
                                                        "\n" +
                                                        $"Please check that it exists or use --{Consts.ArgumentNameConfig} argument to specify the path explicitly.");
                }

                var profile = appConfiguration.GetValue(Consts.ArgumentNameProfile, Consts.DefaultProfileValue);
                Log.Info($"Starting new execution context with Profile: \"{profile}\" and Configuration: \"{configPath}\") ...");
                ExecutionContextManager.StartExecutionContext(configPath, profile, false);
                Log.Info("Execution context started successfully.");

                // The --service flag is removed so that only the remaining arguments reach the
                // host builder's command-line configuration.
                var webHost = _CreateWebHostBuilder(args.Where(arg => arg != "--service").ToArray())
                    .Apply(_ => Log.Info("Loading Web Bridge configuration ..."))
                    .UseConfiguration(appConfiguration)
                    .ConfigureLogging(logBuilder =>
                    {
                        // The default providers are removed and log4net is added with external
                        // setup, so host logging goes through the log4net configuration already
                        // applied by _SetupLogService.
                        logBuilder.ClearProviders();
                        logBuilder.AddLog4Net(new Log4NetProviderOptions() { ExternalConfigurationSetup = true });
                    })
                    .Build()
                    .Apply(host => Log.Info("Starting Web Bridge ..."));

                if (runningAsService)
                {
                    webHost.RunAsWebHostService();
                }
                else
                {
                    webHost.Run();
                }
            }
            catch (SocketException)
            {
                // Failing to bind the listening port surfaces here; console runs are pointed to
                // the --urls argument, service runs to the appsettings.json in the assembly
                // folder.
                Log.Error("The Web Bridge couldn't start listening for requests at the specified port. Please check if another application is already using that port. A different port can be specified via " + (
                              !runningAsService ? "the `--urls` argument." : $"`{WebBridgeAssemblyFolder}\\appsettings.json` file in 'Kestrel' section urls."));
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace.
                Log.Error(ex.Message);
            }
            finally
            {
                Log.Info("Closing execution context ...");
                ExecutionContextManager.EndExecutionContext();
                Log.Info("Execution context closed.");
            }
        }

        private static IWebHostBuilder _CreateWebHostBuilder(string[] args)
        {
            return WebHost.CreateDefaultBuilder(args)
                .UseStartup<Startup>();
        }

        private static bool IsRunningAsService(string[] args)
        {
            // With a debugger attached, --service is ignored and the app runs as a console host.
            return args.Contains("--service") && !System.Diagnostics.Debugger.IsAttached;
        }

        private static void _SetupLogService(IConfigurationRoot configuration, string configPath)
        {
            System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
            // The "logconfig" option defaults to empty; LogUtils receives it together with the
            // folder of the XML configuration, and the process line is logged only when it reports
            // success.
            string logConfig = configuration.GetValue("logconfig", string.Empty);
            string configFolder = Path.GetDirectoryName(configPath);

            if (global::WelreRio.Services.LogUtils.SetupLogService(logConfig, configFolder))
            {
                Log.Info($"Logging for process: \"{current.ProcessName}\", PID: {current.Id}");
            }
        }
    }
}
