/*
 * Handles what the operator does to a delivery being edited: marking it packed, checks before
 * printing or payment, confirming and unconfirming, editing the customer's black-list status,
 * phone and extra data, deleting order items, flagging a problem and picking an address. Printing,
 * preliminary payment and bill printing run a shared chain of checks: black-list warning,
 * CheckDeliveryRestrictions, ProcessCheckConditionResult, HandleAutoAdditionAndDeliveryCost and
 * the time update. The chain stops at the first step that declines, before anything is saved. Init
 * prepares the order model and refreshes BraratroCard51 discount data. The IsDirty handlers record
 * which edit mode a new delivery should open in.
 */
namespace IxteMex.Controllers
{
	using System;
	using System.Linq;
	using System.Windows;

	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Cooking;
	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.Data;
	using Brarovo.Framework.Attributes.JetBrains;
	using Brarovo.Framework.Common;
	using IxteMex.Common;
	using IxteMex.Common.Ui.Core.Collections;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
	using IxteMex.Controllers.Core;
	using IxteMex.Controllers.Interfaces;
	using IxteMex.Localization.Resources;

	using Controller = IxteMex.Controllers.Core.Controller;
	using Brarovo.Framework.Common.DependencyPropertyWrappers;
	using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
	using global::Brarovo.CashServer.Services.Extensions;

	/// <summary>
	/// Контроллер редактирования доставки
	/// </summary>
	internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController, IDisposable
	{
		/// <summary>
		/// Gives every cooking item that is not deleted and not yet packed the same timestamp, then
		/// stamps the delivery and saves once. ToList fixes the set of items before SetPackedTime
		/// changes the PackedTime that the filter reads.
		/// </summary>
		private void ProcessPackedDeliveryOrder(DateTime now)
		{
			Log.Info("Marking order as packed for delivery order " + delivery.Builder.ToLogString() + ".");
			// помечаем все блюда как "Собраны"

			foreach (var item in delivery.Builder.Items.OfType<ICookingOrderItemBuilder>()
				.Where(item => !item.PackedTime.HasValue && !item.IsDeleted()).ToList())
			{
				// Only kitchen items raise the front status event; items from other cooking places
				// just get the packed time.
				if (item.CookingPlace.IsKitchen)
				{
					Controller.Services.FrontEvents.FireStatusChangedToNext(delivery.Builder, item, KitchenDisplayLocalResources.ProcessingStatusPackedName);
				}
				Controller.Services.Orders.SetPackedTime(item, now);
			}
			delivery.PackedTime = now;
			// Marks the model dirty before SaveChanges so that the new PackedTime is part of the
			// saved state.
			delivery.SetDirty(true);
			SaveChanges();
			Log.Info("Order " + delivery.Builder.ToLogString() + " was marked packed.");
		}

		/// <summary>
		/// Проверяем перед печатью.
		/// Ограничения проверяются в любом случае.
		/// </summary>
		private bool CheckDeliveryBeforePrint()
		{
			// The black-list warning comes first, so for a declined customer no restriction check
			// and no automatic additions run.
			if (!CheckAndShowWarningIfCustomerInBlackList())
			{
				return false;
			}
			Log.Info("Calling delivery restrictions check.");
			var result = CheckDeliveryRestrictions(true);
			// A null result means the restriction check did not finish, so printing is refused.
			if (result == null)
			{
				return false;
			}
			if (!ProcessCheckConditionResult(result))
			{
				return false;
			}
			if (!CheckDeliveryDelayPredictionAndShowMessageIfNeeded(result.DeliveryDurationInMinutes))
			{
				return false;
			}
			// This helper and UpdateTimeAfterDeliveryRestrictionsCheck return true when the action
			// must stop, the opposite of the checks above.
			if (HandleAutoAdditionAndDeliveryCost(result))
			{
				return false;
			}

			if (UpdateTimeAfterDeliveryRestrictionsCheck(result.DeliveryDurationInMinutes))
			{
				return false;
			}

			// Recomputes confirmation first. If the delivery is still Unconfirmed afterwards,
			// printing is blocked and the message shows the allowed confirmation interval.
			UpdateDeliveryConfirmation(false);
			if (delivery.Status == DeliveryStatus.Unconfirmed)
			{
				var confirmationSettings = delivery.DeliveryConfirmationSettings;
				var message = string.Format(
					BrdLocalResources.DeliveryShouldBeConfirmedBeforeActionFormat,
					confirmationSettings.ConfirmAllowedIntervalDuration.TimeSpanFormat(true));
				Controller.MessageBox.ShowOk(message, BrdLocalResources.DeliveryMessagesCaption);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Confirms only when confirmation settings exist and are enabled. Only a null restriction
		/// result stops it. The duration from the result goes to the time update with its second
		/// argument true before the operations controller confirms.
		/// </summary>
		private void Events_DeliveryConfirm(object sender, ModelEventArgs<IDeliveryModel> e)
		{
			Log.Info("Confirming delivery order " + delivery.Builder.ToLogString() + ".");
			var confirmationSettings = delivery.DeliveryConfirmationSettings;
			if (confirmationSettings == null || !confirmationSettings.IsConfirmationEnabled)
			{
				Controller.MessageBox.ShowOk(BrdLocalResources.DeliveryConfirmationIsNotEnabled, BrdLocalResources.DeliveryMessagesCaption);
				return;
			}

			Log.Info("Calling delivery restrictions check.");
			var result = CheckDeliveryRestrictions(true);
			if (result == null)
			{
				return;
			}

			var needConfirm = result.DeliveryDurationInMinutes;
			UpdateTimeAfterDeliveryRestrictionsCheck(needConfirm, true);

			deliveryOperationsController.ConfirmDelivery(delivery);
		}

		/// <summary>
		/// Uses the same settings guard as confirmation but runs no restriction check before
		/// unconfirming.
		/// </summary>
		private void Events_DeliveryUnconfirm(object sender, ModelEventArgs<IDeliveryModel> e)
		{
			var confirmationSettings = delivery.DeliveryConfirmationSettings;
			if (confirmationSettings == null || !confirmationSettings.IsConfirmationEnabled)
			{
				Controller.MessageBox.ShowOk(BrdLocalResources.DeliveryConfirmationIsNotEnabled, BrdLocalResources.DeliveryMessagesCaption);
				return;
			}

			deliveryOperationsController.UnconfirmDelivery(delivery);
		}

		private void Events_CustomerEditBlackListInfo(object sender, RoutedEventArgs e)
		{
			if (delivery.Customer == null)
			{
				throw new ArgumentNullException("Customer");
			}

			// CheckPermission returns null when the permission is not granted, and the edit is
			// then silently skipped.
			if (Controller.ViewManager.PermissionChecker.CheckPermission(Permission.CAN_ADD_TO_HIGH_RISK, false) == null)
			{
				return;
			}

			// The edit model is disposed when the block ends. Its values are copied back to the
			// customer only when the popup returns true, so a cancelled popup leaves the customer
			// unchanged.
			using (var editModel =
				Controller.ModelFactory.GetCustomerBlackListInfoEditModel(delivery.Customer.InBlackList, delivery.Customer.BlackListReason))
			{
				if (!Controller.ViewManager.ShowCustomerBlackListInfoEditPopup(editModel))
				{
					return;
				}

				delivery.Customer.InBlackList = editModel.InBlackList;
				delivery.Customer.BlackListReason = editModel.BlackListReason;
			}
		}

		private void Events_CustomerEditPhone(object sender, RoutedEventArgs e)
		{
			if (delivery.Customer == null)
			{
				throw new ArgumentNullException("Customer");
			}

			// EditPhones returns null when the edit is cancelled. Otherwise the returned phone
			// replaces the delivery phone and the editing-finished event is raised.
			var newPhone = CustomerEditHelper.EditPhones(Controller.ViewManager, delivery.Customer, delivery.Phone);
			if (newPhone == null)
			{
				return;
			}

			delivery.Phone = newPhone;
			Events.OnPerhapsCustomerEditingFinished(sender);
		}

		private void Events_CustomerShowAdditionalInfo(object sender, RoutedEventArgs e)
		{
			var customer = delivery.Customer;
			if (customer == null)
			{
				throw new ArgumentNullException("customer");
			}

			// A null model means the popup was cancelled. Otherwise every field it returns
			// overwrites the customer's value, including ones set to null.
			var model = Controller.ViewManager.ShowCustomerAdditionalInfoPopup(customer);
			if (model != null)
			{
				customer.Emails.Set(model.Emails);
				customer.EmailEditValue = model.EmailEditValue;
				customer.BirthDate = model.Birthdate;
				customer.Gender = model.Gender;
				customer.ReceivesOrderStatusNotifications = model.ReceivesOrderStatusNotifications;
				customer.ReceivesLoyaltySystemNotifications = model.ReceivesLoyaltySystemNotifications;
				customer.ReceivesPromotionalNotifications = model.ReceivesPromotionalNotifications;
				customer.PersonalDataConsent = model.PersonalDataConsent;
				customer.ConsentDateFrom = model.ConsentDateFrom;
				customer.ConsentDateTo = model.ConsentDateTo;
				customer.ProcessingDateFrom = model.ProcessingDateFrom;
				customer.ProcessingDateTo = model.ProcessingDateTo;

				// A typed email wins. If none was typed, the main entry from the list is used, or
				// null if there is none. Example: an empty typed value and a list whose main entry
				// is "a@b" gives "a@b".
				delivery.Email = !model.EmailEditValue.IsNullOrEmpty() ? model.EmailEditValue : model.Emails?.FirstOrDefault(x => x.IsMain)?.Email;
			}
		}

		private void Events_PerhapsCustomerEditingFinished(object sender, RoutedEventArgs routedEventArgs)
		{
			RegisterGuestInBraratroCardIfNeeded();
		}

		/// <summary>
		/// A change to the order's dirty flag makes new deliveries open in OrderData mode.
		/// Unsubscribing removes all three handlers, so only the first dirty change of any kind
		/// decides the mode.
		/// </summary>
		private void DeliveryOrderIsDirtyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs a)
		{
			Controller.Services.Config.NewDeliveryInitialEditMode = DeliveryEditMode.OrderData;
			UnsubscribeFromIsDirtyPropertyChanges();
		}

		/// <summary>
		/// Same as above, but a change to the delivery's or customer's dirty flag selects
		/// DeliveryData mode.
		/// </summary>
		private void DeliveryOrCustomerIsDirtyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs a)
		{
			Controller.Services.Config.NewDeliveryInitialEditMode = DeliveryEditMode.DeliveryData;
			UnsubscribeFromIsDirtyPropertyChanges();
		}

		private async void RegisterGuestInBraratroCardIfNeeded()
		{
			if (!Controller.Services.BraratroCard51.IsAvailable)
				return;

			// Registration needs a valid phone, an order, a New or Unconfirmed status and a
			// customer with a valid name and surname. Missing any of them skips it quietly.
			if (!delivery.IsValidPhone || delivery.Order == null ||
				!delivery.Status.In(DeliveryStatus.New, DeliveryStatus.Unconfirmed) ||
				delivery.Customer == null || !delivery.Customer.IsValidName || !delivery.Customer.IsValidSurname)
			{
				return;
			}

			await Controller.Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(delivery.Order.Builder);

			// The controller may be disposed or the order removed while the discount update is
			// awaited, so both are checked again before registering.
			if (Disposed || delivery.Order == null)
			{
				return;
			}

			await Controller.Services.CustomerToOrderBinding.CheckinOrRegisterCustomerInBraratroCard51ByRmsCustomer(
				delivery.Order.Builder,
				delivery.Customer.GetChanges(),
				false);
		}

		private void BraratroCard5DependentPropertyChanged(object sender, EventArgs eventArgs)
		{
			if (!Controller.Services.BraratroCard51.IsAvailable)
				return;

			if (delivery.Order == null)
				return;

			// Writes the model's fields into the builder first, so ToBaseOrder reflects the
			// current edits. The discount update is started and not awaited.
			delivery.WriteDeliveryBuilderFields();
			var order = delivery.Builder.ToBaseOrder();

			Controller.Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(order);
		}

		private void UnsubscribeFromIsDirtyPropertyChanges()
		{
			// The two wrappers with null-conditional calls may already be null. Setting all three
			// to null afterwards marks the subscriptions as gone.
			deliveryIsDirtyPropertyWrapper?.RemoveValueChanged((DependencyObject)delivery, DeliveryOrCustomerIsDirtyChanged);
			deliveryOrderIsDirtyPropertyWrapper.RemoveValueChanged((DependencyObject)delivery, DeliveryOrderIsDirtyChanged);
			if (delivery.Customer != null)
			{
				customerIsDirtyPropertyWrapper?.RemoveValueChanged((DependencyObject)delivery.Customer, DeliveryOrCustomerIsDirtyChanged);
			}
			deliveryIsDirtyPropertyWrapper = null;
			customerIsDirtyPropertyWrapper = null;
			deliveryOrderIsDirtyPropertyWrapper = null;
		}

		public void Init()
		{
			// For New or Unconfirmed deliveries, reloads the order model from its builder, assigns
			// an operator under the held lock token and sets Save as the delayed save callback.
			if (delivery.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
			{
				var builder = (IDeliveryOrderEntity)delivery.Order.Builder.ToBaseOrder();
				delivery.Order.Update(builder);
				delivery.AssignDeliveryOperatorIfNeeded(LockedObjectsToken);
				delivery.Order.DelayedSaveDelivery = Save;
			}
			// Finds the customer address whose fields equal the delivery address, or null when
			// there is no customer or no match. Later address selection updates the same property.
			delivery.CustomerOriginalAddress = delivery.Customer?.Addresses.FirstOrDefault(a => a.FieldsEqualsTo(delivery.Address));
			delivery.OriginalAddressLocationInfo = Controller.ModelFactory.GetDeliveryAddressLocationInfo(delivery.Address.Clone(), delivery.Location?.Clone());
			
			if(delivery.Order != null)
			{
				delivery.Order.Guests.CollectionChanged += DeliveryOrderGuestsCollectionChanged;
			}

			// Without an order, only the BraratroCard51 registration is attempted and the order
			// setup below is skipped.
			if (delivery.Order == null)
			{
				RegisterGuestInBraratroCardIfNeeded();
				return;
			}

			if (Controller.Services.BraratroCard51.IsAvailable && delivery.Order != null)
			{
				// Shows a progress bar while the discount cache is updated for the order.
				Controller.ViewManager.ExecuteWithProgressBar(
					Controller.Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(delivery.Order.Builder.ToBaseOrder()),
					CommonUILocalResources.PleaseWait);
			}
			
			var customerModel = delivery.Customer;
			// An existing customer whose order has no bound customer ids gets the discount for
			// their card number applied.
			if ((customerModel != null) && !customerModel.IsNew && !delivery.Order.Builder.CustomerIds.Any())
			{
				ApplyCustomerDiscountIfNeed(delivery.Customer.CardNumber);
			}

			// When customers are bound to the order, the order model is reloaded from the builder
			// so it shows them.
			if (delivery.Order.Builder.CustomerIds.Any())
			{
				delivery.Order.Update((IDeliveryOrderEntity)delivery.Order.Builder.ToBaseOrder());
			}

			RegisterGuestInBraratroCardIfNeeded();
		}

		private void Events_DeliveryBeforeOrderItemDelete(object sender, RoutedEventArgs e)
		{
			// проверяем, не собираются ли удалить распечатанную позицию
			IOrderItemModel modelToCheck = null;
			// In multiple selection only the first selected item decides what kind of deletion
			// follows.
			if (delivery.Order.Mode == OrderEditMode.SingleSelection)
			{
				modelToCheck = delivery.Order.SelectedItem;
			}
			else if (delivery.Order.Mode == OrderEditMode.MultipleSelection)
			{
				modelToCheck = delivery.Order.ItemsInMultipleSelection[0];
			}

			var guestItemModel = modelToCheck as IOrderItemGuestModel;
			if (guestItemModel != null)
			{
				// Guest rows are removed through RemoveGuest and skip the printed-item checks.
				RemoveGuest(guestItemModel);
				return;
			}
			// A product comment row is treated as its product, so deleting the comment of a
			// printed dish follows the printed path.
			var dishItemModelBase = modelToCheck as IOrderItemProductCommentModel == null
				? modelToCheck as IOrderItemWithDishModelBase
				: ((IOrderItemProductCommentModel)modelToCheck).Product;
			var compoundSaleItem = modelToCheck as IOrderItemCompoundModel;
			var comboItem = modelToCheck as IOrderItemComboModel;
			if (dishItemModelBase == null && compoundSaleItem == null && comboItem == null)
			{
				return;
			}

			// при  удалении позиции блюда/комбо нужно сначала сохранить доставку, чтобы удаление позиции
			// случилось после сохранения доставки (нужно, например, чтобы расчитывалась стоимость доставки)
			IDisposable batchUpdateBlock = null;
			// Dish and compound items report IsPrinted directly. A combo counts as printed once
			// its state is no longer Added. Example: a combo still in Added goes straight to
			// deletion with no save.
			var isItemPrinted = dishItemModelBase?.IsPrinted ?? compoundSaleItem?.IsPrinted ?? comboItem.State != OrderProductState.Added;

			if (isItemPrinted)
			{
				// Invalid delivery data blocks deletion of a printed item. OK only switches to
				// DeliveryData mode so the data can be fixed, and the deletion is dropped either
				// way.
				if (!delivery.IsValidDeliveryDataInput)
				{
					if (Controller.MessageBox.ShowOkCancel(BrdLocalResources.NeedFixDeliveryDataBeforeDeletePrintedItemsInfoMessage,
						BrdLocalResources.SaveOrFixInvalidDeliveryDataOnDeletePrintedOrderItemsPopupCaption))
					{
						delivery.CurrentEditMode = DeliveryEditMode.DeliveryData;
					}
					return;
				}
				ApplyDeliveryDataToCustomer();
				if (!CheckAndShowWarningIfCustomerInBlackList())
				{
					return;
				}
				if (delivery.HasUnappliedChanges)
				{
					if (!Controller.MessageBox.ShowOkCancel(BrdLocalResources.DeliveryWillBeSavedOnDeletePrintedOrderItemsConfirmMessage,
						BrdLocalResources.SaveOrFixInvalidDeliveryDataOnDeletePrintedOrderItemsPopupCaption))
					{
						return;
					}
					// Opens a batch update, saves and reloads the order before the deletion, so
					// the deletion follows the saved delivery.
					batchUpdateBlock = delivery.BatchUpdate();
					SaveChanges();
					delivery.Order.Update(delivery.Order.Builder.ToBaseOrder());
				}
			}
			try
			{
				Events.OnOrderItemDelete(sender, e);
			}
			finally
			{
				// Closes the batch block even if deletion throws. The block is null when nothing
				// was saved.
				batchUpdateBlock?.Dispose();
			}
		}

		private void PreliminaryPaymentClick()
		{
			ShowPreliminaryPaymentEditor();
		}

		private void ShowEmergencyPreliminaryPayment(object sender, ModelEventArgs<ICashRegister> e)
		{
			ShowPreliminaryPaymentEditor(e.Model);
		}

		private void ShowPreliminaryPaymentEditor(ICashRegister cashRegister = null)
		{
			Log.Info("Showing preliminary payment editor for delivery order " + delivery.Builder.ToLogString() + ".");
			// Returns when an open-price conflict was found and shown.
			if (CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
			{
				return;
			}

			ApplyDeliveryDataToCustomer();
			if (!CheckAndShowWarningIfCustomerInBlackList())
			{
				return;
			}
			Log.Info("Calling delivery restrictions check.");
			// PaymentBeforeSendDelivery is passed on to the restriction check as its flag.
			var result = CheckDeliveryRestrictions(delivery.PaymentBeforeSendDelivery);
			if (result == null)
			{
				return;
			}
			if (!ProcessCheckConditionResult(result))
			{
				return;
			}
			if (HandleAutoAdditionAndDeliveryCost(result))
			{
				return;
			}

			// The delivery time is updated only when the restriction result allows the delivery.
			if (result.Allow && UpdateTimeAfterDeliveryRestrictionsCheck(result.DeliveryDurationInMinutes))
			{
				return;
			}

			UpdateDeliveryConfirmation(false);

			// Saves before the payment popup so the popup works on the stored delivery.
			SaveChanges();

			if (!Controller.ViewManager.ShowPreliminaryPaymentPopup(
				delivery,
				null,
				LockedObjectsToken,
				delivery.GetDeliveryAdditionalPaymentData(),
				cashRegister: cashRegister,
				organizationDetailsInfo: delivery.GetOrganizationDetailsInfo()))
			{
				return;
			}

			// After a confirmed payment, reloads the delivery from the order builder and the base
			// delivery's customer.
			var order = delivery.Order.Builder.ToBaseOrder();
			delivery.Update((IDeliveryOrderEntity)order, delivery.BaseDelivery.GetCustomer());
		}

		private void Events_PrintDeliveryBill(object sender, ModelEventArgs<IDeliveryModel> e)
		{
			Log.Info("Printing delivery bill for delivery order " + delivery.Builder.ToLogString() + ".");
			if (CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict())
			{
				return;
			}

			// Restriction, delay and auto-addition checks run only for new or unconfirmed
			// deliveries. Others go straight to the black-list check.
			if (delivery.IsNewOrUnconfirmed)
			{
				Log.Info("Calling delivery restrictions check.");
				var result = CheckDeliveryRestrictions(true);
				if (result == null)
				{
					return;
				}
				if (!ProcessCheckConditionResult(result))
				{
					return;
				}
				if (!CheckDeliveryDelayPredictionAndShowMessageIfNeeded(result.DeliveryDurationInMinutes))
				{
					return;
				}
				if (HandleAutoAdditionAndDeliveryCost(result))
				{
					return;
				}
			}

			ApplyDeliveryDataToCustomer();
			if (!CheckAndShowWarningIfCustomerInBlackList())
			{
				return;
			}

			// Saving, reloading the order and printing share one batch update, so the printed bill
			// uses the just-saved state.
			using (delivery.BatchUpdate())
			{
				SaveChanges();
				if (delivery.Status.In(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
				{
					delivery.Order.Update(delivery.Order.Builder.ToBaseOrder());
				}
				Controller.Controllers.GetDeliveryOperations().PrintDeliveryBill(e.Model, LockedObjectsToken);
			}
		}

		private void Events_OnDeliverySwitchToOrderDataEdit(object sender, RoutedEventArgs routedEventArgs)
		{
			delivery.CurrentEditMode = DeliveryEditMode.OrderData;
		}

		private void Events_DeliverySwitchToDeliveryDataEdit(object sender, RoutedEventArgs e)
		{
			delivery.CurrentEditMode = DeliveryEditMode.DeliveryData;
		}

		private void Events_DeliveryProblemClick(object sender, RoutedEventArgs e)
		{
			// The ride status problem comment is offered only when the courier is external.
			// Otherwise null is passed.
			var isTakeAway = delivery.Courier != null && delivery.Courier.IsExternalCourier;
			var model = Controller.ViewManager.ShowDeliveryProblemDataEditPopup(delivery.HasProblem, delivery.ProblemComment, isTakeAway ? delivery.RideStatusProblemComment : null);
			if (model == null)
			{
				return;
			}
			delivery.HasProblem = model.HasProblem;
			delivery.ProblemComment = model.ProblemComment;
			// A null model means cancel. Otherwise the problem data is copied and the problem save
			// is flagged for confirmation.
			delivery.ConfirmSaveProblemDelivery = true;
		}

		private void Events_SelectCustomerAddressRuDaData(object sender, RoutedEventArgs e)
		{
			// Without a customer or saved addresses, goes straight to searching a new address.
			if (delivery.Customer == null || delivery.Customer.Addresses.IsEmpty())
			{
				SearchNewAddressRuDaData();
				return;
			}

			var address = Controller.Controllers.GetAddressesAndStreetsOperations().SearchOrGetNewAddressRuDaData(
				delivery.Customer.Addresses,
				string.Empty,
				delivery.Customer,
				false,
				isSearchLineHidden: false,
				isVisibleItemEditButton: true);
			if (address == null)
			{
				return;
			}
			// The returned object is MokeAddress, the custom button's sentinel. It means a new
			// address search was requested instead of a pick.
			if (address == AddressModelSearchCustomButtonController.MokeAddress)
			{
				SearchNewAddressRuDaData();
				address.Dispose();
				return;
			}

			// Copies the picked address into the delivery, records the matching customer address
			// as the original one, then disposes the returned object.
			delivery.Address.Assign(address);

			delivery.CustomerOriginalAddress = delivery.Customer.Addresses.FirstOrDefault(a => a.FieldsEqualsTo(address));
			address.Dispose();
		}
	}
}
