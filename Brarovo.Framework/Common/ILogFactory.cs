using System;
using log4net;

namespace Brarovo.Framework.Common
{
    /// <summary>Gives log4net loggers and loads their configuration.</summary>
    public interface ILogFactory
    {
        /// <summary>True once a log4net configuration has been loaded.</summary>
        bool Configured { get; }

        /// <summary>Loads the log4net configuration file, the logs folder given to it as a property.</summary>
        void ConfigureFromConfig(string configFilePath, string logsPath);

        ILog GetLogger(Type type);
    }
}
