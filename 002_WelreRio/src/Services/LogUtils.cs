using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace WelreRio.Services
{
    public static class LogUtils
    {
        /// <summary>
        /// Sets up log4net from the given log config file (relative paths resolve against the configuration
        /// folder); without one, logs go to the console. Returns true when logging is set up.
        /// </summary>
        public static bool SetupLogService(string logConfig, string configFolder)
        {
            var repository = LogManager.GetRepository(Assembly.GetEntryAssembly() ?? typeof(LogUtils).Assembly);
            if (!string.IsNullOrEmpty(logConfig))
            {
                var path = Path.IsPathRooted(logConfig) ? logConfig : Path.Combine(configFolder ?? "", logConfig);
                if (File.Exists(path))
                {
                    XmlConfigurator.Configure(repository, new FileInfo(path));
                    return true;
                }
            }
            BasicConfigurator.Configure(repository);
            return true;
        }
    }
}
