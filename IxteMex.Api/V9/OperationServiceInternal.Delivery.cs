/*
 * Resolves a cash-server delivery order to its matching front entity by Id through the shared
 * FrontEntities store. One variant throws when no entity is found and the other returns null. Both
 * throw ArgumentNullException on null input. Both write start and end trace lines only when Trace
 * logging is enabled, and both lines carry a GUID made for that call.
 */
extern alias IxteMexApiV9;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using System;
using IDeliveryOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V9
{
    internal partial class OperationServiceInternal
    {
        /// <summary>
        /// Delivery orders also come from FrontEntities. A missing entity throws
        /// EntityNotFoundException reported against IDeliveryOrder.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
        {
            // Trace level is checked once per call, so the GUID and message formatting are skipped
            // when tracing is off; the same flag gates the end trace.
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID only serves to pair a call's start and end lines when calls interleave in
            // the log.
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetDeliveryOrderSource)} from plugin “{plugin.Name}” with deliveryOrder=\"{deliveryOrder?.Id}\" ({requestGuid})");
            // Checked after the start trace so a null call is still recorded under its request
            // GUID.
            if (deliveryOrder == null) throw new ArgumentNullException(nameof(deliveryOrder));
            var deliveryOrderSource = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            if (deliveryOrderSource == null)
                throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetDeliveryOrderSource)} from plugin “{plugin.Name}” with {deliveryOrderSource} ({requestGuid})");
            return deliveryOrderSource;
        }

        /// <summary>
        /// Returns null when no delivery order entity has the given Id; callers that need a
        /// guaranteed result should use GetDeliveryOrderSource.
        /// </summary>
        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetDeliveryOrderSource)} from plugin “{plugin.Name}” with deliveryOrder=\"{deliveryOrder?.Id}\" ({requestGuid})");
            // Null input still throws here, although a missing entity does not.
            if (deliveryOrder == null) throw new ArgumentNullException(nameof(deliveryOrder));
            var deliveryOrderSource = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            // On a miss, the null result is interpolated as an empty value in the end trace line.
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetDeliveryOrderSource)} from plugin “{plugin.Name}” with {deliveryOrderSource} ({requestGuid})");
            return deliveryOrderSource;
        }
    }
}
