extern alias IxteMexApiV9;
namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    using global::IxteMex.Api.V9.Extensions;
    using global::System;
    using global::System.Collections.Generic;
    using RemotingHelpers = IxteMexApiV9::IxteMex.Api.RemotingHelpers;

    /// <summary>
    /// Сервис работы с уведомлениями 
    /// </summary>
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
#if REPEAT_OF_NotificationService_ConfirmEInvoiceNumberProcessed // a repeat: NotificationService.ConfirmEInvoiceNumberProcessed is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// The notification object is created on first access and cached in a field, so later reads
        /// return the same instance and the same remoting wrapper.
        /// </summary>
        INotification<(Guid Id, bool Result), bool> INotificationService.ConfirmEInvoiceNumberProcessed
        {
            get
            {
                // Reads the field once into a local so the null check and the return see the same
                // value even if another thread assigns the field in between.
                var handler = confirmEInvoiceNumberProcessed;
                if (handler is {})
                    return handler;

                // Two threads reading at once may each build a wrapper; the last assignment wins,
                // and each caller still gets a working notification bound to the same subscribe
                // method.
                return confirmEInvoiceNumberProcessed = new SerializableNotification<(Guid Id, bool Result), bool>(new RemotingHelpers.RemotableFunc<RemotingHelpers.IRemotableFunc<(Guid Id, bool Result), bool>, IDisposable>(SubscribeOnConfirmEInvoiceNumberProcessed));
            }
        }
#endif

        /// <summary>
        /// Подписаться на событие подтверждения обработки номера электронного счёта
        /// </summary>
        /// <param name="handler"> Обработчик события </param>
        /// <returns><see cref = "IDisposable" />, используйте его Dispose() метод, для отмены подписки </returns>
        public IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(RemotingHelpers.IRemotableFunc<(Guid Id, bool Result), bool> handler)
        {
            // The current plugin is passed with the handler so the provider can tie the
            // subscription to this plugin; the returned IDisposable is the only way to cancel it.
            return provider. SubscribeOnConfirmEInvoiceNumberProcessed(handler, plugin);
        }

#if REPEAT_OF_NotificationService_PartialOrderItemsRemovalTypeSelected // a repeat: NotificationService.PartialOrderItemsRemovalTypeSelected is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// Lazily built like the e-invoice notification; the payload carries per-item amounts, so a
        /// partial removal of 2.5 out of 4 units is sent as that item's Amount of 2.5.
        /// </summary>
        INotification<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)> INotificationService.PartialOrderItemsRemovalTypeSelected
        {
            get
            {
                var handler = partialOrderItemsRemovalTypeSelected;
                if (handler is {})
                    return handler;

                // The subscribe method is wrapped in a remotable function so a plugin in another
                // application domain can call it across the remoting boundary.
                return partialOrderItemsRemovalTypeSelected = new SerializableNotification<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)>(new RemotingHelpers.RemotableFunc<RemotingHelpers.IRemotableAction<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)>, IDisposable>(SubscribeOnPartialOrderItemsRemovalTypeSelected));
            }
        }
#endif

        /// <summary>
        /// Подписаться на событие выбора типа удаления для части позиций заказа
        /// </summary>
        /// <param name="handler"> Обработчик события </param>
        /// <returns><see cref = "IDisposable" />, используйте его Dispose() метод, для отмены подписки </returns>
        public IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(RemotingHelpers.IRemotableAction<(Guid OrderId, IReadOnlyCollection<(Guid ItemId, decimal Amount)> ItemsAmounts, Guid RemovalTypeId)> handler)
        {
            // The handler is a remotable action, not a function, so unlike the e-invoice
            // confirmation it sends no result back to the sender of the event.
            return provider. SubscribeOnPartialOrderItemsRemovalTypeSelected(handler, plugin);
        }

#if REPEAT_OF_NotificationService_RemovalTypeSelected // a repeat: NotificationService.RemovalTypeSelected is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// Cached on first access; repeated reads never create a second notification once the field
        /// is set.
        /// </summary>
        INotification<(Guid ItemId, Guid RemovalTypeId)> INotificationService.RemovalTypeSelected
        {
            get
            {
                var handler = removalTypeSelected;
                if (handler is {})
                    return handler;

                return removalTypeSelected = new SerializableNotification<(Guid ItemId, Guid RemovalTypeId)>(new RemotingHelpers.RemotableFunc<RemotingHelpers.IRemotableAction<(Guid ItemId, Guid RemovalTypeId)>, IDisposable>(SubscribeOnRemovalTypeSelected));
            }
        }
#endif

        /// <summary>
        /// Подписаться на событие выбора типа удаления
        /// </summary>
        /// <param name="handler"> Обработчик события </param>
        /// <returns><see cref = "IDisposable" />, используйте его Dispose() метод, для отмены подписки </returns>
        public IDisposable SubscribeOnRemovalTypeSelected(RemotingHelpers.IRemotableAction<(Guid ItemId, Guid RemovalTypeId)> handler)
        {
            // Delegates with this service's plugin, so every subscription made through this
            // instance belongs to one plugin.
            return provider. SubscribeOnRemovalTypeSelected(handler, plugin);
        }
    }
}
