/*
 * Converts between WCF FaultException, IpcFaultException and OperationFaultException, keeping the
 * typed detail when the source's runtime type is generic. In that case the detail type is the
 * first generic argument, and the matching generic target type is built with MakeGenericType. The
 * Detail value is read by reflection and passed to the target's constructor through Activator,
 * together with a reason or message. A non-generic source becomes a non-generic target that
 * carries only the message.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using IpcServiceFramework.Data.Exceptions;
using Brarovo.Framework.Exceptions;

namespace Brarovo.CashServer.Helpers
{
    public static class OperationFaultExceptionHelpers
    {
        /// <summary>
        /// Caches the Detail PropertyInfo by source exception type and is shared by all four
        /// conversions, so repeated conversions of the same type reuse the lookup.
        /// </summary>
        static readonly ConcurrentDictionary<Type, System.Reflection.PropertyInfo> DetailPropertyCache = new ConcurrentDictionary<Type, System.Reflection.PropertyInfo>();

        public static OperationFaultException AsOperationFaultException(this FaultException ex)
        {
            if (ex.GetType().IsGenericType)
            {
                var faultType = ex.GetType();
                var detailType = faultType.GetGenericArguments()[0];
                var exceptionType = typeof(OperationFaultException<>).MakeGenericType(detailType);
                var detail = DetailPropertyCache.GetOrAdd(faultType, type => type.GetProperty("Detail")).GetValue(ex);
                // The generic path uses ex.Reason as text, while the non-generic path uses
                // ex.Message. Activator needs a (detail, string) constructor on the target type
                // and throws if none matches.
                return (OperationFaultException)Activator.CreateInstance(exceptionType, new[] { detail, ex.Reason.ToString() });
            }
            return new OperationFaultException(ex.Message);
        }

        public static FaultException AsFaultException(this OperationFaultException ex)
        {
            if (ex.GetType().IsGenericType)
            {
                var exceptionType = ex.GetType();
                var detailType = exceptionType.GetGenericArguments()[0];
                var faultType = typeof(FaultException<>).MakeGenericType(detailType);
                var detail = DetailPropertyCache.GetOrAdd(exceptionType, type => type.GetProperty("Detail")).GetValue(ex);
                // The reason is wrapped in a FaultReason so that the FaultException<T>(T,
                // FaultReason) constructor is matched.
                return (FaultException)Activator.CreateInstance(faultType, new object[] { detail, new FaultReason(ex.Reason) });
            }
            return new FaultException(ex.Message);
        }

        public static OperationFaultException AsOperationFaultException(this IpcFaultException ex)
        {
            if (ex.GetType().IsGenericType)
            {
                var faultType = ex.GetType();
                var detailType = faultType.GetGenericArguments()[0];
                var exceptionType = typeof(OperationFaultException<>).MakeGenericType(detailType);
                var detail = DetailPropertyCache.GetOrAdd(faultType, type => type.GetProperty("Detail")).GetValue(ex);
                // IPC faults carry no separate reason, so Message is used as the text in both
                // paths.
                return (OperationFaultException)Activator.CreateInstance(exceptionType, new[] { detail, ex.Message });
            }
            return new OperationFaultException(ex.Message);
        }

        public static FaultException AsFaultException(this IpcFaultException ex)
        {
            if (ex.GetType().IsGenericType)
            {
                var faultType = ex.GetType();
                var detailType = faultType.GetGenericArguments()[0];
                var faultedExceptionType = typeof(FaultException<>).MakeGenericType(detailType);
                var detail = DetailPropertyCache.GetOrAdd(faultType, type => type.GetProperty("Detail")).GetValue(ex);
                // As with OperationFaultException sources, the text is wrapped in a FaultReason to
                // match the generic FaultException constructor.
                return (FaultException)Activator.CreateInstance(faultedExceptionType, new object[] { detail, new FaultReason(ex.Message) });
            }
            return new FaultException(ex.Message);
        }
    }
}
