using System;
using log4net;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Holds a logger for a type and asks <see cref="LogFactory"/> for it on first use, so that a
    /// static field can be made before logging is configured.
    /// </summary>
    public sealed class LogWrapper
    {
        private readonly Lazy<ILog> log;

        public LogWrapper(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            Type = type;
            log = new Lazy<ILog>(() => LogFactory.Instance.GetLogger(type));
        }

        /// <summary>The type the logger is named after.</summary>
        public Type Type { get; }

        public ILog Log => log.Value;
    }
}
