using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// The one source of log4net loggers. <see cref="ConfigureFromConfig"/> loads the log4net
    /// configuration once; until then <see cref="Configured"/> is false and callers skip logging.
    /// </summary>
    public sealed class LogFactory
    {
        /// <summary>The name of the log4net global property that holds the logs folder.</summary>
        public const string LogsPathProperty = "LogsPath";

        private readonly object sync = new object();

        public static LogFactory Instance { get; } = new LogFactory();

        private LogFactory()
        {
        }

        /// <summary>True once a configuration has been loaded.</summary>
        public bool Configured { get; private set; }

        /// <summary>
        /// Loads the log4net configuration file and watches it for changes. The logs folder is put in
        /// the global property <see cref="LogsPathProperty"/> so the file can name it.
        /// </summary>
        public void ConfigureFromConfig(string configFilePath, string logsPath)
        {
            if (configFilePath == null)
                throw new ArgumentNullException(nameof(configFilePath));
            lock (sync)
            {
                if (logsPath != null)
                {
                    Directory.CreateDirectory(logsPath);
                    GlobalContext.Properties[LogsPathProperty] = logsPath;
                }
                var configFile = new FileInfo(configFilePath);
                if (configFile.Exists)
                    XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(typeof(LogFactory).Assembly), configFile);
                else
                    BasicConfigurator.Configure(LogManager.GetRepository(typeof(LogFactory).Assembly));
                Configured = true;
            }
        }

        public ILog GetLogger(Type type) => LogManager.GetLogger(type);

        public ILog GetLogger<T>() => GetLogger(typeof(T));

        public ILog GetLogger(string name) => LogManager.GetLogger(typeof(LogFactory).Assembly, name);
    }
}
