extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
	/// <summary>
	/// Предоставляем сервис для подписки на внешние события.
	/// </summary>
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		// The notifications' cached wrappers (V10's fields).
		private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem>, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> beforeServiceCheque;
		private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> serviceChequePrinted;
		// The notifications' cached wrappers (V10's fields).
		/// <summary>
		/// Each notification is created on first read and cached in its field, so repeated reads
		/// return the same instance. The check is not locked, so two threads reading at once may
		/// each build one and the last write wins.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem>, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeServiceCheque
		{
			get
			{
				// The notification holds only a remotable delegate back to this
				// MarshalByRefObject, so it can be serialized to an add-on in another process
				// while subscriptions still run on this side.
				return beforeServiceCheque
					?? (beforeServiceCheque = new SerializableNotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)>, IDisposable>(SubscribeOnBeforeServiceCheque)));
			}
		}

		/// <summary>
		/// Public because the remotable delegate needs it. It passes the plugin, so the provider
		/// ties the subscription to the add-on that holds this service.
		/// </summary>
		public IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> handler)
		{
			// The returned IDisposable comes from the provider, and disposing it is the only way
			// shown to end the subscription.
			return provider.SubscribeOnBeforeServiceCheque(handler, plugin);
		}

		IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.ServiceChequePrinted
		{
			get
			{
				return serviceChequePrinted
					?? (serviceChequePrinted = new SerializableNotification<(IOrder, IOperationService, IViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IOperationService, IViewManager)>, IDisposable>(SubscribeOnServiceChequePrinted)));
			}
		}

		public IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder, IOperationService, IViewManager)> handler)
		{
			return provider.SubscribeOnServiceChequePrinted(handler, plugin);
		}

#if REPEAT_OF_NotificationService_BeforeOrderBill // a repeat: NotificationService.BeforeOrderBill is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		INotification<(IOrder, IUser, IOperationService, IViewManager)> INotificationService.BeforeOrderBill
		{
			get
			{
				return beforeOrderBill
					?? (beforeOrderBill = new SerializableNotification<(IOrder, IUser, IOperationService, IViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)>, IDisposable>(SubscribeOnBeforeOrderBill)));
			}
		}
#endif

		public IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)> handler)
		{
			return provider.SubscribeOnBeforeOrderBill(handler, plugin);
		}

#if REPEAT_OF_NotificationService_BillChequePrinting // a repeat: NotificationService.BillChequePrinting is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		/// <summary>
		/// Unlike the action-based events, the handler here is a function from the order id to
		/// ChequeExtensions. Each subscriber returns content for the bill cheque instead of only
		/// observing the event.
		/// </summary>
		INotification<Guid, ChequeExtensions> INotificationService.BillChequePrinting
		{
			get
			{
				return billChequePrinting
					?? (billChequePrinting = new SerializableNotification<Guid, ChequeExtensions>(new RemotableFunc<IRemotableFunc<Guid, ChequeExtensions>, IDisposable>(SubscribeOnBillChequePrinting)));
			}
		}
#endif

		public IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ChequeExtensions> handler)
		{
			return provider.SubscribeOnBillChequePrinting(handler, plugin);
		}

#if REPEAT_OF_NotificationService_CashChequePrinting // a repeat: NotificationService.CashChequePrinting is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		/// <summary>
		/// The cash cheque handler returns the shortened extension type, so it can contribute less
		/// than the bill cheque.
		/// </summary>
		INotification<Guid, ShortenedChequeExtensions> INotificationService.CashChequePrinting
		{
			get
			{
				return cashChequePrinting
					?? (cashChequePrinting = new SerializableNotification<Guid, ShortenedChequeExtensions>(new RemotableFunc<IRemotableFunc<Guid, ShortenedChequeExtensions>, IDisposable>(SubscribeOnCashChequePrinting)));
			}
		}
#endif

		public IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler)
		{
			return provider.SubscribeOnCashChequePrinting(handler, plugin);
		}

#if REPEAT_OF_NotificationService_DocumentInvoicePrinting // a repeat: NotificationService.DocumentInvoicePrinting is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		/// <summary>
		/// Keyed by the document itself rather than by a Guid, since an invoice here is printed for
		/// an IDocument.
		/// </summary>
		INotification<IDocument, ChequeExtensions> INotificationService.DocumentInvoicePrinting
		{
			get
			{
				return documentInvoicePrinting
					?? (documentInvoicePrinting = new SerializableNotification<IDocument, ChequeExtensions>(new RemotableFunc<IRemotableFunc<IDocument, ChequeExtensions>, IDisposable>(SubscribeOnDocumentInvoicePrinting)));
			}
		}
#endif

		public IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IDocument, ChequeExtensions> handler)
		{
			return provider.SubscribeOnDocumentInvoicePrinting(handler, plugin);
		}

#if REPEAT_OF_NotificationService_OrderStorned // a repeat: NotificationService.OrderStorned is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		/// <summary>
		/// The payload carries the reversed order, a Guid and the user who reversed it.
		/// </summary>
		INotification<(IOrder, Guid, IUser)> INotificationService.OrderStorned
		{
			get
			{
				return orderStorned
					?? (orderStorned = new SerializableNotification<(IOrder, Guid, IUser)>(new RemotableFunc<IRemotableAction<(IOrder, Guid, IUser)>, IDisposable>(SubscribeOnOrderStorned)));
			}
		}
#endif

		public IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder, Guid, IUser)> handler)
		{
			return provider.SubscribeOnOrderStorned(handler, plugin);
		}

#if REPEAT_OF_NotificationService_ReserveRestored // a repeat: NotificationService.ReserveRestored is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		INotification<(IReserve, Guid)> INotificationService.ReserveRestored
		{
			get
			{
				return reserveRestored
					?? (reserveRestored = new SerializableNotification<(IReserve, Guid)>(new RemotableFunc<IRemotableAction<(IReserve, Guid)>, IDisposable>(SubscribeOnReserveRestored)));
			}
		}
#endif

		public IDisposable SubscribeOnReserveRestored(IRemotableAction<(IReserve, Guid)> handler)
		{
			return provider.SubscribeOnReserveRestored(handler, plugin);
		}

#if REPEAT_OF_NotificationService_OrderSplittedByCashRegisters // a repeat: NotificationService.OrderSplittedByCashRegisters is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		/// <summary>
		/// The Guid array carries several ids for the split across registers, so a handler should
		/// not assume it has exactly one entry.
		/// </summary>
		INotification<(IOrder, Guid[], IUser)> INotificationService.OrderSplittedByCashRegisters
		{
			get
			{
				return orderSplittedByCashRegisters
					?? (orderSplittedByCashRegisters = new SerializableNotification<(IOrder, Guid[], IUser)>(new RemotableFunc<IRemotableAction<(IOrder, Guid[], IUser)>, IDisposable>(SubscribeOnOrderSplittedByCashRegisters)));
			}
		}
#endif

		public IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder, Guid[], IUser)> handler)
		{
			return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
		}

#if REPEAT_OF_NotificationService_BeforeAddOrderItems // a repeat: NotificationService.BeforeAddOrderItems is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		/// <summary>
		/// Raised before the items are added. The root items, compound components and modifiers
		/// arrive as separate read-only collections, and any of them may be empty.
		/// </summary>
		INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> INotificationService.BeforeAddOrderItems
		{
			get
			{
				return beforeAddOrderItems
					?? (beforeAddOrderItems = new SerializableNotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>, IDisposable>(SubscribeOnBeforeAddOrderItems)));
			}
		}
#endif

		public IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> handler)
		{
			return provider.SubscribeOnBeforeAddOrderItems(handler, plugin);
		}

#if REPEAT_OF_NotificationService_BeforeDeletePrintedItems // a repeat: NotificationService.BeforeDeletePrintedItems is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
		/// <summary>
		/// Only for items already printed. The IDeletionMethod travels with the payload so a
		/// handler can tell how the deletion is being made.
		/// </summary>
		INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> INotificationService.BeforeDeletePrintedItems
		{
			get
			{
				return beforeDeletePrintedItems
					?? (beforeDeletePrintedItems = new SerializableNotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)>, IDisposable>(SubscribeOnBeforeDeletePrintedItems)));
			}
		}
#endif

		public IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> handler)
		{
			return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
		}
	}
}
