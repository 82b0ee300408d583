/*
 * Finds the live order behind a V9 IOrder by its Id, and returns it as IBaseOrderEntity. Unlike
 * the other lookups in this class, it queries ServiceFactory.Instance.FrontEntities rather than
 * ServerEntities. GetOrderSource fails with EntityNotFoundException when the lookup returns null,
 * while TryGetOrderSource passes the null through. Both throw on a null order.
 */
extern alias IxteMexApiV9;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using System;

namespace IxteMex.Api.V9
{
    internal partial class OperationServiceInternal
    {

        /// <summary>
        /// Strict variant. When it returns normally, the value is never null.
        /// </summary>
        internal IBaseOrderEntity GetOrderSource(IOrder order)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetOrderSource)} from plugin “{plugin.Name}” with order=\"{order?.Id}\" ({requestGuid})");
            if (order == null) throw new ArgumentNullException(nameof(order));
            // The lookup goes to FrontEntities. An order Id is matched only against that
            // collection, not against ServerEntities.
            var orderSource = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            if (orderSource == null)
                throw new EntityNotFoundException(order.Id, typeof(IOrder));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetOrderSource)} from plugin “{plugin.Name}” with {orderSource} ({requestGuid})");
            return orderSource;
        }

        /// <summary>
        /// Lenient variant. Callers get null for an unknown order Id and must check for it.
        /// </summary>
        internal IBaseOrderEntity TryGetOrderSource(IOrder order)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetOrderSource)} from plugin “{plugin.Name}” with order=\"{order?.Id}\" ({requestGuid})");
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSource = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetOrderSource)} from plugin “{plugin.Name}” with {orderSource} ({requestGuid})");
            return orderSource;
        }
    }
}
