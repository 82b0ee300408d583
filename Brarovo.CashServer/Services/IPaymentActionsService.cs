using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис, отвечающий за оплату заказов/резервов.
	/// </summary>
	public interface IPaymentActionsService : IInitable
	{
        /// <summary>
        /// Подписка на события слабагауса для карты.
        /// </summary>
        void SubscribeToCardSlide(IBaseOrderBuilder orderBuilder);

        /// <summary>
        /// Отписка от событий слабагауса для карты.
        /// </summary>
	    void UnSubscribeToCardSlide();

        /// <summary>
        /// Raised when a bonus item is added to the order that was passed to SubscribeToCardSlide.
        /// Handlers get the item through EventArgs, and the sender can be null, so read the item
        /// from the arguments.
        /// </summary>
        event EventHandler<EventArgs<BaseBonusItem>> OnBonusItemAdded;
        /// <summary>
        /// Counterpart of OnBonusItemAdded, raised when a bonus is removed. A handler that keeps
        /// totals from both events must subtract here, or bonuses will be counted twice.
        /// </summary>
        event EventHandler<EventArgs<BaseBonusItem>> OnBonusItemRemoved;
        /// <summary>
        /// Raised once a payment item has been added to an order. Subscribers that recalculate
        /// remaining sums should rely on this event rather than on the call to
        /// IPaymentService.AddPaymentItem, because card and plugin flows can add items without that
        /// call.
        /// </summary>
        event EventHandler<EventArgs<IPaymentItem>> OnPaymentItemAdded;
        /// <summary>
        /// Carries a payment type together with the card data read for it, before any payment item
        /// exists. The handler decides whether to create the item; if it ignores the event, nothing
        /// is added to the order.
        /// </summary>
        event EventHandler<EventArgs<IPaymentType, ICardInfo>> OnPaymentTypeWithCardInfoToAdd;

        /// <summary>
        /// Инициализирует запуск платежного действия.
        /// </summary>
        /// <param name="action">Платежное действие для запуска.</param>
        void RegisterPaymentAction([NotNull] BasePaymentAction action);

        /// <summary>
        /// Проверяет, достигнута ли сумма для инкассации.
        /// </summary>
        void CheckEncashmentSumReached(CallerDeterminator determinator);

        /// <summary>
        /// Проверяет, достигнута ли сумма для инкассации, после оплаты.
        /// </summary>
        void CheckEncashmentSumReachedAfterPayment(CallerDeterminator determinator);

        /// <summary>
        /// Выполняется перед показом сдачи в независимом расчете
        /// </summary>
        /// <returns>true - продолжать показ сдачи, false - закрыть заказ</returns>
        bool BeforeChangeShow(IBaseOrder order, decimal changeSum);

        /// <summary>
        /// Попытка зарезервировать объекты для заказа при переходе к окну оплаты.
        /// </summary>
        /// <param name="token">Токен с зарезервированными данными.</param>
        void OnNavigatingToPaymentScreen(Guid orderId, ILockedObjectsToken token);

        /// <summary>
        /// Возвращает обработчик позиции заказа сервисного типа для выполнения специфичных действий до и после закрытия заказа.
        /// </summary>
        /// <param name="orderItemData">Данные позиции заказа сервисного типа.</param>
        [CanBeNull]
        IServiceOrderItemProcessor GetServiceOrderItemProcessor(IServiceOrderItemData orderItemData);

        /// <summary>
        /// Регистрирует обработчик для типа данных позиции заказа сервисного типа.
        /// </summary>
        /// <typeparam name="TData">Тип данных позиции сервисного типа.</typeparam>
        /// <typeparam name="TProcessor">Тип обработчика.</typeparam>
        void RegisterServiceOrderItemProcessor<TData, TProcessor>() 
            where TData : IServiceOrderItemData
            where TProcessor : IServiceOrderItemProcessor, new();
    }
}
