/*
 * Handles the commands raised on the detail screen of a closed order. That screen's model is
 * either a closed-order view model or a delivery carrying a closed order, and both are held in one
 * Either value. The private constructor subscribes handlers to the shared Events for storno,
 * payment return, deletion, printing, payment-type change, donation, organization details, product
 * return and customer info. Each handler gets order operations from Controller.Controllers and
 * checks terminal, lock, session, permission or license conditions before acting. Changing
 * handlers lock the order through the inherited LockedObjectsToken and suspend removal observing
 * around popups and order changes. After a donation or payment-type change, the screen is rebuilt
 * for the changed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders.Commands;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.MvcFramework.Exceptions;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.Core;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.ClosedOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.PastOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data.Devices;
using Brarovo.ExternalAuthDevices;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.AttachedServices;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
	internal sealed partial class ClosedOrderDetailsController : ControllerWithLocks
	{
		/// <summary>
		/// The left side is the closed-order view model and the right side is the delivery. Members
		/// read OrganizationDetailsInfo, IsEInvoiceEnabled or the order through Case, giving one
		/// lambda per side.
		/// </summary>
		private readonly Either<IClosedOrderDetailsViewModel, IDeliveryWithClosedOrder> model;
		/// <summary>
		/// Called at the start of each using scope that wraps a popup or an order change. With no
		/// removal observe controller it yields Disposable.Empty, so those using blocks work the
		/// same either way.
		/// </summary>
		private readonly Func<IDisposable> disableRemovingOrderObserving;
		/// <summary>
		/// Set only by the closed-order constructor, and only when the model's order is an
		/// IClosedOrderInfoModel. It stays null for deliveries and other order models, and
		/// Events_ShowCustomerInfo then does nothing.
		/// </summary>
		private readonly IBaseOrderEntity baseOrder;

		/// <summary>Создает контроллер для экрана подробной информации о закрытом заказе</summary>
		/// <param name="model">Модель представления</param>
		/// <param name="token">Токен блокировки объектов</param>
		/// <param name="removingObserveController">Контроллер наблюдения за удалением заказа</param>
		/// <exception cref="System.ArgumentNullException">model</exception>
		public ClosedOrderDetailsController(
			IClosedOrderDetailsViewModel model,
			ILockedObjectsToken token,
			IClosedOrderRemovingObserveController removingObserveController = null) :
			this(Either<IClosedOrderDetailsViewModel, IDeliveryWithClosedOrder>.CreateLeft(model), token, removingObserveController)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			// Only an IClosedOrderInfoModel carries a BaseOrder. For any other order model, such
			// as a past order, the cast gives null and baseOrder is left unset.
			var infoModel = model.Order as IClosedOrderInfoModel;
			if (infoModel != null)
				baseOrder = infoModel.BaseOrder;

			// Fills the order's info items before the screen's plugin buttons are wired up.
			model.Order.FillInfoItems();

			//конфигурация команд из виртуальных кнопок в подробном экране
			AddDisposable(model.PluginButtons.RegisterCallContextHandler(PluginButtonClickHandler));
			// Each registration returns a disposable that is handed to AddDisposable. Only this
			// constructor registers plugin handlers, so a delivery screen has none.
			AddDisposable(model.PastOrderPluginButtons.RegisterCallContextHandler(PastOrderPluginButtonClickHandler));
		}

		/// <summary>Создает контроллер для экрана подробной информации о заказе с доставкой</summary>
		/// <param name="model">Модель представления</param>
		/// <param name="token">Токен блокировки объектов</param>
		/// <param name="removingObserveController">Контроллер наблюдения за удалением заказа</param>
		/// <exception cref="System.ArgumentNullException">model</exception>
		public ClosedOrderDetailsController(
			IDeliveryWithClosedOrder model,
			ILockedObjectsToken token,
			IClosedOrderRemovingObserveController removingObserveController = null) :
			this(Either<IClosedOrderDetailsViewModel, IDeliveryWithClosedOrder>.CreateRight(model), token, removingObserveController)
		{
			// The delivery constructor sets neither baseOrder nor plugin button handlers. All
			// event subscriptions come from the chained private constructor.
			if (model == null)
				throw new ArgumentNullException("model");
		}

		/// <summary>Создает контроллер для экрана подробной информации о закрытом заказе</summary>
		/// <param name="model">Модель представления</param>
		/// <param name="token">Токен блокировки объектов</param>
		/// <param name="removingObserveController">Контроллер наблюдения за удалением заказа</param>
		/// <exception cref="System.ArgumentNullException">model</exception>
		private ClosedOrderDetailsController(
			Either<IClosedOrderDetailsViewModel, IDeliveryWithClosedOrder> model,
			ILockedObjectsToken token,
			IClosedOrderRemovingObserveController removingObserveController) : base(token)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			// Stored before the subscriptions below, because every handler reads this field.
			this.model = model;

			// Every handler of the detail screen is attached here, on the shared Events object,
			// for both model kinds.
			Events.PartialOrderStorno += Events_PartialOrderStorno;
			Events.OrderStorno += Events_OrderStorno;
			Events.ReturnPayment += EventsOnReturnPayment;
			Events.DeleteClosedOrder += Events_DeleteClosedOrder;
			Events.PrintCashMemo += Events_PrintCashMemo;
			Events.PrintVatInvoice += Events_PrintVatInvoice;
			Events.ChangePaymentType += Events_ChangePaymentType;
			Events.DonateClosedOrder += Events_OnDonateClosedOrder;
			Events.OrganizationDetailsEditForClosedOrderDetailsClick += Events_OnOrganizationDetailsEditForClosedOrderDetailsClick;
			Events.ShowReturnProductsWithClosedOrder += Events_ShowReturnProductsWithClosedOrder;
			Events.ShowCustomerInfo += Events_ShowCustomerInfo;
			Events.ShowReceiptIssuingMethod += EventsOnShowReceiptIssuingMethod;
			Events.PrintClosedSessionOrderVatInvoice += Events_PrintClosedSessionOrderVatInvoice;

			// The closure captures removingObserveController. Each call opens a new suspension
			// scope, which ends when the caller disposes it.
			disableRemovingOrderObserving = () => removingObserveController != null ? removingObserveController.DisableObserving() : Disposable.Empty;
		}

		/// <summary>
		/// Обработчик события извещения о начале возврата пречека.
		/// </summary>
		/// <param name="sender">Источник события.</param>
		/// <param name="e">Параметры события, содержащие данные о закрытом заказе.</param>
		private void EventsOnReturnPayment(object sender, ModelEventArgs<IClosedOrderInfoModel> e)
		{
			// Same path as Events_OrderStorno, but with isReturnPayment set to true. The terminal
			// check must pass before any storno starts.
			var orderOperations = Controller.Controllers.GetOrderOperations();
			if (!orderOperations.CheckCanStornoOrderOnCurrentTerminal(e.Model.BaseOrder))
				return;

			//Метод вызывается при нажатии кнопки "Возврат оплаты" на экране пречека
			orderOperations.StornoOrder(e.Model, true, true, LockedObjectsToken, disableRemovingOrderObserving, OrganizationDetails, isReturnPayment: true);
		}

		private void EventsOnShowReceiptIssuingMethod(object sender, RoutedEventArgs e)
		{
			// A tooltip is shown only when the sender is a FrameworkElement with a non-empty
			// attached message. Otherwise the event is ignored.
			var frameworkElement = sender as FrameworkElement;
			if (frameworkElement == null)
				return;

			var message = AdditionalProps.GetMessage(frameworkElement);
			if (string.IsNullOrEmpty(message))
				return;

			Events.OnShowTooltip(this, Controller.ModelFactory.GetMessageTooltipModel(frameworkElement, message));
		}

		/// <summary>
		/// Read fresh from the model on every access. Details edited through the organization
		/// details handler are therefore used by later stornos and the e-invoice popup.
		/// </summary>
		private OrganizationDetailsInfo OrganizationDetails =>
			model.Case(
				o => o.OrganizationDetailsInfo,
				o => o.OrganizationDetailsInfo);

		private void Events_OnDonateClosedOrder(object sender, ModelEventArgs<IClosedOrderInfoModel> e)
		{
			// The order is locked for the whole donation. If the lock cannot be taken, the handler
			// returns without any message.
			using (var orderLocker = e.Model.BaseOrder.GetLock(LockedObjectsToken))
			{
				if (!orderLocker.IsSuccessLock)
					return;

				// A donation is refused when the order has any payment in the WRITEOFF group. The
				// error names the first such payment type.
				var paymentWithWriteoffIfAny = e.Model.BaseOrder.GetPaymentItems().FirstOrDefault(p => p.Type.PaymentGroup == PaymentGroup.WRITEOFF);
				if (paymentWithWriteoffIfAny != null)
				{
					Controller.MessageBox.ShowError(string.Format(PrepayLocalResources.UnableToAddDonationToOrderWithPayment, paymentWithWriteoffIfAny.Type.Name));
					return;
				}

				// The cafe session must still be among the front entities; otherwise the session
				// is reported as closed.
				var cafeSession = Controller.Services.FrontEntities.TryGet<ICafeSession>(e.Model.CafeSessionId);
				if (cafeSession == null)
				{
					Controller.MessageBox.ShowError(AdditionalOperationsLocalResources.CafeSessionIsClosed);
					return;
				}

				// Donations need the local cash register that matches the session's register. They
				// are refused on a waiter station, or when no such register exists.
				var cashRegister = Controller.Services.Config.Group.Current.GetLocalCashRegisterForRemoteCashRegister(cafeSession.CashRegister);

				if (Controller.ModelFactory.GroupSettings.IsWaiterStation || cashRegister == null)
				{
					Controller.MessageBox.ShowError(PrepayLocalResources.DonationOnWaiterStationError);
					return;
				}

				var commandBuilder = e.Model.BaseOrder.CreateBuilder();
				// The donation popup runs with removal observing suspended. It receives the
				// screen's locked objects plus the order lock's objects.
				using (disableRemovingOrderObserving())
					Controller.ViewManager.ShowDonationPopup(commandBuilder, cashRegister, LockedObjectsToken.Concat(orderLocker.LockedObjects));

				// The order is fetched again after the popup. A different instance means the order
				// entity was replaced, so the details screen is rebuilt for it. The same reference
				// means nothing is navigated.
				var updatedOrder = Controller.Services.FrontEntities.TryGet<IBaseOrderEntity>(e.Model.BaseOrder.Id);
				if (!ReferenceEquals(e.Model.BaseOrder, updatedOrder))
					NavigateToCurrentClosedOrderDetails(updatedOrder);
			}
		}

		/// <summary>
		/// Fast cancel of a closed order. The checks run in this order: terminal, confirmation,
		/// user authorization, cancel info. The first one that fails stops the handler.
		/// </summary>
		private void Events_DeleteClosedOrder(object sender, ModelEventArgs<IClosedOrderInfoModel> e)
		{
			var closedOrder = e.Model;

			var orderOperations = Controller.Controllers.GetOrderOperations();
			if (!orderOperations.CheckCanStornoOrderOnCurrentTerminal(closedOrder.BaseOrder))
				return;
			if (!orderOperations.ConfirmFastCancelOrder(closedOrder.BaseOrder, false))
				return;

			var user = orderOperations.CanUserFastCancelOrder(closedOrder.BaseOrder, false);
			if (user == null)
				return;

			var cancelInfo = orderOperations.BeforeFastCancelClosedOrder(closedOrder.BaseOrder, user);
			if (cancelInfo == null)
				return;

			// The authorized user and the cancel info from the steps above are passed into the
			// storno.
			orderOperations.StornoOrder(closedOrder, false, true, LockedObjectsToken, disableRemovingOrderObserving, orderCancelInfo: cancelInfo, authData: user);
		}

		/// <summary>
		/// Plain storno: only the terminal check, then StornoOrder with the screen's current
		/// organization details.
		/// </summary>
		private void Events_OrderStorno(object sender, ModelEventArgs<IClosedOrderInfoModel> e)
		{
			var orderOperations = Controller.Controllers.GetOrderOperations();
			if (!orderOperations.CheckCanStornoOrderOnCurrentTerminal(e.Model.BaseOrder))
				return;

			orderOperations.StornoOrder(e.Model, true, true, LockedObjectsToken, disableRemovingOrderObserving, OrganizationDetails);
		}

		private void Events_PrintVatInvoice(object sender, ModelEventArgs<IClosedOrderBaseModel> e)
		{
			var clodedOrderModel = e.Model;
			// Closed-order models and past-order models take separate paths. Any other model type
			// throws.
			switch (clodedOrderModel)
			{
				case IClosedOrderInfoModel clodedOrderInfoModel:
					{
						// With no cafe session the handler stops silently. It also stops when
						// there is no saved invoice and the terminal may not print one. An order
						// with saved VatInvoiceInfo skips the terminal permission check.
						var cafeSession = Controller.Services.FrontEntities.TryGet<ICafeSession>(clodedOrderInfoModel.CafeSessionId);
						var orderOperations = Controller.Controllers.GetOrderOperations();
						//Если заказ вне смены и еВЗП не активен(чек больше не печатается),либо на текущем устройстве печать чека заблокирована разрешением - то сохраним только его.
						if (cafeSession == null ||
						    (clodedOrderInfoModel.BaseOrder.VatInvoiceInfo == null && !orderOperations.CheckCanPrintVatInvoiceOnCurrentTerminal(clodedOrderInfoModel.BaseOrder)))
						{
							return;
						}
						PrintVatInvoiceIfNeed(clodedOrderInfoModel.BaseOrder, cafeSession);
						break;
					}
				case IPastOrderModel pastOrderModel:
					{
						// Past orders support VAT invoices only when they are deliveries. The
						// delivery entity and its cafe session must both still exist, or a notice
						// is shown.
						if (!pastOrderModel.PastOrder.Delivery)
						{
							Controller.MessageBox.ShowOk(PaymentPageLocalResources.OperationIsNotAvailableForPastOrder, CommonUILocalResources.Attention);
							return;
						}
						var cafeSession = Controller.Services.FrontEntities.TryGet<ICafeSession>(pastOrderModel.PastOrder.CafeSessionId);
						var delivery = Controller.Services.FrontEntities.TryGet<IDeliveryOrderEntity>(pastOrderModel.Id);
						//Если заказ вне смены и еВЗП не активен(чек больше не печатается),либо на текущем устройстве печать чека заблокирована разрешением - то сохраним только его.
						if (delivery == null || cafeSession == null)
						{
							Controller.MessageBox.ShowOk(PaymentPageLocalResources.OperationIsNotAvailableForPastOrder, CommonUILocalResources.Attention);
							return;
						}
						var orderOperations = Controller.Controllers.GetOrderOperations();
						// As for closed orders, a saved VatInvoiceInfo bypasses the terminal
						// permission check.
						if (delivery.VatInvoiceInfo == null && !orderOperations.CheckCanPrintVatInvoiceOnCurrentTerminal(delivery))
						{
							return;
						}
						PrintVatInvoiceIfNeed(delivery, cafeSession);
						break;
					}
				default:
					{
						throw new ArgumentOutOfRangeException("Model");
					}
			}
		}

		private void Events_PrintCashMemo(object sender, ModelEventArgs<IClosedOrderBaseModel> e)
		{
			var clodedOrderModel = e.Model;
			switch (clodedOrderModel)
			{
				case IClosedOrderInfoModel closedOrderInfoModel:
					{
						// MARKETPOS-8520: В случае, если заказ закрывался в обычную смену — используется алгоритм печати пречека как на кассовом ПК при закрытии заказа.
						Controller.Controllers.GetOrderOperations().PrintCashMemo(closedOrderInfoModel);
						break;
					}
				case IPastOrderModel pastOrderModel:
					{
						var cafeSession = Controller.Services.FrontEntities.TryGet<ICafeSession>(pastOrderModel.PastOrderDto.CafeSessionId);

						// A past order that is not a delivery, or whose session is gone, is
						// printed from its DTO. Such an order never has its delivery entity looked
						// up.
						if (!pastOrderModel.PastOrder.Delivery || cafeSession == null)
						{
							Controller.PrintManager.PrintCashMemo(pastOrderModel.PastOrderDto);
							Controller.Services.FrontEvents.FireOrderCashMemoPrinted(pastOrderModel.PastOrderDto, Controller.CurrentUser);
							break;
						}

						// A delivery is printed from its entity with the session, passing 1, when
						// the entity is found; otherwise it is printed from the DTO. Every
						// past-order branch fires the printed event after printing.
						var delivery = Controller.Services.FrontEntities.TryGet<IDeliveryOrderEntity>(e.Model.Id);

						if (delivery == null)
						{
							Controller.PrintManager.PrintCashMemo(pastOrderModel.PastOrderDto);
						}
						else
						{
							Controller.PrintManager.PrintCashMemo(delivery, cafeSession, 1);
						}

						Controller.Services.FrontEvents.FireOrderCashMemoPrinted(pastOrderModel.PastOrderDto, Controller.CurrentUser);
						break;
					}
				default:
					{
						throw new ArgumentOutOfRangeException("Model");
					}
			}
		}

		/// <summary>
		/// Prints a VAT invoice for the order and saves the invoice if it is not saved yet. Three
		/// checks can stop it first: the screen's model has e-invoicing on (throws), the
		/// organization-and-guest requisites mode has no NDS account (notice), or the service says
		/// no invoice is needed (silent).
		/// </summary>
		private void PrintVatInvoiceIfNeed(IBaseOrderEntity order, ICafeSession cafeSession)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (cafeSession == null)
				throw new ArgumentNullException("cafeSession");
			// This checks the screen's model, not the order passed in. On an e-invoice screen
			// every VAT invoice print throws.
			if (model.Case(o => o.IsEInvoiceEnabled, o => o.IsEInvoiceEnabled))
				throw new InvalidOperationException($"Cannot print vat invoice for order {order.ToLogString()} with EInvoice");
			if (Controller.Services.Config.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_AND_GUEST_DETAILS &&
				Controller.Services.Config.CorporatedProps.NdsAccount == null)
			{
				Controller.MessageBox.ShowOk(string.Format(PaymentPageLocalResources.VatInvoiceCanNotPrint, PaymentPageLocalResources.VatInvoiceNotNdsAccount), CommonUILocalResources.Attention);
				return;
			}
			if (!Controller.Services.VatInvoice.IsNeedPrintVatInvoice)
				return;
			// There are three sources for the parameters. Saved invoice info is reused with flag
			// false. The customer search popup is used in organization-and-guest mode. Otherwise
			// the organization popup is shown and a fresh number and time are taken, with flag
			// true.
			VatInvoiceParameters invoiceParameters = null;
			//Так же как на кассовом ПК, при закрытии заказа отображается форма с реквизитами юр. лица(в регионах)
			//и печатается накладная.
			//Если реквизиты уже были введены и накладная сохранена(что возможно, если заказ позже(до 5 дней включительно) был разбит на два)
			if (order.VatInvoiceInfo != null)
			{
				invoiceParameters = new VatInvoiceParameters(
					order,
					order.VatInvoiceInfo.CustomerId,
					order.Number.ToString(),
					order.VatInvoiceInfo.Number,
					order.VatInvoiceInfo.DocumentTime,
					false,
					cafeSession.CashRegisterSerial,
					order.VatInvoiceInfo.IsEInvoice);
			}
			//На основе подхода, используемого при возврате продуктов(AdditionalOperationsController.Events_OnShowReturnProducts)
			else if (Controller.Services.Config.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_AND_GUEST_DETAILS)
			{
				//И по нажатию на кнопку "Печать накладной"(для заказов, от которых этот уже отделился),
				//если реквизиты еще не введены и накладная не сохранена.
				invoiceParameters = Controller.ViewManager.ShowVatCustomerSearchEditPopup(order, order.Number.ToString(), cafeSession, true);
			}
			else
			{
				var organization = Controller.ViewManager.ShowOrganizationDetailsEditPopup(null, true);
				if (organization != null)
				{
					var (invoiceNumber, invoiceTime) = Controller.Services.VatInvoice.GetDocumentNumberAndTime(order.Number, cafeSession);
					invoiceParameters = new VatInvoiceParameters(
						order,
						organization.CustomerId,
						order.Number.ToString(),
						invoiceNumber,
						invoiceTime,
						true,
						cafeSession.CashRegisterSerial,
						false);
				}
			}
			// Null means a popup was cancelled or no organization was chosen, so nothing is saved
			// or printed.
			if (invoiceParameters == null)
				return;
			// Computed once and used both for saving and for printing, so both see the same lines.
			var consolidatedVatInvoiceItems = invoiceParameters.CalculateConsolidatedItems(order, null, null, null, null);
			// Saving happens only on the first print. Later prints find VatInvoiceInfo and reuse
			// it.
			if (order.VatInvoiceInfo == null)
			{
				//зафиксируем наличие реквизитов в заказе, чтобы использовать их при следующей(возможной) печати пречека.
				using (var ordersLocker = order.GetLockSilent(LockedObjectsToken))
				{
					// If the silent lock fails, the method returns before printing, so nothing is
					// printed unsaved.
					if (!ordersLocker.IsSuccessLock)
					return;

					// The last fiscal cheque number is used, or the empty string when the order
					// has no fiscal cheques.
					var lastChequeNumber = order.FiscalChequeNumbers.Any() ? order.FiscalChequeNumbers.Last() : string.Empty;

					Controller.Services.VatInvoice.SaveVatInvoice(
						order.Builder,
						invoiceParameters.Number,
						invoiceParameters.DocumentTime,
						invoiceParameters.CustomerId,
						consolidatedVatInvoiceItems,
						cafeSession.CashRegister.Number,
						cafeSession.Number,
						order.Number,
						lastChequeNumber,
						cafeSession.CashRegisterSerial,
						invoiceParameters.IsEInvoice,
						ordersLocker.LockedObjects);
				}
			}

			// A custom template is used when the configured VAT invoice template text is not
			// blank.
			var isCustomTemplate = !Controller.Services.Config.CafeSetup.Instance.ChequeTemplatesSettings.RazorTemplates.VatInvoice.IsNullOrWhiteSpace();
			Controller.PrintManager.PrintVatInvoiceReport(
				invoiceParameters,
				consolidatedVatInvoiceItems,
				null,
				order,
				cafeSession,
				isCustomTemplate);
		}

		/// <summary>
		/// Prints a VAT invoice for an order of a closed session. It throws unless the Bulgarian
		/// module check passes, then runs the same four-step fast-cancel chain as deleting a closed
		/// order.
		/// </summary>
		private void Events_PrintClosedSessionOrderVatInvoice(object sender, ModelEventArgs<IClosedOrderInfoModel> e)
		{
			if (!Controller.Services.License.IsBulgarianModuleActive(21071101))
				throw new InvalidOperationException("Cannot print VAT invoice: Bulgarian module is not active.");
			var closedOrderInfoModel = e.Model;
			var orderOperations = Controller.Controllers.GetOrderOperations();
			if (!orderOperations.CheckCanStornoOrderOnCurrentTerminal(closedOrderInfoModel.BaseOrder))
				return;

			if (!orderOperations.ConfirmFastCancelOrder(closedOrderInfoModel.BaseOrder, false))
				return;

			var user = orderOperations.CanUserFastCancelOrder(closedOrderInfoModel.BaseOrder, false);
			if (user == null)
				return;

			var cancelInfo = orderOperations.BeforeFastCancelClosedOrder(e.Model.BaseOrder, user);
			if (cancelInfo == null)
				return;

			// An active session with the order's session id is used first. Otherwise a past
			// session with a cash register is looked up by order id. SingleOrDefault throws if two
			// active sessions share the id.
			var cafeSession = Controller.Services.CafeSessions.ActiveCafeSessions.SingleOrDefault(s => s.Id == e.Model.CafeSessionId) ??
							Controller.Controllers.GetOrderOperations().TryGetPastCafeSessionWithCashRegister(e.Model.BaseOrder.Id);
				if (cafeSession == null)
					return;

			// Organization details come from the e-invoice flow. A cancel there stops the print.
			var organizationInfo = GetEInvoiceOrganizationDetails();
			if (organizationInfo == null)
				return;

			orderOperations.TryPrintVatInvoiceForClosedSessionOrder(closedOrderInfoModel, cafeSession, organizationInfo, LockedObjectsToken);
		}

		private void Events_ChangePaymentType(object sender, ModelEventArgs<IClosedOrderBaseModel> e)
		{
			// IPastOrderModel is tested first, so a model that implements both interfaces takes
			// the past-order path.
			switch (e.Model)
			{
				case IPastOrderModel pastOrder:
					ChangePaymentType(pastOrder);
					break;
				case IClosedOrderInfoModel closedOrder:
					ChangePaymentType(closedOrder);
					break;
				default:
					throw new NotSupportedException($"Type {e.Model.GetType()} is not supported");
			}
		}

		/// <summary>
		/// Past-order path: after the storno check and a session check, the user picks one type not
		/// already used by the order. The order operations then carry out the change; a
		/// BrarovoException from them is shown as an error.
		/// </summary>
		private void ChangePaymentType(IPastOrderModel pastOrder)
		{
			// An order of a closed session gets one new payment type: its storno in that session
			// and a new order with the chosen type.
			var orderOperations = Controller.Controllers.GetOrderOperations();
			if (!orderOperations.CheckCanStornoPastOrder(pastOrder.PastOrder))
				return;

			var cafeSession = Controller.Services.FrontEntities.TryGet<ICafeSession>(pastOrder.PastOrder.CafeSessionId);
			if (cafeSession == null)
			{
				Controller.MessageBox.ShowOk(PaymentPageLocalResources.OperationIsNotAvailableForPastOrder, CommonUILocalResources.Attention);
				return;
			}

			// Types already on the order are excluded. For example, a past order paid only by cash
			// never offers cash again.
			var usedPaymentTypes = pastOrder.Payments.Select(p => p.PaymentType).ToList();
			var availablePaymentTypes = Controller.Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
				.Where(type => !usedPaymentTypes.Contains(type))
				.Where(type => Controller.Services.Payment.IsEnabled(type))
				.Where(type => type.IsAvailableForSelection())
				.ToList();
			if (availablePaymentTypes.Count == 0)
			{
				Controller.MessageBox.ShowError(CommonLocalResources.SimplePaymentTypeNotFound);
				return;
			}

			var newPaymentType = Controller.ViewManager.ChoosePaymentType(availablePaymentTypes);
			if (newPaymentType == null)
				return;

			try
			{
				orderOperations.TryChangePaymentTypeInClosedSession(pastOrder, newPaymentType, cafeSession);
			}
			catch (BrarovoException exception)
			{
				Controller.MessageBox.ShowError(string.Format(CurrentOrdersLocalResources.FailedToChangeOrderPaymentTypeFormat, exception.Message));
			}
		}

		/// <summary>
		/// Closed-order path. It runs under the order lock and navigates only after a successful
		/// change.
		/// </summary>
		private void ChangePaymentType(IClosedOrderInfoModel closedOrder)
		{
			using (var ordersLocker = closedOrder.BaseOrder.GetLock(LockedObjectsToken))
			{
				if (!ordersLocker.IsSuccessLock)
					return;
				
				// если множественное изменение типа оплаты не включено, в заказе должна быть ровно одна оплата
				var isChangeClosedOrderMultiplePaymentsAllowed = Controller.Services.License.IsModulePresent(21106001);
				// The payment-count rule applies only when the module is absent. For example, an
				// order with two payments then gets a warning instead of a type choice.
				if (!isChangeClosedOrderMultiplePaymentsAllowed && closedOrder.BaseOrder.GetPaymentItems().Count() != 1)
				{
					Controller.MessageBox.ShowWarning(CurrentOrdersLocalResources.CannotChangeOrderPaymentType);
					return;
				}

				// Despite its name, this holds the boolean result of the terminal storno check.
				var currentPaymentTypes = Controller.Controllers.GetOrderOperations().CheckCanStornoOrderOnCurrentTerminal(closedOrder.BaseOrder);
				if (!currentPaymentTypes)
					return;

				var prepays = closedOrder.BaseOrder.GetPrepayItems().ToList();
				var hasPrepay = prepays.Count > 0;

				// With prepayments, every prepay type must be combinable. The warning names the
				// first one that is not.
				if (hasPrepay && prepays.FirstOrDefault(item => !item.Type.Combinable) is var payment && payment != null)
				{
					Controller.MessageBox.ShowWarning(string.Format(CashServerLocalResources.PaymentItemUncombinableTypesErrorTemplate, payment.Type));
					return;
				}

				// An active session is preferred. A closed session is only used through the
				// past-session lookup when the Bulgarian module check passes.
				var cafeSession = Controller.Services.CafeSessions.ActiveCafeSessions.SingleOrDefault(s => s.Id == closedOrder.CafeSessionId);
				if (cafeSession == null)
				{
					if (!Controller.Services.License.IsBulgarianModuleActive(21071101))
					{
						Controller.MessageBox.ShowError(AdditionalOperationsLocalResources.CafeSessionIsClosed);
						return;
					}
					cafeSession = Controller.Controllers.GetOrderOperations().TryGetPastCafeSessionWithCashRegister(closedOrder.BaseOrder.Id);
					if (cafeSession == null)
						return;
				}

				// The register's session must be usable for the whole change. A null result is
				// reported as a closed session.
				using (var cashRegisterSession = Controller.Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
				{
					if (cashRegisterSession == null)
					{
						Controller.MessageBox.ShowError(AdditionalOperationsLocalResources.CafeSessionIsClosed);
						return;
					}

					// True when the register driver is of the type tested here, or when storno on
					// the register is disabled. It restricts the choice below and is passed to
					// TryChangePaymentType.
					var needHideOnCashRegister = cafeSession.CashRegister.Driver is PosnetThermalDriver ||
									!Controller.Services.Config.CanStornoOnCashRegister;

					// BaseType of each existing payment, used both for exclusion and for the
					// cheque-printing rules.
					var usedPaymentTypes = closedOrder.BaseOrder.GetPaymentItems().Select(p => p.BaseType).ToList();

					// Блюда в категориях с ограниченным набором типов оплат считаются несовместимыми с типом оплаты и не могут быть пречеком.
					// Но в пречеке категорию не определить, поэтому такой заказ вызывает ошибку.
					var categories = closedOrder.BaseOrder.Items.WithIncludedChildren().Select(i => i.Category).Distinct().ToList();

					// Used types are excluded only in single-payment mode. On an OFD register
					// whose order has a cheque-printing payment, only cheque-printing types
					// remain. Combinable types are required when prepays exist. In hide mode the
					// new type must match the PrintCheque value of every used type; for example, a
					// cheque-printing original excludes all non-printing types.
					var availablePaymentTypes = Controller.Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
						.Where(type => !usedPaymentTypes.Contains(type) || isChangeClosedOrderMultiplePaymentsAllowed)
						.Where(type => Controller.Services.Payment.IsEnabled(type))
						.Where(type => type.IsAvailableForSelection())
						.Where(type => !cafeSession.CashRegister.IsOfdSupported || !usedPaymentTypes.Any(t => t.PrintCheque) || type.PrintCheque)
						.Where(type => type.IsPayOnWaiterAllowed(true)) //MARKETPOS-8689. Способ оплаты недоступен для выбора на клиенте, если в операционной системе доступна опция "Не учитывать на кассе"
						.Where(type => !hasPrepay || type.Combinable)
						.Where(type => !needHideOnCashRegister || usedPaymentTypes.All(t => t.PrintCheque == type.PrintCheque))
						.ToList();

					if (availablePaymentTypes.Count == 0)
					{
						Controller.MessageBox.ShowError(string.Format(CommonLocalResources.SimplePaymentTypeNotFound));
						return;
					}

					// Each entry pairs a payment type with the sum it is to cover.
					List<(IPaymentType Type, decimal Sum)> newTypesAndPrices = new List<(IPaymentType, decimal)>();
					
					// выбор одного типа оплаты без возможности указать сумму
					if (!isChangeClosedOrderMultiplePaymentsAllowed)
					{
						IPaymentType newPaymentType = Controller.ViewManager.ChoosePaymentType(availablePaymentTypes);
						if (newPaymentType == null)
							return;
						
						// In single mode the one new type covers the result sum minus prepayments.
						// For example, a result sum of 1000 with a prepay of 200 gives 800.
						decimal orderTotal = Controller.Services.Orders.GetResultSum(closedOrder.BaseOrder) - closedOrder.BaseOrder.GetPrepaySum();
						newTypesAndPrices.Add((newPaymentType, orderTotal));
					}
					else
					{
						// Multiple-payment mode refuses orders that have any payment with currency
						// info.
						if (closedOrder.BaseOrder.GetPaymentItems().Any(i => i.CurrencyInfo != null))
						{
							Controller.MessageBox.ShowWarning(CurrentOrdersLocalResources.CannotChangeOrderPaymentType);
							return;
						}
						// показываем попап для выбора типа оплат и сумм
						var selectedPaymentTypes = Controller.ViewManager.ShowSelectPaymentsPopup(closedOrder.BaseOrder, availablePaymentTypes);
						// A cancelled popup gives null, which the check below treats like an empty
						// choice.
						newTypesAndPrices = selectedPaymentTypes?.ToList();
					}
					
					if (newTypesAndPrices is null || newTypesAndPrices.Count == 0)
					{
						return;
					}

					// Fixed discounts of the order are gathered once. Each chosen type is checked
					// against them, and the first incompatible pair stops the change with both
					// names shown.
					var discountTypes = Controller.Services.Discounts.ApplyOrGetFixedDiscounts(closedOrder.BaseOrder).ToList();

					foreach (var (type, _) in newTypesAndPrices)
					{
						var incompatibleType = Controller.Services.Discounts.TryGetIncompatibleDiscountType(discountTypes, type);
						if (incompatibleType != null)
						{
							Controller.MessageBox.ShowError(
								String.Format(CommonUILocalResources.PaymentTypeAndDiscountAreIncompatible,
											  type.Name,
											  incompatibleType.Name));
							return;
						}
					}

					// Fails if any chosen type is incompatible with any category among the order's
					// items.
					if (newTypesAndPrices.Select(p => p.Type).Any(type => categories.Any(c => type.IsIncompatibleWithCategory(c))))
					{
						Controller.MessageBox.ShowError(CommonLocalResources.SelectedPaymentTypeIsIncompatibleWithCategory);
						return;
					}

					//Проверка "Разрешения"
					var authData = Controller.MessageBox.ShowCheckPermissions(new[] { Permission.CAN_STORN_CLOSED_ORDERS, Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL }, false);
					if (authData == null)
						return;

					try
					{
						var orderOperations = Controller.Controllers.GetOrderOperations();
						using (disableRemovingOrderObserving())
						{
							// The change runs with removal observing suspended and uses the order
							// lock's objects. A false result leaves the screen without navigating.
							if (!orderOperations.TryChangePaymentType(closedOrder, newTypesAndPrices, cafeSession, needHideOnCashRegister, ordersLocker.LockedObjects))
								return;
						}
					}
					catch (BrarovoException exception)
					{
						Controller.MessageBox.ShowError(string.Format(CurrentOrdersLocalResources.FailedToChangeOrderPaymentTypeFormat, exception.Message));
						return;
					}
				}
			}

			// Reached only after a successful change, once the register session and order lock are
			// released. Every early return skips it.
			NavigateToChangedPaymentTypeScreen(closedOrder.IsDeliveryOrder);
		}

		/// <summary>
		/// Rebuilds the screen after a payment-type change. A delivery opens its single non-deleted
		/// delivery order. Otherwise the last entry of the current closed orders is opened.
		/// </summary>
		private void NavigateToChangedPaymentTypeScreen(bool isDelivery)
		{
			if (isDelivery)
			{
				// The closed-order side yields Guid.Empty, so a delivery flag on a non-delivery
				// screen throws here.
				var deliveryId = model.Case(_ => Guid.Empty, o => o.Delivery.BaseDelivery.Id);
				if (deliveryId == Guid.Empty)
					throw new ArgumentNullException("deliveryId");

				// SingleOrDefault throws if more than one non-deleted order exists for the
				// delivery. Finding none throws below.
				var newDeliveryOrder = Controller.Services.FrontEntities.GetAll<IDeliveryOrderEntity>()
					.Where(d => d.Delivery.Id == deliveryId && d.Status != OrderStatus.DELETED).SingleOrDefault();
				if (newDeliveryOrder == null)
					throw new ArgumentNullException("newDeliveryOrder");
				Controller.ViewManager.NavigateToDeliveryEdit(newDeliveryOrder, newDeliveryOrder.Delivery.GetCustomer(), false, LockedObjectsToken);
			}
			else
			{
				var closedOrders = Controller.ModelFactory.AllOrders.CurrentClosedOrders;
				if (closedOrders.Count == 0)
					throw new InvalidOperationException();
				Controller.ViewManager.NavigateToClosedOrderDetails(closedOrders[closedOrders.Count - 1], false, true);
			}
		}

		/// <summary>
		/// Acts only in FILL_ON_ORGANIZATION_DETAILS mode. The current details' customer seeds the
		/// edit popup; when the Bulgarian module check passes, the e-invoice flow is used instead.
		/// </summary>
		private void Events_OnOrganizationDetailsEditForClosedOrderDetailsClick(object sender, RoutedEventArgs args)
		{
			if (Controller.Services.Config.CafeSetup.Instance.InputRequisitesType != InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS)
				return;

			var customer = OrganizationDetails == null
				? null
				: ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(OrganizationDetails.CustomerId);

			var result = Controller.Services.License.IsBulgarianModuleActive(21071101)
				? GetEInvoiceOrganizationDetails()
				: Controller.ViewManager.ShowOrganizationDetailsEditPopup(customer, true);

			// A null result, meaning cancel, leaves the existing details unchanged. Either side of
			// the model receives the new value.
			if (result != null)
			{
				model.Case(
					o => o.OrganizationDetailsInfo = result,
					o => o.OrganizationDetailsInfo = result);
			}
		}

		private void Events_ShowReturnProductsWithClosedOrder(object sender, ModelEventArgs<IClosedOrderBaseModel> e)
		{
			// Without a cash register from AdditionalOperationsController the return screen is not
			// opened.
			ICashRegister cashRegister = AdditionalOperationsController.GetCashRegister(true);
			if (cashRegister == null)
				return;

			Controller.ViewManager.NavigateToReturnProducts(cashRegister, e.Model);
		}

		private void Events_PartialOrderStorno(object sender, ModelEventArgs<IClosedOrderBaseModel> e)
		{
			// This local variable hides the model field inside the method.
			var model = e.Model;
			if (model == null)
				throw new InvalidOperationException();

			switch (e.Model)
			{
				case IClosedOrderInfoModel closedOrder:
					if (!Controller.Controllers.GetOrderOperations().CheckCanStornoOrderOnCurrentTerminal(closedOrder.BaseOrder))
						return;
					// Return products opens asynchronously through the shared event, which this
					// controller also handles in Events_ShowReturnProductsWithClosedOrder.
					UiDispatcher.ExecuteAsync(() => Events.OnShowReturnProductsWithClosedOrder(null, closedOrder));
					break;
				case IPastOrderModel pastOrder:
					// Past orders with any prepayment are refused when the regional prepaid-return
					// feature is allowed. Otherwise the past-order storno check decides.
					if (pastOrder.Payments.Any(p => p.IsPrepay) && Controller.Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.PREPAID_ORDERS_RETURN_SPECIFICS))
					{
						Controller.MessageBox.ShowWarning(PastOrdersLocalResources.PastOrdersWithPrepayWarning);
						return;
					}

					if (!Controller.Controllers.GetOrderOperations().CheckCanStornoPastOrder(pastOrder.PastOrder))
						return;
					UiDispatcher.ExecuteAsync(() => Events.OnShowReturnProductsWithClosedOrder(null, pastOrder));
					break;
				default:
					throw new ArgumentOutOfRangeException("order");
			}
		}

		/// <summary>
		/// Shows the order's first customer read-only. It does nothing without a base order or
		/// without customers, and uses Get rather than TryGet for the lookup.
		/// </summary>
		private void Events_ShowCustomerInfo(object sender, EventArgs e)
		{
			if (baseOrder == null)
				return;

			if (!baseOrder.CustomerIds.Any())
				return;

			var customerId = baseOrder.CustomerIds.First();

			ICustomerEntity customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(customerId);

			Controller.ViewManager.ShowCustomerReadOnlyInfoPopup(customer, Permission.CAN_VIEW_CLOSED_ORDERS_GUEST_INFO, baseOrder.CreateBuilder(), false);
		}

		/// <summary>
		/// Получает информацию об организации для е-ВЗП.
		/// </summary>
		/// <returns>Если пользователь не нажал кнопку "Распечатать е-ВЗП", то null. Иначе информация об организации.
		/// Если у выбранной организации плохие контактные данные (телефон или email), то организация переносится в локальную базу.</returns>
		private OrganizationDetailsInfo GetEInvoiceOrganizationDetails()
		{
			// The second value is false for an existing organization. The popup then opens with
			// isExistingCompany set, and a cancel button is offered only when the screen already
			// has details.
			var (customer, newOrSelected) = Controller.Controllers.GetCustomersOperations().SearchOrGetNewOrganizationForEInvoiceWithResult();
			if (customer is null)
				return null;

			//отображение формы тут нужно только для заплонения реквизитов, которые не заполнены. кассирум запрещено редактировать имеющиеся реквизиты
			var result = Controller.ViewManager.ShowEInvoiceEditPopup(customer, canShowCustomersButton: true, canShowCancelEinvoiceButton: OrganizationDetails != null, defaultPrintReceiptCheque: false, isExistingCompany: !newOrSelected);
			return result?.OrganizationDetailsInfo;
		}

		/// <summary>
		/// Действие, которое следует выполнить для плагинной пользовательской кнопки
		/// </summary>
		/// <param name="onClick">Описание действия</param>
		private void PluginButtonClickHandler(Func<(IBaseOrderEntity BaseOrder, ICashRegister CashRegister), Action<string>, IScreenToNavigate> onClick)
		{
			if (onClick == null)
				throw new ArgumentNullException("onClick");

			var order = model.Case(o => ((IClosedOrderInfoModel)o.Order).BaseOrder,
								_ => null);
			if(order == null)
				return;

			var cafeSession = Controller.Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
			if (cafeSession == null)
			{
				if (!Controller.Services.License.IsBulgarianModuleActive(21071101))
					return;
				cafeSession = Controller.Controllers.GetOrderOperations().TryGetPastCafeSessionWithCashRegister(order.Id);
				if (cafeSession == null)
					return;
			}

			IScreenToNavigate screenToNavigate = null;
			try
			{ 
				// The plugin action runs behind a progress bar and can update its message through
				// the callback. It receives the order and the session's cash register.
				screenToNavigate = Controller.ViewManager.ExecuteWithProgressBar(
					changeMessage => onClick.Invoke((order, cafeSession.CashRegister), changeMessage),
					AdditionalOperationsLocalResources.PerformPluginAction,
					false);
			}
			catch (SilentBrarovoException)
			{ }
			catch (BrarovoException exception)
			{
				Controller.MessageBox.ShowError(exception.Message);
			}

			Controller.ViewManager.TryNavigateTo(screenToNavigate);
		}

		/// <summary>
		/// Действие, которое следует выполнить для плагинной пользовательской кнопки для пречека
		/// </summary>
		/// <param name="onClick">Описние действия</param>
		private void PastOrderPluginButtonClickHandler(Func<(PastOrder PastOrder, OrganizationDetailsInfo OrganizationInfo), Action<string>, IScreenToNavigate> onClick)
		{
			if (onClick == null)
				throw new ArgumentNullException("onClick");

			var modelOfTheOrder = model.Case(o => o.Order, _ => null);
			var pastOrder = modelOfTheOrder as IPastOrderModel;
			if (pastOrder == null)
				throw new InvalidOperationException();

			IScreenToNavigate screenToNavigate = null;
			try
			{
				OrganizationDetailsInfo organizationInfo = null;
				// When the Bulgarian module check passes, organization info must be chosen first.
				// A cancel returns from inside the try, so nothing is navigated.
				if (Controller.Services.License.IsBulgarianModuleActive(21071101))
				{
					organizationInfo = GetEInvoiceOrganizationDetails();
					if (organizationInfo == null)
						return;
				}

				// The plugin receives the past order and the organization info, which is null when
				// no e-invoice step ran.
				screenToNavigate = Controller.ViewManager.ExecuteWithProgressBar(
					changeMessage => onClick.Invoke((pastOrder.PastOrder, organizationInfo), changeMessage),
					AdditionalOperationsLocalResources.PerformPluginAction,
					false);
			}
			catch (SilentBrarovoException)
			{ }
			catch (BrarovoException exception)
			{
				Controller.MessageBox.ShowError(exception.Message);
			}

			Controller.ViewManager.TryNavigateTo(screenToNavigate);
		}

		//Перейти на экран последнего закрытого заказа
		private void GoToLastClosedOrderDetails()
		{
			// Opens the last entry of the current closed orders and throws when that list is
			// empty, as in the non-delivery branch of NavigateToChangedPaymentTypeScreen.
			var closedOrders = Controller.ModelFactory.AllOrders.CurrentClosedOrders;
			if (closedOrders.Count == 0)
				throw new InvalidOperationException();

			Controller.ViewManager.NavigateToClosedOrderDetails(closedOrders[closedOrders.Count - 1], false, true);
		}

		private void NavigateToCurrentClosedOrderDetails(IBaseOrderEntity baseOrder)
		{
			// Adds or refreshes the order's model in the closed-orders list before opening it, so
			// the screen shows the replaced entity.
			var closedOrderModel = Controller.ModelFactory.AllOrders.AddOrUpdateClosedOrder(baseOrder);
			Controller.ViewManager.NavigateToClosedOrderDetails(closedOrderModel, false, false);
		}
	}
}
