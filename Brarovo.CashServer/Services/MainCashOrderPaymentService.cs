/*
 * Exposes order payment, printing a fiscal cheque before payment, and order splitting as remote
 * calls. Each call resolves the order from front entities and the user from server entities by id.
 * It then takes a non-blocking lock on the order and hands the order and the locked objects to the
 * injected order service. Lookup and lock failures become FaultException<RemotePaymentFailure>
 * with a RemotePaymentState code, and OperationFaultException from the order service is converted
 * with AsFaultException. NeedToSplit only reads the order and takes no lock.
 */
using System;
using System.ServiceModel;
using Brarovo.CashServer.Helpers;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Logging;
using IxteMex.Model;
using CashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using Data = Brarovo.CashServer.Services.Data;
using Framework = Brarovo.Framework;
using Model = Brarovo.CashServer.Services.Data.Orders;
using System.Linq;

namespace Brarovo.CashServer.Services
{
	#region remote services

	/// <summary>
	/// Сервис оплаты заказа
	/// </summary>
    sealed class MainCashOrderPaymentService : ServiceBase, Brarovo.CashServer.Services.MainCash.IMainCashOrderPaymentService
	{
		/// <summary>
		/// Injected collaborators, set once in the constructor: configService supplies the current
		/// group for NeedToSplit, entitiesManager resolves entities by id, and orderService does
		/// the actual work.
		/// </summary>
		private IConfigService configService;
		private IEntitiesManager entitiesManager;
		private IOrderService orderService;

		#region ctor
	    public MainCashOrderPaymentService(IConfigService configService, IEntitiesManager entitiesManager, IOrderService orderService, IServiceProvider serviceProvider): base(serviceProvider)
		{
		    this.configService = configService;
		    this.entitiesManager = entitiesManager;
		    this.orderService = orderService;
		}
		#endregion

		#region IMainCashOrderPaymentService Members

		public void PayOrderAndPayOutOnUser(Guid orderId, Guid userId, Guid paymentTypeId, decimal paySum, bool defaultCashRegisterIfAmbiguity, Data.ChequeAdditionalInfo chequeAdditionalInfo, Data.CallerDeterminator determinator, bool suggestRepeatOnError)
		{
            // A missing order fails with OrderNotFound, and the message carries only the raw id
            // because there is no order to format.
            Data.Orders.IBaseOrderEntity order = entitiesManager.FrontEntities.TryGet<Data.Orders.IBaseOrderEntity>(orderId);
            if (order == null)
                throw CreatePaymentException(RemotePaymentState.OrderNotFound, String.Format("Payment of order {0} failed.", orderId));

            // Users come from server entities, not front entities; a missing user fails with
            // UserNotFound before any lock is taken.
            Data.IUser user = entitiesManager.ServerEntities.TryGet<Data.IUser>(userId);
            if (user == null)
                throw CreatePaymentException(RemotePaymentState.UserNotFound, String.Format("Payment of order {0} by user {1} failed.", order.ToLogString(), userId));

            Data.IPaymentType paymentType = entitiesManager.ServerEntities.TryGet<Data.IPaymentType>(paymentTypeId);

            // The order is locked for the whole payment; if the lock cannot be taken the call
            // fails with CannotLockOrder instead of waiting, and the lock is released when the
            // block ends even on failure.
            using (Data.LockInfo.ILockHolder<Data.Orders.IBaseOrderEntity> orderLockHolder = order.GetNewLockSilent())
			{
                if (!orderLockHolder.IsSuccessLock)
                    throw CreatePaymentException(RemotePaymentState.CannotLockOrder, "Payment of order " + order.ToLogString() + " failed.");

                try
				{
                    orderService.PayOrderAndPayOutOnUser(order, user, paymentType, paySum, defaultCashRegisterIfAmbiguity, chequeAdditionalInfo, orderLockHolder.LockedObjects, determinator, suggestRepeatOnError);
				}
				catch(OperationFaultException ex)
				{
                    // Only OperationFaultException is translated into a fault for the remote
                    // caller; any other exception propagates unchanged, and the using block still
                    // releases the lock.
                    throw ex.AsFaultException();
				}
			}
		}

        /// <summary>
        /// Follows the same lookup, lock and fault-translation sequence as PayOrderAndPayOutOnUser,
        /// but without a payment type or sum.
        /// </summary>
        public void PrintFiscalChequeBeforePaymentOrder(Guid orderId, Guid userId, bool defaultCashRegisterIfAmbiguity, Data.ChequeAdditionalInfo chequeAdditionalInfo, Data.CallerDeterminator determinator, bool suggestRepeatOnError)
        {
            Data.Orders.IBaseOrderEntity order = entitiesManager.FrontEntities.TryGet<Data.Orders.IBaseOrderEntity>(orderId);
            if (order == null)
                throw CreatePaymentException(RemotePaymentState.OrderNotFound, String.Format("Print fiscal cheque before payment for order {0} failed.", orderId));

            Data.IUser user = entitiesManager.ServerEntities.TryGet<Data.IUser>(userId);
            if (user == null)
                throw CreatePaymentException(RemotePaymentState.UserNotFound, String.Format("Print fiscal cheque before payment for order {0} by user {1} failed.", order.ToLogString(), userId));

            using (Data.LockInfo.ILockHolder<Data.Orders.IBaseOrderEntity> orderLockHolder = order.GetNewLockSilent())
            {
                if (!orderLockHolder.IsSuccessLock)
                    throw CreatePaymentException(RemotePaymentState.CannotLockOrder, "Print fiscal cheque before payment for order " + order.ToLogString() + " failed.");

                try
                {
                    orderService.PrintFiscalChequeBeforePaymentOrder(order, user, defaultCashRegisterIfAmbiguity, chequeAdditionalInfo, orderLockHolder.LockedObjects, determinator, suggestRepeatOnError);
                }
                catch (OperationFaultException ex)
                {
                    throw ex.AsFaultException();
                }
            }
        }

		/// <summary>
		/// Needs no user and takes no lock on the order.
		/// </summary>
		public bool NeedToSplit(Guid orderId)
		{
            Data.Orders.IBaseOrderEntity order = entitiesManager.FrontEntities.TryGet<Data.Orders.IBaseOrderEntity>(orderId);
            if (order == null)
                throw CreatePaymentException(RemotePaymentState.OrderNotFound, String.Format("Split of order {0} failed.", orderId));

		    var group = configService.Group.Current;

            // Any one of three conditions gives false: the local station is a waiter station, the
            // group settings turn splitting off, or the order has no included items.
            if (Services.LocalDevices.IsWaiterStation ||
                !orderService.NeedToSplitOrderBySettings(group) ||
                orderService.GetIncludedItems(order).IsEmpty())
                return false;

            // Each included product reports the cash registers for its entries through the group's
            // cooking-place-type mapping, and SelectMany flattens these without removing
            // duplicates.
            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
            var cashRegistersWithEntries = orderService.GetIncludedItems(order)
                .SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));

            // A split is needed when the payment mode selection yields two or more payment infos,
            // for example items routed to two different cash registers. It is also needed when the
            // order falls under two or more taxation systems, which is checked only if the first
            // test is false.
            return ModelFactoryBase.Instance.GetMultiCashRegistersPaymentModeSelection(group, cashRegistersWithEntries, order).PaymentInfos.Count >= 2 ||
                orderService.GetOrderTaxationSystems(order.CreateBuilder(), null).Count >= 2;
		}

	    /// <summary>
	    /// Under the order lock, GetOrdersList builds the resulting orders, and each returned
	    /// object is disposed at once; nothing is returned to the caller.
	    /// </summary>
	    public void SplitOrder(Guid orderId, Guid userId, Data.CallerDeterminator determinator, CashRegister cashRegisterForReturnCheque)
	    {
	        Data.Orders.IBaseOrderEntity order = entitiesManager.FrontEntities.TryGet<Data.Orders.IBaseOrderEntity>(orderId);
	        if (order == null)
	            throw CreatePaymentException(RemotePaymentState.OrderNotFound, String.Format("Split of order {0} failed.", orderId));
	        Data.IUser user = entitiesManager.ServerEntities.TryGet<Data.IUser>(userId);
            if (user == null)
	            throw CreatePaymentException(RemotePaymentState.UserNotFound, String.Format("Split of order {0} by user {1} failed.", order.ToLogString(), userId));

	        using (Data.LockInfo.ILockHolder<Data.Orders.IBaseOrderEntity> orderLockHolder = order.GetNewLockSilent())
	        {
	            if (!orderLockHolder.IsSuccessLock)
	                throw CreatePaymentException(RemotePaymentState.CannotLockOrder, "Split of order " + order.ToLogString() + " failed.");
	            
	            orderService
                    .GetOrdersList(order.CreateBuilder(), user, null, true, orderLockHolder.LockedObjects, determinator, cashRegisterForReturnCheque)
                    .ForEach(o => o.Dispose());
	        }
	    }

		#endregion

        /// <summary>
        /// Logs a warning and returns the fault instead of throwing it, so callers write throw
        /// CreatePaymentException(...). For example, "Payment of order X failed." with
        /// OrderNotFound logs "Payment of order X failed. Reason: OrderNotFound.", while the fault
        /// reason keeps only the message and the state travels as its integer value.
        /// </summary>
        private FaultException<RemotePaymentFailure> CreatePaymentException(RemotePaymentState state, String logMessage)
		{
			Log.Warn(String.Format("{0} Reason: {1}.", logMessage, state));
            return new FaultException<RemotePaymentFailure>(new RemotePaymentFailure{ RemotePaymentState = (Int32) state }, new FaultReason(logMessage));
        }
    }
	#endregion
}
