/*
 * Runs the payment screen for one order. The constructor checks its arguments, prepares the model
 * (numpad reset, VAT invoice organization details, default payment type, optional starting sum),
 * then subscribes to payment-action services and UI events and registers an external screen-edit
 * handler. Most navigation handlers follow the same order: check that leaving is allowed with the
 * detailed VAT invoice check, reset VAT invoice parameters if needed, flush the delayed saver,
 * navigate, then disable going back. The pay and fiscal-cheque actions first show the cheque
 * details popup when required, and reload the model when the operation does not go ahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер экрана оплаты.
	/// </summary>
	internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
	{
		/// <summary>
		/// Флаг, указывающий, что заказ закрывается.
		/// </summary>
		private bool orderClosing;

		/// <summary>
		/// Флаг, указывающий, что оплата заказа неуспешна.
		/// </summary>
		private bool orderPaymentFailed;

		/// <summary>
		/// Флаг, указывающий, нужно ли пропустить обновление экрана оплаты.
		/// </summary>
		private bool skipPaymentScreenUpdated;

		/// <summary>
		/// Был ли отменён вызов доставки в плагине.
		/// </summary>
		private bool deliverySendCancelledByPlugin;

		/// <summary>
		/// Блокировка внешних редактирований окна оплаты.
		/// </summary>
		[CanBeNull]
		private RefCountDisposable externalPaymentScreenEditSuspension;

		/// <summary>
		/// Each entry pairs an external edit callback with a TaskCompletionSource that can signal
		/// when that call has run. The callback takes the order, the update context, the lock token
		/// and a message callback, and returns Guid and decimal pairs. The field may be null.
		/// </summary>
		[CanBeNull]
		private Queue<ValueTuple<Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>, IReadOnlyCollection<ValueTuple<Guid, decimal>>>, TaskCompletionSource<Unit>>>
			delayedExternalPaymentScreenEditCalls;

		/// <summary>
		/// Было ли обновление ПС при внешнем редактировании.
		/// </summary>
		private bool updatePaymentScreenWhileExternalEditing;

		/// <summary>
		/// Assigning a new Disposable to a SerialDisposable disposes the previous one, so only one
		/// bonus card slide subscription is live at a time.
		/// </summary>
		[NotNull]
		private readonly SerialDisposable cardSubscription = new SerialDisposable();
		[NotNull]
		private readonly IPaymentScreenModel model;
		[NotNull]
		private readonly IOrderOperationsController orderOperationsController;
		[NotNull]
		private readonly IPaymentScreenOperationsController paymentOperationsController;

		/// <summary>
		/// Stored as passed in; these are the entities whose locks the controller needs.
		/// </summary>
		[NotNull]
		private readonly IReadOnlyCollection<ILockable> lockingEntities;
		
		[NotNull]
		private readonly IInputObservable inputEvents;

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="model">Модель экрана оплаты.</param>
		/// <param name="initialPaymentType">Тип платежа, выбранный по умолчанию. Если не <see langword="null"/>, то он будет выбран на экране.</param>
		/// <param name="initialSum">Сумма платежа. Если не ноль, то значение будет выставлено на экране.</param>
		/// <param name="lockingEntities">Сущности, для которых нужно получить локи.</param>
		/// <param name="inputEvents">Источник событий ввода.</param>
		/// <param name="token">Токен блокировки</param>
		public PaymentScreenController([NotNull] IPaymentScreenModel model, [CanBeNull] IPaymentType initialPaymentType,
			decimal initialSum,
			[NotNull] IReadOnlyCollection<ILockable> lockingEntities, [NotNull] IInputObservable inputEvents,
			ILockedObjectsToken token)
			: base(token)
		{
			// initialPaymentType may be null, and token is passed to the base class without a
			// check here.
			if (model == null)
				throw new ArgumentNullException("model");

			if (lockingEntities == null)
				throw new ArgumentNullException("lockingEntities");

			if (inputEvents == null)
				throw new ArgumentNullException("inputEvents");

			this.model = model;
			this.lockingEntities = lockingEntities;
			this.inputEvents = inputEvents;

			// Set before any event wiring; replacing cardSubscription.Disposable later ends this
			// subscription.
			this.cardSubscription.Disposable = SubscribeToBonusCardSlide();

			orderOperationsController = Controllers.GetOrderOperations();
			paymentOperationsController = Controllers.GetPaymentOperations();

			// When several orders are paid together, going back from this screen is blocked from
			// the start.
			if (this.model.IsMultipleOrdersPayment)
			{
				ViewManager.DisableGoBack();
			}
			this.model.SumNumpadState.Reset();

			// While a split is active, organization details start empty.
			if (this.model.CurrentSplitInfo != null)
				this.model.OrganizationDetailsInfo = null;

			// A new order only has VAT invoice parameters reset. An order that has source order
			// info and VAT parameters gets its organization details rebuilt from the customer with
			// that CustomerId. Each counteragent field becomes null when the customer has no
			// counteragent.
			if (model.Order.SourceOrderInfo == null)
			{
				ResetVatInvoiceParametersIfNeed();
			}
			else if (model.Order.VatInvoiceParameters != null)
			{
				var organization = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(model.Order.VatInvoiceParameters.CustomerId);
				SetCurrentOrganizationDetailsInfo(new OrganizationDetailsInfo(organization.Id, organization.Name,
					organization.Counteragent?.Address,
					organization.Counteragent?.Code,
					organization.Counteragent?.AccountingReasonCode,
					organization.Counteragent?.FullAddressPostCode,
					organization.Counteragent?.FullAddressCountry,
					organization.Counteragent?.FullAddressRegion,
					organization.Counteragent?.FullAddressCity,
					organization.Counteragent?.FullAddressStreet,
					organization.Counteragent?.FullAddressHouse));
			}

			SetBanquetVatInvoiceIfNeeded();
			SetVatInvoiceForAllTypesOfOrderIfNeeded();

			CheckPreliminaryPayment();

			// Subscribed only after the Reset above, so that reset cannot reach OnNumpadChanged.
			this.model.SumNumpadState.ValueChanged += OnNumpadChanged;

			InitDefaultPaymentType(LockedObjectsToken, initialPaymentType);

			// A zero sum is ignored. The model is saved only when ModelSetCurrentSum returns true;
			// with && it is not called at all for zero.
			if (initialSum != 0 && ModelSetCurrentSum(initialSum))
			{
				this.model.Save(LockedObjectsToken);
			}

			Services.PaymentActions.OnBonusItemAdded += PaymentActionService_OnBonusItemAdded;
			Services.PaymentActions.OnBonusItemRemoved += PaymentActionService_OnBonusItemRemoved;
			Services.PaymentActions.OnPaymentItemAdded += PaymentActionService_OnNewPaymentItemAdded;

			Events.GoToAdditionalOperationsFromPaymentPage += Events_GoToAdditionalOperationsFromPaymentPage;
			Events.LockUIFromPaymentPage += Events_LockUIFromPaymentPage;
			Events.GoToOrder += Events_GoToOrder;
			Events.GoBackFromPaymentPage += Events_GoBackFromPaymentPage;
			Events.GoToOrdersFromPaymentPage += Events_GoToOrdersFromPaymentPage;
			Events.Pay += Events_Pay;
			Events.PrintFiscalChequeBeforePayment += Events_PrintFiscalChequeBeforePayment;
			Events.SplitPay += Events_SplitPay;
			Events.Prepay += Events_Prepay;
			Events.Donate += Events_Donate;
			Events.SendCheque += Events_SendCheque;
			Events.ExactSum += Events_ExactSum;
			Events.PaymentItemDelete += Events_PaymentItemDelete;
			Events.PaymentItemEdit += Events_PaymentItemEdit;
			Events.PaymentItemSelect += Events_PaymentItemSelect;
			Events.PaymentTypeSelected += Events_PaymentTypeSelected;
			Events.PaymentPageUpdateSumsOnView += Events_PaymentPageUpdateSumsOnView;
			Events.OrganizationDetailsEditClick += Events_OrganizationDetailsEditClick;
			Events.PluginButtonClick += Events_PluginButtonClick;
			Events.SplitByDishItemSelected += Events_SplitByDishGuestSelected;
			Events.SplitByPriceItemSelected += Events_SplitByPriceGuestSelected;
			Events.GuestChangePriceAmount += Events_GuestChangePriceAmount;
			// Each of the three split-mode events maps to exactly one PaymentSplitMode value.
			Events.PaymentSplitModeWholeOrderSelected += (sender, args) => UpdatePaymentSplitMode(PaymentSplitMode.WholeOrder);
			Events.PaymentSplitModeByDishSelected += (sender, args) => UpdatePaymentSplitMode(PaymentSplitMode.SplitByDish);
			Events.PaymentSplitModeByPriceSelected += (sender, args) => UpdatePaymentSplitMode(PaymentSplitMode.SplitByPrice);
			Events.PaymentScreenAddGuestClick += Events_PaymentScreenAddGuestClick;
			Events.PaymentScreenRemoveGuestClick += Events_PaymentScreenRemoveGuestClick;
			Events.SplitDishesBetweenGuests += Events_SplitDishesBetweenGuests;
			Events.SetOrderDiscount += Events_SetOrderDiscount;

			// An order with no guests gets one guest with an empty name, and the model is reloaded
			// so the screen has a guest to pay for.
			if (!model.Order.Guests.Any())
			{
				Services.Orders.AddGuest(model.OrderBuilder, string.Empty);
				ModelUpdate(null, false);
			}

			// Runs only when a non-blank phone is stored and it fails validation for the current
			// culture and the cafe's country phone code.
			var chequeAdditionalInfo = model.Order.ChequeAdditionalInfo;
			if (chequeAdditionalInfo != null && !string.IsNullOrWhiteSpace(chequeAdditionalInfo.Phone) &&
				!Brarovo.Framework.Common.Phone.PhoneUtils.Validate(chequeAdditionalInfo.Phone, Brarovo.Framework.Localization.Localizer.Culture.Name,
					null, Services.Config.CafeSetup.Instance.CountryPhoneCode))
			{
				// The check is the cheque details popup's; it gives no message, so the warning names the phone.
				ServiceFactory.Instance.Messages.AddWarningMessage(
					string.Format(PaymentPageLocalResources.WarningGoAndCorrectOnSendCheque, chequeAdditionalInfo.Phone), "PaymentScreenController",
					CommonConstants.RemoveWarningMessagesInterval);
			}
			// The registration goes through AddDisposable, so the external edit handler is
			// released with the controller.
			AddDisposable(Services.ApiExtensions.ScreenHandlers.RegisterCurrentPaymentScreenEditHandler(TryExternalPaymentScreenEdit));
		}

		/// <summary>
		/// The cash drawer is queried, behind a progress bar, only when the register has
		/// CheckCashDrawer set; otherwise it counts as closed. With no user given, CurrentUser is
		/// checked.
		/// </summary>
		public bool CanNavigateFrom(IUser currentUser = null)
		{
			var cashRegister = model.GetCashRegisterFor(model.Order.Id);

			var cashDrawerOpened = cashRegister.CheckCashDrawer &&
				ViewManager.ExecuteWithProgressBar(
					() => cashRegister.IsDrawerOpened(null),
					PaymentPageLocalResources.CashDrawerCheckProgress);

			return CanNavigateFrom(cashRegister, cashDrawerOpened, currentUser ?? CurrentUser);
		}

		public void ButtonFiscalChequeBeforePaymentClick()
		{
			// A false result means the required cheque details were not supplied, so fiscalization
			// is not attempted.
			if (!ShowChequeAdditionalInfoPopupIfRequired())
				return;

			if (!PrintFiscalChequeBeforePayment())
			{
				// Если не началась фискализация, перезагрузить экран оплаты для
				// обновления сумм на кнопках "Выставить" и "Фискальный чек".
				ModelUpdate(null, false);
			}
		}

		/// <summary>
		/// The telemetry activity may be null, hence the null-conditional calls.
		/// </summary>
		public void ButtonPayClick()
		{
			using var activity = BrarovoActivity.TryStartActivity("brarovo.pay_button_click", true)?.SetTag("code.function", "ButtonPayClick")
				.SetTag("brarovo.component", "payment");
			
			activity?.AddMetricEvent("brarovo.button_pay_click", null);
			
			if (!ShowChequeAdditionalInfoPopupIfRequired())
			{
				BrarovoActivity.SetFailureReason("ShowChequeAdditionalInfoPopupIfRequired result - return false");
				return;
			}

			// orderClosing is raised only for the duration of Pay. It stays true when Pay succeeds
			// and is cleared before the reload when it fails.
			orderClosing = true;
			if (Pay())
				return;

			orderClosing = false;
			// если по какой-то причине оплата не прошла, перезагрузить экран оплаты для обновления сумм на кнопках "Выставить" и "Фискальный чек"
			ModelUpdate(null, false);
		}

		private void Events_SplitDishesBetweenGuests(object sender, RoutedEventArgs e)
		{
			// Only valid in a split mode; called without split info, it throws.
			if (model.CurrentSplitInfo == null)
				throw new InvalidOperationException("CurrentSplitInfo must be not null.");

			// Guests whose split items cannot be edited are left out of the popup's targets and
			// out of the organization-details reset.
			var guestsToExclude =
				model.CurrentSplitInfo.Items.Where(info => !info.CanEdit)
					.Select(info => info.Guest)
					.ToHashSet();

			if (!TryResetDetailedOrganizationDetails(guestsToExclude))
				return;

			// These deletions run before the popup, so they stay in effect even if the popup is
			// cancelled.
			DeleteBraratroCard51Payments();

			DeleteNonProcessedAndNonFiscalizedPaymentItems();

			var result = ViewManager.ShowMoveDishesToAnotherGuestPopup(model.OrderBuilder.ToBaseOrder(), LockedObjectsToken,
				false, model.CurrentSplitInfo.SelectedItem.Guest, guestsToExclude);
			// A null result means the popup was cancelled; the screen is not reloaded.
			if (result == null)
			{
				return;
			}

			// Prices are invalidated before the reload so the moved dishes are priced for their
			// new guests.
			model.InvalidateOrderPrices();
			ModelUpdate(result.Order, true);

			// When the order has guests that are not in the split list, those guest ids are
			// removed from the discount guests and the model is reloaded.
			if (model.Order.Guests.Count != model.CurrentSplitInfo.Items.Count)
			{
				var guestsIdsToRemove = model.Order.Guests
					.Where(g => model.CurrentSplitInfo.Items.All(i => i.Guest.Id != g.Id))
					.Select(g => g.Id)
					.ToList();
				ServiceFactory.Instance.Discounts.RemoveApplicableGuests(model.OrderBuilder, guestsIdsToRemove);
				ModelUpdate(null, false);
			}
			// Only with the IT e-invoice feature in by-dish mode does the selection move to the
			// guest that last received dishes. If no split item matches that id, the selection
			// stays as it was.
			if (Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.IT_EINVOICE) &&
				model.OrderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByDish)
			{
				var lastGuest = model.CurrentSplitInfo.Items.FirstOrDefault(i => i.Guest.Id == result.LastGuestIdWithTransferredItems);
				if (lastGuest != null)
				{
					var guestSplitInfo = model.CurrentSplitInfo.Items.FirstOrDefault(i => i.Guest.Id == result.LastGuestIdWithTransferredItems);
					model.CurrentSplitInfo.SelectedItem = guestSplitInfo;
				}
			}
			// сбрасываем тип оплаты
			InitDefaultPaymentType(LockedObjectsToken);
			
			NotifyPaymentScreenUpdated();
		}

		/// <summary>
		/// The popup starts from the section's receive type, default email and current details.
		/// Virtual registers and fiscal-cheque-before-payment mode are passed in as well.
		/// </summary>
		private void Events_SendCheque(object sender, RoutedEventArgs routedEventArgs)
		{
			var cashRegister = model.GetCashRegisterFor(model.Order.Id);
			var chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(
				model.Order.RestaurantSection.ChequeReceiveType,
				model.Order.RestaurantSection.ChequeReceiveDefaultEmail,
				model.OrderBuilder.GetChequeAdditionalInfo(),
				cashRegister.IsVirtual(),
				model.NeedPrintFiscalChequeBeforePayment);

			// A null result means the popup was cancelled; the stored details stay unchanged.
			if (chequeAdditionalInfo != null)
				model.OrderBuilder.ChequeAdditionalInfo = chequeAdditionalInfo;
		}

		private void Events_GoToAdditionalOperationsFromPaymentPage(object sender, EventArgs e)
		{
			if (!CanNavigateFromWithCheckDetailedVatInvoice())
				return;

			ResetVatInvoiceParametersIfNeed();

			model.DelayedSaver.FlushUnsavedChanges();
			// When navigation is refused, going back stays enabled.
			if (!ViewManager.NavigateToAdditionalOperations())
				return;

			ViewManager.DisableGoBack();
		}

		private void Events_PaymentPageUpdateSumsOnView(object sender, RoutedEventArgs e)
		{
			// Guards against the event arriving after the controller has been disposed.
			if (Disposed)
				return;

			// Discounts are invalidated before the reload so the sums on the view are
			// recalculated.
			model.InvalidateAppliedDiscounts();
			ModelUpdate(null, false);
		}

		private void Events_LockUIFromPaymentPage(object sender, EventArgs e)
		{
			if (!CanNavigateFromWithCheckDetailedVatInvoice())
				return;

			ResetVatInvoiceParametersIfNeed();

			model.DelayedSaver.FlushUnsavedChanges();
			ViewManager.LockUI();
		}

		private void Events_GoToOrder(object sender, EventArgs eventArgs)
		{
			GoToOrder();
		}

		private void Events_GoBackFromPaymentPage(object sender, EventArgs eventArgs)
		{
			if (!CanNavigateFromWithCheckDetailedVatInvoice())
				return;

			ResetVatInvoiceParametersIfNeed();

			model.DelayedSaver.FlushUnsavedChanges();
			if (ViewManager.CanNavigateBack)
			{
				// In a split payment, returning means going to the parent order's cash page while
				// holding its lock. If that lock fails, nothing happens and going back is not
				// disabled.
				if (model.SplitPaymentParentOrderId is { } parentOrderId)
				{
					var parentOrderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(parentOrderId);
					using (var @lock = parentOrderEntity.GetLock(LockedObjectsToken))
					{
						if (!@lock.IsSuccessLock)
							return;

						ViewManager.TryNavigateToCashPageOrBackSafe(parentOrderEntity.CreateBuilder(), true, true, false,
							@lock.LockedObjects, model.DeliveryAdditionalPaymentData);
					}
				}
				else
				{
					ViewManager.NavigateBackSafe();
				}
			}
			ViewManager.DisableGoBack();
		}

		private void Events_GoToOrdersFromPaymentPage(object sender, EventArgs eventArgs)
		{
			if (!CanNavigateFromWithCheckDetailedVatInvoice())
				return;

			ResetVatInvoiceParametersIfNeed();

			model.DelayedSaver.FlushUnsavedChanges();
			// Delivery orders always go to the deliveries screen, whatever the routine is.
			if (model.IsDeliveryOrder)
			{
				ViewManager.NavigateToDeliveriesScreenView(true, false);
				ViewManager.DisableGoBack();
				return;
			}

			// A fast food order uses the FastFood path even when the current routine is table
			// service. Any routine other than these two throws.
			var routine = model.IsFastFoodOrder
				? CashServerRoutine.FastFood
				: Routine;

			switch (routine)
			{
				case CashServerRoutine.FastFood:
					if (!ViewManager.NavigateToOrderEditFastFood(model.Order.Id, LockedObjectsToken, true))
					{
						// When navigation is refused, the screen stays and reloads the order from
						// storage.
						ModelUpdate(GetOrder(), false);
					}
					break;
				case CashServerRoutine.TableService:
					if (!ViewManager.NavigateToOrdersLastView())
					{
						ModelUpdate(GetOrder(), false);
					}
					break;
				default:
					throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
			}
			ViewManager.DisableGoBack();
		}

		/// <summary>
		/// The event path and the button path share the same checks and the same orderClosing
		/// handling.
		/// </summary>
		private void Events_Pay(object sender, EventArgs eventArgs)
		{
			ButtonPayClick();
		}

		/// <summary>
		/// Shares the cheque-details check and the reload-on-failure behaviour of the button
		/// method.
		/// </summary>
		private void Events_PrintFiscalChequeBeforePayment(object sender, EventArgs eventArgs)
		{
			ButtonFiscalChequeBeforePaymentClick();
		}
	}
}
