/*
 * Handles numpad input and switching of the current payment type on the payment screen.
 * SetCurrentPaymentType checks the type, reuses or creates a payment item, drops an empty previous
 * item, applies the type's discount, and passes external plugin items to
 * ApplyOrderEditFromExternalPaymentPlugin. It then saves and selects the item, possibly filling in
 * the exact sum. Numpad edits reach the model through OnNumpadChanged. The shared
 * skipPaymentScreenUpdated flag is raised only while the current item is assigned, so
 * OnNumpadChanged does not send its own screen-updated notification during that step.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;

using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.Commands;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Ui;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderManagement;
using IxteMex.Common.Ui.MvcFramework.Views;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Assemblies;
using IxteMex.Common.Ui.Backdoor.CashServices.AdaptedData;
using IxteMex.Common.Ui.MvcFramework.Attributes;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ConfigurationData.OrderTypes;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.External;
using Brarovo.CashServer.Services.Data.Orders.Menu;
using Brarovo.CashServer.Services.Data.Orders.Tags;
using Brarovo.CashServer.Services.Data.Orders.Users;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Audit;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Invoices;
using Brarovo.CashServer.Services.CardInstallation;
using IxteMex.Api;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Plugins;
using IxteMex.Api.Data.View;
using IxteMex.Common.Api;
using IxteMex.Controllers.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using Brarovo.CashServer.Services.Data.Processors;
using System.Reactive;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data.Management;
using IxteMex.Common.Ui.MvcFramework.ModelBases;
using BaseBonusItem = Brarovo.CashServer.Services.Data.BaseBonusItem;
using Brarovo.CashServer.Services.Data.ConfigurationData.PaymentTypes;
using TValue = System.Double;


namespace IxteMex.Controllers
{
	internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController
	{
		/// <summary>
		/// Метод, вызываемый при добавлении PaymentItem, полученного внешним (лежащим в PrePay'е) плагином.
		/// </summary>
		private void ApplyOrderEditFromExternalPaymentPlugin(IExternalPaymentItem externalPaymentItem)
		{
			// A null item is a precondition failure and throws before any state is touched.
			if (externalPaymentItem == null)
				throw new ArgumentNullException(nameof(externalPaymentItem));

			// The default register is replaced by the order type's register only when the group
			// allows the ORDER_TYPE override and the order has a type.
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && model.Order.OrderType != null)
				cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(model.Order.OrderType);

			var activeSession = Services.CurrentUser.ActiveSession;
			// With no active session the method returns before saving, so nothing is sent to the
			// plugin.
			if (activeSession == null)
				return;
			// The save and flush run before GetOrder, so the order handed to the plugin should
			// include the screen's pending edits.
			model.Save(LockedObjectsToken);
			model.DelayedSaver.FlushUnsavedChanges();

			try
			{
				var order = GetOrder();

				// The plugin runs under a progress bar, and changeMessage lets it change the bar's
				// text while it works.
				ViewManager.ExecuteWithProgressBar(
					changeMessage =>
					{
						Services.ApiExtensions.OnPaymentAdded(order, LockedObjectsToken, externalPaymentItem,
							externalPaymentItem.PaymentSystem.Name, cashRegister, activeSession.User, changeMessage);
					},
					PrepayLocalResources.ExternalApiPaymentItemCollectingDataProgressBarMessage,
					false);
			}
			catch (SilentBrarovoException) { }
			catch (BrarovoException exc)
			{
				// A silent exception is swallowed, while any other BrarovoException is shown as an
				// error; in both cases execution continues below.
				MessageBox.ShowError(exc.Message);
			}

			// Prices are invalidated and the model is rebuilt from a fresh order even when the
			// plugin failed, because the plugin may have changed the order.
			model.InvalidateOrderPrices();
			ModelUpdate(GetOrder());
		}

		protected override void DisposeCore()
		{
			base.DisposeCore();

			cardSubscription.Dispose();

			// Unsubscribing keeps the numpad and payment-action services from calling back into a
			// disposed controller.
			model.SumNumpadState.ValueChanged -= OnNumpadChanged;
			Services.PaymentActions.OnBonusItemAdded -= PaymentActionService_OnBonusItemAdded;
			Services.PaymentActions.OnBonusItemRemoved -= PaymentActionService_OnBonusItemRemoved;
			Services.PaymentActions.OnPaymentItemAdded -= PaymentActionService_OnNewPaymentItemAdded;
		}

		private void ClearGuestsDiscounts()
		{
			// Guest discounts are cleared only for orders that are still NEW.
			if (model.OrderBuilder.Status == OrderStatus.NEW)
				model.OrderBuilder.ClearGuestDiscountsIfNeedAndSave(LockedObjectsToken);
		}

		private void OnNumpadChanged(object sender, EventArgs args)
		{
			// No work is done when the numpad already equals the current currency sum and the
			// selected type matches the current item's type. When both types are null, they also
			// count as equal.
			if (model.SumNumpadState.DecimalValue == model.CurrentCurrencySum
				&& model.CurrentPaymentTypeAndCurrency?.PaymentType == model.CurrentPaymentItem?.Type)
			{
				return;
			}

			// The model is saved, and the screen notified, only when ModelSetCurrentSum reports
			// that the sum was applied.
			if (ModelSetCurrentSum(model.SumNumpadState.DecimalValue))
			{
				model.Save(LockedObjectsToken);
				if (!skipPaymentScreenUpdated)
				{
					NotifyPaymentScreenUpdated();
				}
			}
		}

		private void OnExactSumClick()
		{
			// Split items and an empty selection are left alone.
			if (model.CurrentPaymentItem == null || model.CurrentPaymentItem.Kind == PaymentKind.SplitItem)
				return;

			// Example: in a multi-order payment where this order's remaining sum is 0, the total
			// remaining sum is 50, and the item is cash, the exact sum is set with equal change
			// preferred.
			var isEquallyChangePreferred =
				model.IsMultipleOrdersPayment
				&& model.RemainingSum == 0
				&& model.TotalRemainingSum != 0
				&& model.CurrentPaymentItem.Type.IsCash();

			if (ModelSetExactSum(isEquallyChangePreferred))
			{
				model.Save(LockedObjectsToken);
			}
		}

		private bool CheckNotFinishedPaymentTransactions(IPaymentType paymentType)
		{
			// Switching is allowed when nothing is selected, the type is unchanged, the current
			// type is combinable, or no item needs processing to remove; otherwise an error is
			// shown and false is returned.
			if (model.CurrentPaymentItem == null
				|| model.CurrentPaymentItem.Type == paymentType
				|| model.CurrentPaymentItem.Type.Combinable
				|| !model.Order.GetPaymentItems().Any(item => item.NeedProcessToRemove()))
			{
				return true;
			}

			MessageBox.ShowError(PaymentPageLocalResources.TransactionOperationError);
			return false;
		}

		private void SetCurrentPaymentType(IPaymentType paymentType, IAdditionalCurrency? additionalCurrency, ILockedObjectsToken token, bool notifyPaymentScreenUpdated)
		{
			if (!CanSetPaymentType(paymentType, additionalCurrency, token))
				return;

			var paymentItemModel = model.GetPaymentItemFiltered(paymentType, additionalCurrency);
			// Picking the item that is already current changes nothing.
			if (model.CurrentPaymentItem != null && model.CurrentPaymentItem == paymentItemModel)
			{
				return;
			}

			// Null when no split is active.
			var selectedInvoiceGuestId = model.CurrentSplitInfo?.SelectedItem.Guest.Id;
			model.InvalidateOrderPrices();

			if (paymentItemModel != null
				&& (paymentItemModel.Type.IsMultipleItemsSupported() || (model.CurrentSplitInfo != null && paymentItemModel.Item.GuestId != selectedInvoiceGuestId && !paymentItemModel.Item.IsAuthorizedBraratroCard51Payment())))
			{
				// Бывают три случая, в которых используем пэймент без того, чтобы рекваерить новый: 
				// 1. Платежная система не поддерживает множественные платежи, и остаток равен нулю (нам нужно удалить старый, и поставить новый)
				// 2. Платежная система не поддерживает множественные платежи, и остаток не равен нулю (предполагается доплата)
				// 3. Если мы создаем оплату по чеку, то выбор существующей по совпадению группы является ошибкой (дубликат пейментов на гостей)
				// 
				// Иначе просто используем старый пэймент
				
				paymentItemModel = null;
			}

			var paymentItem = paymentItemModel?.Item;

			// A new item is created only when no reusable one is left; if creation fails, the
			// switch is abandoned.
			if (paymentItem == null && !TryInitPaymentItem(model.OrderBuilder, paymentType, additionalCurrency, selectedInvoiceGuestId, out paymentItem))
				return;

			// A previous non-split item with a zero sum is removed so that empty payments do not
			// accumulate.
			if (model.CurrentPaymentItem != null
				&& model.CurrentPaymentItem.Kind != PaymentKind.SplitItem
				&& model.CurrentPaymentItem.Sum == 0)
			{
				paymentOperationsController.RemovePaymentItemWithoutChecks(model, model.CurrentPaymentItem.Item);
			}

			SetPaymentTypeDiscount(model.OrderBuilder, paymentType);

			if (paymentItem is IExternalPaymentItem externalPaymentItem)
			{
				ApplyOrderEditFromExternalPaymentPlugin(externalPaymentItem);
			}

			// The model is refreshed without raising the screen-updated notification, and it is
			// saved before the new item is selected.
			ModelUpdateWithDisabledPaymentScreenUpdated();
			model.Save(LockedObjectsToken);

			skipPaymentScreenUpdated = true;
			// Selection is matched by item Id; SingleOrDefault gives null when the item is not in
			// the refreshed list.
			model.CurrentPaymentItem = model.PaymentItems.SingleOrDefault(p => p.Item.Id == paymentItem.Id);
			skipPaymentScreenUpdated = false;

			// Types that require an exact sum, or that are not combinable, get the exact sum
			// filled in automatically while the item's sum is still zero.
			if (model.CurrentPaymentItem != null
				&& (model.CurrentPaymentItem.Type.SetExactSum || !model.CurrentPaymentItem.Type.Combinable)
				&& model.CurrentPaymentItem.Sum == 0)
			{
				OnExactSumClick();
			}

			if (notifyPaymentScreenUpdated)
			{
				NotifyPaymentScreenUpdated();
			}
		}


		/// <summary>
		/// Метод оповещения внешних плагинов, что пытаются повлиять на оплату, перед её добавлением.
		/// </summary>
		/// <param name="paymentItem"> PaymentItem, который был или создан контроллером, или удалён с экрана при взаимодействии с интерфейсом. </param>
		/// <param name="order"> Заказ, в который добавляется пейментайтем (опционально). </param>
		/// <returns> Признак того, что внешний обработчик передал ошибки. </returns>
		private static bool NotifyBeforePaymentAddedHasErrors(IPaymentItem paymentItem, IBaseOrder? order)
		{
			var hasErrors = false;

			// With no registered handlers, no progress bar is shown and the result is false.
			if (Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers)
			{
				ViewManager.ExecuteWithProgressBar(
					changeMessage =>
					{
						var errors = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(paymentItem, order, changeMessage);
						// Any returned error counts as a failure, even a single one.
						hasErrors = errors.Count > 0;
					},
					AdditionalOperationsLocalResources.PerformPluginAction,
					false);
			}

			return hasErrors;
		}
	}
}
