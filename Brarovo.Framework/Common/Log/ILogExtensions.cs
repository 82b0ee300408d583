using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using log4net;
using log4net.Core;
using log4net.Util;

namespace Brarovo.Framework.Common.Log
{
    /// <summary>The Trace level, which log4net has but <see cref="ILog"/> does not write.</summary>
    public static class ILogExtensions
    {
        private static readonly Type DeclaringType = typeof(ILogExtensions);

        public static bool IsTraceEnabled(this ILogger logger) => logger.IsEnabledFor(Level.Trace);

        public static bool IsTraceEnabled(this ILog log) => log.Logger.IsTraceEnabled();

        public static void Trace(this ILog log, object message) => log.Trace(message, null);

        public static void Trace(this ILog log, object message, Exception exception)
        {
            log.Logger.Log(DeclaringType, Level.Trace, message, exception);
        }

        public static void TraceFormat(this ILog log, string format, params object[] args)
        {
            if (log.IsTraceEnabled())
                log.Logger.Log(DeclaringType, Level.Trace, new SystemStringFormat(CultureInfo.InvariantCulture, format, args), null);
        }

        /// <summary>An Error with a formatted message and the exception that caused it.</summary>
        public static void ErrorFormat(this ILog log, Exception exception, string format, params object[] args)
        {
            if (log.IsErrorEnabled)
                log.Logger.Log(DeclaringType, Level.Error, new SystemStringFormat(CultureInfo.InvariantCulture, format, args), exception);
        }

        /// <summary>
        /// Writes the start of a plug-in call: the method, the plug-in, its named arguments given as
        /// (name, value) tuples, and last the transaction id that pairs it with <see cref="TraceEnd"/>.
        /// </summary>
        public static void TraceStart(this ILog log, string methodName, string pluginName, params object[] argumentsAndTransactionId)
        {
            if (log.IsTraceEnabled())
                log.Trace(Format("Start", methodName, pluginName, argumentsAndTransactionId));
        }

        /// <summary>
        /// Writes the end of a plug-in call: the method, the plug-in, the (name, value) results, and
        /// last the transaction id given to <see cref="TraceStart"/>.
        /// </summary>
        public static void TraceEnd(this ILog log, string methodName, string pluginName, params object[] resultsAndTransactionId)
        {
            if (log.IsTraceEnabled())
                log.Trace(Format("End", methodName, pluginName, resultsAndTransactionId));
        }

        private static string Format(string stage, string methodName, string pluginName, object[] values)
        {
            var text = new StringBuilder();
            text.Append(stage).Append(" method ").Append(methodName).Append(" called by plugin “").Append(pluginName).Append('”');
            var count = values?.Length ?? 0;
            if (count > 0)
            {
                for (var i = 0; i < count - 1; i++)
                {
                    if (values[i] is ITuple pair && pair.Length == 2)
                        text.Append(i == 0 ? " with " : ", ").Append(pair[0]).Append('=').Append(pair[1] ?? "null");
                    else
                        text.Append(i == 0 ? " with " : ", ").Append(values[i] ?? "null");
                }
                text.Append(" [transaction ").Append(values[count - 1]).Append(']');
            }
            return text.ToString();
        }
    }
}
