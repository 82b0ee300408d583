/*
 * Coordinates the registered payment actions and warns cashiers when cash on hand reaches the
 * configured encashment sum. Calls for card slides, the change screen and navigation to the
 * payment screen are passed to every registered action, and each action's bonus and payment-item
 * events are re-raised as this service's own events. Actions must be registered before Init runs,
 * because Init subscribes only to the actions already in the list. Service order item processors
 * are kept in a map by data type and are found by walking up the data object's class hierarchy. A
 * per-cafe-session counter limits how often the encashment warning repeats, and the counters are
 * cleared whenever the active user session changes.
 */
namespace Brarovo.CashServer.PaymentSystem
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;

	using JetBrains.Annotations;

	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.CardProcessor;
	using Brarovo.Framework.Localization.Exceptions;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.PaymentItemData;
	using Brarovo.CashServer.Services.Data.Stop;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;

	using Brarovo.Data;

	using EntityBuilders = Services.EntityBuilders;

	internal sealed class PaymentActionService : ServiceBase, IPaymentActionsService, Services.Core.IInitable, IDisposable
    {
        private ICurrentUserService currentUserService;

        private readonly List<BasePaymentAction> paymentActions;

		/// <summary>
		/// Keyed by cafe session id. An entry means the warning has already been shown while that
		/// session's book cash is at or above the threshold, and its value counts order payments
		/// since the last warning.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, int> encashmentSumReachedOrdersCount;

		private readonly Dictionary<Type, IServiceOrderItemProcessor> serviceOrderItemProcessors;

		/// <summary>
		/// The counter goes 0, 1, …, 10 over the payments after a warning and then shows the
		/// warning again and resets to 0. So with 10 the warning repeats on every 11th order
		/// payment.
		/// </summary>
		private const int OrderPaymentsCountBetweenEncashmentSumReachedWarnings = 10;

		public PaymentActionService(ICurrentUserService currentUserService, IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.currentUserService = currentUserService;
            paymentActions = new List<BasePaymentAction>();
			encashmentSumReachedOrdersCount = new ConcurrentDictionary<Guid, int>();
			serviceOrderItemProcessors = new Dictionary<Type, IServiceOrderItemProcessor>();
		}

		public void CheckEncashmentSumReached(CallerDeterminator determinator)
		{
			CheckEncashmentSumReachedInternal(false, determinator);
		}

		/// <summary>
		/// Unlike CheckEncashmentSumReached, this call also advances the per-session payment
		/// counter.
		/// </summary>
		public void CheckEncashmentSumReachedAfterPayment(CallerDeterminator determinator)
		{
			CheckEncashmentSumReachedInternal(true, determinator);
		}

		public void SubscribeToCardSlide(EntityBuilders.Orders.IBaseOrderBuilder orderBuilder)
		{
			foreach (BasePaymentAction paymentAction in paymentActions)
			{
				paymentAction.SubscribeToCardSlide(orderBuilder);
			}
		}

		public void UnSubscribeToCardSlide()
		{
			foreach (BasePaymentAction paymentAction in paymentActions)
			{
				paymentAction.UnSubscribeToCardSlide();
			}
		}

		public event EventHandler<EventArgs<IPaymentItem>> OnPaymentItemAdded;
		public event EventHandler<EventArgs<IPaymentType, ICardInfo>> OnPaymentTypeWithCardInfoToAdd;
		public event EventHandler<EventArgs<BaseBonusItem>> OnBonusItemAdded;
		public event EventHandler<EventArgs<BaseBonusItem>> OnBonusItemRemoved;

		/// <summary>
		///     Зарегистрировать платежное действие
		/// </summary>
		/// <param name="action">Платежное действие</param>
		public void RegisterPaymentAction(BasePaymentAction action)
		{
			// Actions registered after Init are still called directly by this service, but their
			// events are not forwarded.
			paymentActions.Add(action);
		}

        #region Bounuses

        private void OnBonusItemAddedEvent(object sender, EventArgs<BaseBonusItem> e)
		{
			OnBonusItemAdded?.Invoke(sender, e);
		}

		private void OnBonusItemRemovedEvent(object sender, EventArgs<BaseBonusItem> e)
		{
			OnBonusItemRemoved?.Invoke(sender, e);
		}

		/// <summary>
		/// Forgetting all counters means the next check warns again at once for every session that
		/// is over the threshold.
		/// </summary>
		private void UserService_ActiveSessionChanged(object sender, EventArgs e)
		{
			encashmentSumReachedOrdersCount.Clear();
		}

        #endregion

        #region Initialization

        public void Init()
		{
			// Subscribes to the actions present now, so every RegisterPaymentAction call must come
			// before this.
			currentUserService.ActiveSessionChanged += UserService_ActiveSessionChanged;

			foreach (var action in paymentActions)
			{
                action.BonusItemAdded += OnBonusItemAddedEvent;
                action.BonusItemRemoved += OnBonusItemRemovedEvent;
                action.NewPaymentItemAdded += OnNewPaymentItemAddedEvent;
                action.NewPaymentTypeWithCardInfoToAdd += OnNewPaymentTypeWithCardInfoToAddEvent;
            }
        }

        public void Dispose()
		{
			currentUserService.ActiveSessionChanged -= UserService_ActiveSessionChanged;

			foreach (var action in paymentActions)
			{
                action.BonusItemAdded -= OnBonusItemAddedEvent;
                action.BonusItemRemoved -= OnBonusItemRemovedEvent;
                action.NewPaymentItemAdded -= OnNewPaymentItemAddedEvent;
                action.NewPaymentTypeWithCardInfoToAdd -= OnNewPaymentTypeWithCardInfoToAddEvent;
            }
        }

        #endregion

        #region PaymentItems

        private void OnNewPaymentItemAddedEvent(object sender, EventArgs<IPaymentItem> e)
        {
            OnPaymentItemAdded?.Invoke(sender, e);
        }

        private void OnNewPaymentTypeWithCardInfoToAddEvent(object sender, EventArgs<IPaymentType, ICardInfo> e)
        {
            OnPaymentTypeWithCardInfoToAdd?.Invoke(sender, e);
        }

        #endregion

        /// <summary>
        /// Предшествующие покажу сдачи действия
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="changeSum">Сумма сдачи</param>
        public bool BeforeChangeShow(IBaseOrder order, decimal changeSum)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // ToList runs every action's BeforeChangeShow even after one returns false, which All
            // alone would skip. With no actions registered the result is true.
            return paymentActions.Select(pa => pa.BeforeChangeShow(order, changeSum)).ToList().All(res => res);
        }

        /// <summary>
        ///     Вызывается перед открытием окна оплаты заказа
        /// </summary>
        /// <param name="orderId">Id of order</param>
        public void OnNavigatingToPaymentScreen(Guid orderId, ILockedObjectsToken token)
		{
			// Actions are notified in registration order.
			paymentActions.ForEach(x => x.OnNavigatingToPaymentScreen(orderId, token));
		}

		public IServiceOrderItemProcessor GetServiceOrderItemProcessor(IServiceOrderItemData orderItemData)
		{
			if (orderItemData == null)
			{
				throw new ArgumentNullException(nameof(orderItemData));
			}

			// The search starts at the runtime type and moves up through its base classes. A
			// processor registered for a base data class therefore serves derived classes, and the
			// most derived registration wins. Interfaces are not checked.
			for (var type = orderItemData.GetType(); type != null; type = type.BaseType)
			{
				var processor = serviceOrderItemProcessors.GetOrDefault(type);
				if (processor != null)
				{
					return processor;
				}
			}

			throw new InvalidOperationException($"Processor for service item {orderItemData.GetType()} doesn't exist.");
		}

		public void RegisterServiceOrderItemProcessor<TData, TProcessor>() where TData: IServiceOrderItemData 
			where TProcessor: IServiceOrderItemProcessor, new()
		{
			// Dictionary.Add throws ArgumentException if TData is registered twice. One processor
			// instance is created here and shared by all lookups.
			serviceOrderItemProcessors.Add(typeof(TData), new TProcessor());
		}

		private void CheckEncashmentSumReachedInternal(bool isOrderPayment, CallerDeterminator determinator)
		{
			// Only interactive callers outside service mode get the warning.
			if (!determinator.UserInteractive || Services.Config.RunInServiceMode)
			{
				return;
			}

			// If no warning sum is configured, the whole check is turned off.
			if (!Services.Config.CafeSetup.Instance.EncashmentWarningSum.HasValue)
			{
				return;
			}

			// Only a logged-in user with at least one of the two permissions is warned.
			if (currentUserService.ActiveSession == null || !currentUserService.ActiveSession.User.AllowedAny(Permission.CAN_AUTH_PAY_IN_OUT, Permission.CAN_AUTH_PAYMENT))
			{
				return;
			}

			var warningSum = Services.Config.CafeSetup.Instance.EncashmentWarningSum.Value;

			foreach (var session in Services.CafeSessions.ActiveCafeSessions)
			{
				// When cash drops below the threshold, the entry is removed. The next time the
				// session reaches the threshold, the warning is shown immediately again.
				if (session.GetCalculatedBookCash() < warningSum)
				{
					if (encashmentSumReachedOrdersCount.ContainsKey(session.Id))
					{
						int removedValue;
						encashmentSumReachedOrdersCount.TryRemove(session.Id, out removedValue);
					}
					continue;
				}

				// The first time a session is seen at or over the threshold, it is warned
				// immediately, whether or not a payment triggered the check.
				if (!encashmentSumReachedOrdersCount.ContainsKey(session.Id))
				{
					ShowEncashmentWarning(session.CashRegister);
					encashmentSumReachedOrdersCount.TryAdd(session.Id, 0);
				}
				else if (isOrderPayment)
				{
					int encashmentSumReachedCount;
					if (!encashmentSumReachedOrdersCount.TryGetValue(session.Id, out encashmentSumReachedCount))
					{
						// This point is reached only if the entry disappeared since ContainsKey,
						// for example through a concurrent Clear. It ends the whole check and
						// skips the remaining sessions.
						return;
					}
					int newCount;
					if (encashmentSumReachedCount >= OrderPaymentsCountBetweenEncashmentSumReachedWarnings)
					{
						ShowEncashmentWarning(session.CashRegister);
						newCount = 0;
					}
					else
					{
						newCount = encashmentSumReachedCount + 1;
					}

					// TryUpdate writes only if the stored value still equals the one read. If
					// another thread changed it in between, this update is dropped.
					encashmentSumReachedOrdersCount.TryUpdate(session.Id, newCount, encashmentSumReachedCount);
				}
			}
		}

		/// <summary>
		/// Logs the warning and shows a modal message that names the cash register.
		/// </summary>
		private void ShowEncashmentWarning(ICashRegister cashRegister)
		{
			Log.Warn(@"It is necessary to carry out encashment!");
			Services.UserInteraction.ShowOk(
				string.Format(IxteMex.Localization.Resources.CommonUILocalResources.NeedEncashmentWarning, cashRegister.Name),
				IxteMex.Localization.Resources.CashPageLocalResources.TakingCash);
		}
	}
}
