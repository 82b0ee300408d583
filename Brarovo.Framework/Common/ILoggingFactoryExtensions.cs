using log4net;

namespace Brarovo.Framework.Common
{
    public static class ILoggingFactoryExtensions
    {
        /// <summary>The logger named after <typeparamref name="T"/>.</summary>
        public static ILog GetLogger<T>(this ILogFactory logFactory) => logFactory.GetLogger(typeof(T));
    }
}
