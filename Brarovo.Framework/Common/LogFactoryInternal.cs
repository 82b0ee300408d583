using System;
using System.IO;
using log4net;
using log4net.Config;
using log4net.Repository;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// The log4net log factory. Its state is the state of the log4net repository of this assembly, so
    /// every instance (the one of <see cref="LogFactory"/> and any the containers make) agrees.
    /// </summary>
    public sealed class LogFactoryInternal : ILogFactory
    {
        /// <summary>The name of the log4net global property that holds the logs folder.</summary>
        public const string LogsPathProperty = "LogsPath";

        private static readonly object Sync = new object();

        private static ILoggerRepository Repository => LogManager.GetRepository(typeof(LogFactoryInternal).Assembly);

        public bool Configured => Repository.Configured;

        /// <summary>
        /// Loads the configuration file and watches it for changes; without the file log4net's basic
        /// console configuration is used. The logs folder is put in the global property
        /// <see cref="LogsPathProperty"/> first, so the file can name it.
        /// </summary>
        public void ConfigureFromConfig(string configFilePath, string logsPath)
        {
            if (configFilePath == null)
                throw new ArgumentNullException(nameof(configFilePath));
            lock (Sync)
            {
                if (logsPath != null)
                {
                    Directory.CreateDirectory(logsPath);
                    GlobalContext.Properties[LogsPathProperty] = logsPath;
                }
                var configFile = new FileInfo(configFilePath);
                if (configFile.Exists)
                    XmlConfigurator.ConfigureAndWatch(Repository, configFile);
                else
                    BasicConfigurator.Configure(Repository);
            }
        }

        public ILog GetLogger(Type type) => LogManager.GetLogger(type);
    }
}
