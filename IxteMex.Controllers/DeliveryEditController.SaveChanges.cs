/*
 * Validates, normalizes and saves edits to a delivery order, and runs the restriction,
 * delay-prediction and blacklist checks around that save. SaveChanges is the main path: it
 * normalizes input, validates it, updates the customer, offers to merge a new customer into a
 * matching existing one, saves the customer and then the order and delivery, updates couriers on
 * split deliveries, and finally fires blacklist events. The blacklist events are worked out from
 * customer state recorded before anything was saved. CheckDeliveryRestrictions puts back the
 * stored original location when the main address fields are unchanged, then calls the restriction
 * service through the shared delivery builder. Every method works on the shared delivery model,
 * and the saves use LockedObjectsToken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Loyalty;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PluginOrder.Statuses;
using Brarovo.CashServer.Services.Data.Statuses;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Logics;
using Brarovo.CashServer.Services.Search;
using Brarovo.Common.Primitives;
using Brarovo.Common.Services.AccessControl;
using Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction;
using Brarovo.Data;
using Brarovo.Data.Properties;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Database;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using Brarovo.Framework.Common.Extensions.NotificationGarantee;
using Brarovo.Framework.Common.Lifetime;
using Brarovo.Framework.Common.Lifetime.Events;
using Brarovo.Framework.Common.Observer;
using Brarovo.Framework.Common.Observers;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Data;
using Brarovo.Framework.Localization;
using Brarovo.Framework.TaskAcceptor;
using Brarovo.Framework.Telemetry;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers
{
	internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController
	{
		/// <summary>
		/// Returns null, with no exception, after telling the user that restrictions could not be
		/// loaded, so callers must treat null as "no result". It throws if the delivery is no
		/// longer new or unconfirmed (unless checkDeliveryStatus is false) or if no original
		/// address info exists. The steps are: restore the location, write the builder fields, call
		/// the service, refill the builder's coordinates, then reload the model from the builder.
		/// </summary>
		CheckConditionResult CheckDeliveryRestrictions(bool checkDeliveryStatus = true)
		{
			if (checkDeliveryStatus && !delivery.IsNewOrUnconfirmed)
				throw new InvalidOperationException($"Delivery order is not editable. DeliveryStatus: '{delivery.Status.ConvertToString()}'");

			if (delivery.OriginalAddressLocationInfo == null)
				throw new InvalidOperationException("OriginalAddressLocationInfo is expected to be not null.");

			// The flag records whether the location was replaced, and it must be passed on to the
			// after-check step.
			var restored = RestoreOriginalLocationBeforeCheckIfNeeded();

			// This is required for check CheckDeliveryRestrictions be able to throw ForbiddenByFreeDeliveryMap, ForbiddenByTaxiTariffs and ForbiddenByTimeRestrictions
			delivery.WriteDeliveryBuilderFields();

			CheckConditionResult restrictions;
			try
			{
				restrictions = Services.Deliveries.CheckDeliveryRestrictions(delivery.Builder, ViewManager.BackgroundRunner);
			}
			catch (NullDeliveryRestrictionsException ex)
			{
				Log.Error(ex);
				MessageBox.ShowOk(DeliveryRestrictionsLocalResources.MakeReplicationForGettingDeliveryRestrictions, BrdLocalResources.DeliveryMessagesCaption);
				// This early return skips both the coordinate refill and the renewal of the
				// original address data.
				return null;
			}

			RestoreOriginalLocationAfterCheckIfNeeded(restored);

			// Was added to use 'IsAddressMainFieldsEqualsOriginal'. Also look at IDeliveryOrderProcessor.GetAddress.
			delivery.Update(delivery.Builder.ToBaseOrder(), delivery.BaseDelivery.GetCustomer());
			// From here on, IsAddressMainFieldsEqualsOriginal compares against the address as it
			// was at this check, not as it was when editing began.
			delivery.RenewOriginalAddressData();

			return restrictions;
		}

		/// <returns>If Location was restored</returns>
		bool RestoreOriginalLocationBeforeCheckIfNeeded()
		{
			// Restores only when all main address fields match and a stored location exists; the
			// model gets a clone, not the stored object.
			var restore = IsAddressMainFieldsEqualsOriginal() && delivery.OriginalAddressLocationInfo?.Location != null;
			if (restore)
			{
				delivery.Location = delivery.OriginalAddressLocationInfo.Location.Clone();
				Log.Info($"Delivery {delivery.Builder.ToLogString()} Location can stay unchanged and restored to ({delivery.Location.Latitude}, {delivery.Location.Longitude}).");
			}
			return restore;
		}

		void RestoreOriginalLocationAfterCheckIfNeeded(bool shouldRestore)
		{
			// Only acts when the location was restored before the check, and only if the builder
			// latitude came back null. Non-null coordinates set by the check are kept. Longitude
			// is copied together with latitude, whatever its own value.
			if (shouldRestore)
			{
				if (delivery.Builder.Delivery.Latitude is null)
				{
					delivery.Builder.Delivery.Latitude = delivery.OriginalAddressLocationInfo?.Location?.Latitude;
					delivery.Builder.Delivery.Longitude = delivery.OriginalAddressLocationInfo?.Location?.Longitude;
					Log.Info($"Restoring delivery {delivery.Builder.ToLogString()} Location from null to previously saved data: ({delivery.Builder.Delivery.Latitude}, {delivery.Builder.Delivery.Longitude}).");
				}
			}
		}

		/// <summary>
		/// Street is compared with EntityEqualityComparer.Default, and Line1, House, Building,
		/// Index and Region with object.Equals. A difference in any one field gives false. This
		/// throws if no original address info was recorded.
		/// </summary>
		public bool IsAddressMainFieldsEqualsOriginal()
		{
			if (delivery.OriginalAddressLocationInfo == null)
				throw new InvalidOperationException("OriginalAddressLocationInfo is expected to be not null.");

			Log.Info($"Comparing delivery {delivery.Builder.ToLogString()} current address {delivery.Address.StringView} to not modified address {delivery.OriginalAddressLocationInfo.Address.StringView}.");

			var mainFieldsEqual = EntityEqualityComparer.Default.Equals(delivery.Address.Street, delivery.OriginalAddressLocationInfo.Address.Street)
					&& Equals(delivery.Address.Line1, delivery.OriginalAddressLocationInfo.Address.Line1)
					&& Equals(delivery.Address.House, delivery.OriginalAddressLocationInfo.Address.House)
					&& Equals(delivery.Address.Building, delivery.OriginalAddressLocationInfo.Address.Building)
					&& Equals(delivery.Address.Index, delivery.OriginalAddressLocationInfo.Address.Index)
					&& Equals(delivery.Address.Region, delivery.OriginalAddressLocationInfo.Address.Region);

			Log.Info($"Delivery {delivery.Builder.ToLogString()} Street, House, Building, Index, Region, Line1 fields are unchanged = {mainFieldsEqual}.");
			return mainFieldsEqual;
		}

		/// <summary>
		/// Returns false only when the user picks "close without saving"; every other path returns
		/// true, so saving may go on. It exits early when there is no duration, the status is not
		/// New or Unconfirmed, nothing relevant changed since the last message, or the mode is
		/// Disable. In any enabled mode other than Enable, the prediction is still worked out and
		/// stored, but no dialog is shown.
		/// </summary>
		private bool CheckDeliveryDelayPredictionAndShowMessageIfNeeded(long? deliveryDuration)
		{
			if (!deliveryDuration.HasValue)
				return true;

			if (delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
				return true;

			if (!delivery.DeliveryDelayPredictionPropertyChangedAfterMsgShown)
				return true;

			var mode = Services.RmsConfig.DeliveryDelayPredictionEnabled.Value;
			if (mode == DeliveryDelayPredictionServiceMode.Disable)
				return true;

			var showDialogIfNeeded = mode == DeliveryDelayPredictionServiceMode.Enable;

			var deliveryDelayPredictionResult = Services.DeliveryDelayPrediction.CalculateDeliveryDelayPrediction(
				delivery.Order.Builder,
				deliveryDuration.Value,
				(long) Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration.TotalMinutes);

			// If the calculation fails, a Yes/No dialog decides only in Enable mode; in other
			// modes saving goes on.
			if (!deliveryDelayPredictionResult.Success)
				return !showDialogIfNeeded ||
					MessageBox.ShowYesNo(string.Format(Resources.DeliveryDelayPredictionMessageFormat, deliveryDelayPredictionResult.Error),
					Resources.DeliveryDelayPrediction);

			// Reset after a successful calculation so later saves skip the prediction until a
			// relevant property changes again.
			delivery.DeliveryDelayPredictionPropertyChangedAfterMsgShown = false;

			delivery.PredictedCookingCompleteTime = deliveryDelayPredictionResult.PredictedCookingCompleteTime.Value.DateTime;
			delivery.PredictedDeliveryTime = deliveryDelayPredictionResult.PredictedDeliveryTime.Value.DateTime;

			// For example, delivery at 18:00 and predicted at 18:07 gives 7 minutes, which is more
			// than 5, so the dialog appears. A predicted time of 18:05 is exactly 5 minutes, which
			// is not more than 5, so no dialog.
			var deliveryDelayPrediction = delivery.PredictedDeliveryTime - delivery.DateTime;

			if (deliveryDelayPrediction > TimeSpan.FromMinutes(5) && showDialogIfNeeded)
			{
				var msg = string.Format(Resources.DeliveryDelayPredictionMsgFormat,
						delivery.PredictedCookingCompleteTime.Value.ToString(Resources.DeliveryPredictionDateFormat),
						TimeConverter.TimeSpanFormat(delivery.PredictedCookingCompleteTime.Value - DateTime.Now, true),
						TimeConverter.TimeSpanFormat(deliveryDelayPredictionResult.PredictedTimeOnWay.Value, true),
						delivery.PredictedDeliveryTime.Value.ToString(Resources.DeliveryPredictionDateFormat));

				var result = MessageBox.ShowVariant1Variant2Variant3(msg, Resources.DeliveryDelayPrediction,
					Resources.ChangeDeliveryTime,
					Resources.IgnorePrediction,
					Resources.CloseWithoutSave);

				// Variant2 (ignore the prediction) has no case, so it falls through to return true
				// with the predicted times kept.
				switch (result)
				{
					case MessageBoxVariants.Variant3:
						// Changes are discarded and the view leaves the editor; returning false
						// tells the caller to stop saving.
						CancelChangesInternal();
						ViewManager.NavigateToDeliveriesScreenView(false, delivery.IsNew);
						return false;
					case MessageBoxVariants.Variant1:
						// The sum is read before the time changes so that ShowWarningIfSumChanged
						// can compare it with the sum after the new time is applied.
						var oldSum = Services.Orders.GetFullSum(delivery.Order.Builder);
						delivery.ChangeDateTime(delivery.PredictedDeliveryTime.Value);
						ShowWarningIfSumChanged(oldSum);
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true when saving may go on. For a customer marked as blacklisted, a warning
		/// appears only if the order is not closed and the saved base customer is also blacklisted,
		/// so a mark added during this edit gives no warning. Otherwise phones are checked first,
		/// then addresses, then the card number, and the first warning found is used. The popup's
		/// answer decides the result.
		/// </summary>
		private bool CheckAndShowWarningIfCustomerInBlackList()
		{
			var customer = delivery.Customer;

			if (customer == null)
				return true;

			ICustomerInBlackListWarningModel customerInBlackListWarningModel;

			if (customer.InBlackList)
			{
				if (delivery.DeliveryOrderStatus >= DeliveryOrderStatus.Closed)
					return true;

				if (!customer.BaseCustomer.InBlackList)
					return true;

				customerInBlackListWarningModel = ModelFactory.GetCustomerInBlackListWarningModel(String.Format(BrdLocalResources.CustomerIsInBlackListFormat, customer.NameWithSurnameStringView), customer.BlackListReason);
			}
			else
			{
				customerInBlackListWarningModel = CheckCustomerInBlackListByPhones() ??
					CheckCustomerInBlackListByAddresses() ??
					CheckCustomerInBlackListByCardNumber();
			}

			return customerInBlackListWarningModel == null || ViewManager.ShowCustomerInBlackListWarningPopup(customerInBlackListWarningModel);
		}

		private void OnDeliveryCancelChanges()
		{
			// If navigating to the deliveries screen returns false, the view falls back to
			// additional operations.
			CancelChangesAndNavigateAfter(() =>
			{
				if (!ViewManager.NavigateToDeliveriesScreenView(false))
					ViewManager.NavigateToAdditionalOperations();
			});
		}

		void NormalizeDeliveryPhone()
		{
			// Normalized with the UI culture name, the delivery's city code and the cafe's country
			// code; a new customer gets the same normalized number.
			delivery.Phone = PhoneUtils.Normalize(delivery.Phone, Localizer.Culture.Name,
				delivery.CityPhoneCode, Services.Config.CafeSetup.Instance.CountryPhoneCode);

			if (delivery.Customer != null && delivery.Customer.IsNew)
				delivery.Customer.PhoneEditValue = delivery.Phone;
		}

		private void SaveChanges()
		{
			delivery.NormalizeAddressAndCourierInput();

			// Throws InvalidOperationException for invalid input before anything has been written.
			CheckIsValidInput(isCancellingDelivery);
			ApplyDeliveryDataToCustomer();
			NormalizeDeliveryPhone();

			// When cancelling a delivery, confirmation, customer replacement and discount are
			// skipped.
			if (!isCancellingDelivery)
			{
				UpdateDeliveryConfirmation(true);
				ReplaceCustomerIfNeeded();
				if (delivery.Customer != null)
				{
					ApplyCustomerDiscountIfNeed(delivery.Customer.CardNumber);
				}
			}

			// Recorded before the customer is saved, so the blacklist event compares the edited
			// values with the state before this save. A null reason becomes empty, and the reason
			// is trimmed.
			var baseDeliveryCustomer = delivery.Customer?.BaseCustomer;
			var baseDeliveryCustomerInBlackList = baseDeliveryCustomer?.InBlackList == true;
			var baseDeliveryCustomerBlackListReason = baseDeliveryCustomer?.BlackListReason.TrimSafe() ?? string.Empty;

			if (delivery.Customer?.PersonalDataConsent != null)
			{
				// Only an explicit refusal sets the processing window: from today until midnight
				// after the delivery date.
				if (delivery.Customer.PersonalDataConsent.Value == false)
				{
					delivery.Customer.ProcessingDateFrom = DateTime.Today;
					delivery.Customer.ProcessingDateTo = delivery.DateTime.Date.AddDays(1);
				}
			}

			if (delivery.Customer != null)
			{
				if (delivery.Customer.IsDirty || delivery.Customer.IsNew)
				{
					delivery.Customer.SaveChanges();
				}
			}

			delivery.SetCookingFinishTime();
			delivery.SetPackedTime();

			// If the order was edited, the new base order is built from the builder; if not, it is
			// fetched again by id.
			var newBaseClone = (delivery.Order != null && delivery.OrderIsDirty)
				? delivery.Builder.ToBaseOrder()
				: Services.FrontEntities.Get<IDeliveryOrderEntity>(delivery.Builder.Id);

			// Worked out before any save, from the snapshot taken above.
			var blackListEventToFireCustomerInBlackList = CalculateBlackListEventTypeToFire(delivery.Customer, baseDeliveryCustomerInBlackList, baseDeliveryCustomerBlackListReason);

			var orderWasUpdated = false;
			if (delivery.Order != null && delivery.OrderIsDirty)
			{
				RenameFirstGuestIfDefault();

				orderWasUpdated = true;
				delivery.Order.Update(newBaseClone);
			}

			// Saved when anything is dirty or new, or when the order was just updated, under the
			// currently held locks.
			if (delivery.IsDirty || delivery.IsNew || delivery.OrderIsDirty || orderWasUpdated)
			{
				delivery.SaveChanges(LockedObjectsToken);

			}

			// Cleared so that a later save does not update the order again without a new change.
			delivery.OrderIsDirty = false;

			// External couriers are not copied onto split deliveries.
			if (delivery.Courier != null && !delivery.Courier.IsExternalCourier)
				Services.Deliveries.UpdateCourierOnSplitDeliveries(delivery.Builder, delivery.Courier, CurrentUser, LockedObjectsToken);

			if (delivery.Customer != null)
				FireBlackListEventIfNeed(blackListEventToFireCustomerInBlackList, delivery.Customer.BaseCustomer);
		}

		/// <summary>
		/// Changes customer name in delivery order on new one if phone field present and there is a customer withing change customer mode
		/// </summary>
		private void ReplaceCustomerIfNeeded()
		{
			// Only a customer that is not yet saved can be swapped for an existing one.
			if (delivery.Customer == null || !delivery.Customer.IsNew)
				return;

			var existingCustomer = SearchForSimilarCustomer(delivery.Phone, delivery.Customer.Name, delivery.Customer.Surname);
			if (existingCustomer == null)
				return;

			if (!MessageBox.ShowYesNo(
				String.Format(BrdLocalResources.DeliveryCustomerIsSimilarShouldReplaceQuestionFormat, existingCustomer.NameSurname(), delivery.Phone),
				BrdLocalResources.DeliveryMessagesCaption))
				return;

			// This is required to prevent setting Order.IsDirty as true after the replacement is finished.
			// (replacement shouldn't change Order.IsDirty as that property reflects the changes of an actual order
			// and the replacement is not an actual change to actual order. It's just something that customers do with each other).
			customerIsDirtyPropertyWrapper?.RemoveValueChanged((DependencyObject)delivery.Customer, DeliveryOrCustomerIsDirtyChanged);
			// The handler is unhooked from the old customer and hooked onto delivery.Customer,
			// which after this call is the replacing customer.
			delivery.ReplaceCustomer(existingCustomer);
			customerIsDirtyPropertyWrapper?.AddValueChanged((DependencyObject)delivery.Customer, DeliveryOrCustomerIsDirtyChanged);
		}

		/// <summary>
		/// returns similar customer if there is one in database else returns null
		/// </summary>
		private static ICustomerEntity SearchForSimilarCustomer(string phoneNumber, string customerName, string customerSurname)
		{
			// Name and surname are split on spaces; Union removes duplicates and blank parts are
			// dropped. For example, "Ann Lee" with a null surname gives ["Ann","Lee"].
			var newNames = (customerName.Split(' ').Union((customerSurname ?? string.Empty).Split(' ')))
							.Where(s => !String.IsNullOrWhiteSpace(s)).ToArray();

			var customers = ViewManager.ExecuteWithProgressBar(() => Services.Search.SearchCustomersByPhone(phoneNumber)
				.Where(c => AreNamesSetsSame(c.NameSurname().Split(' '), newNames))
				.ToArray(),
				CommonUILocalResources.SearchProcessing);

			if (customers.Length == 0)
				return null;

			// With several matches, the most recently created customer wins, and on a tie the one
			// with the smaller Id wins.
			return customers.Length == 1 ? customers[0] : customers.OrderByDescending(c => c.DateCreated).ThenBy(c => c.Id).First();
		}

		private static bool AreNamesSetsSame(ICollection<string> names1, ICollection<string> names2)
		{
			// Intersect is case-insensitive in the current culture and yields distinct names. The
			// sets count as the same when either collection is fully covered. For example,
			// ["Ann","Lee"] and ["ann"] give 1, which equals the second count, so true.
			// ["Ann","Ann"] and ["Ann","Lee"] also give 1, which equals neither count, so false.
			var namesCountWithFullIntersection = names1.Intersect(names2, StringComparer.CurrentCultureIgnoreCase).Count();
			return names1.Count == namesCountWithFullIntersection || names2.Count == namesCountWithFullIntersection;
		}

		/// <summary>
		/// Added or Removed when the blacklist flag differs from the snapshot. When the flag is the
		/// same but the reason differs, the result is ReasonChanged, with null read as empty. Only
		/// the snapshot reason was trimmed, so " x" against "x" counts as changed.
		/// </summary>
		private static BlackListEventType CalculateBlackListEventTypeToFire(ICustomerModel customer,
			bool baseDeliveryCustomerInBlackList,
			string baseDeliveryCustomerBlackListReason)
		{
			if (customer == null)
			{
				return BlackListEventType.None;
			}

			if (customer.InBlackList != baseDeliveryCustomerInBlackList)
			{
				if (!customer.InBlackList)
				{
					return BlackListEventType.Removed;
				}
				return BlackListEventType.Added;
			}
			if (!Equals(customer.BlackListReason ?? string.Empty, baseDeliveryCustomerBlackListReason ?? string.Empty))
			{
				return BlackListEventType.ReasonChanged;
			}
			return BlackListEventType.None;
		}

		private void FireBlackListEventIfNeed(BlackListEventType blackListEventType, ICustomer baseDeliveryCustomer)
		{
			// None does nothing; any value not listed throws ArgumentOutOfRangeException.
			switch (blackListEventType)
			{
				case BlackListEventType.None:
					break;
				case BlackListEventType.Added:
					Services.FrontEvents.FireAddedToBlackList(baseDeliveryCustomer);
					break;
				case BlackListEventType.Removed:
					Services.FrontEvents.FireRemovedFromBlackList(baseDeliveryCustomer);
					break;
				case BlackListEventType.ReasonChanged:
					Services.FrontEvents.FireBlackListReasonChanged(baseDeliveryCustomer);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(blackListEventType));
			}
		}

		private void CheckIsValidInput(bool cancellingDelivery)
		{
			// When cancelling, a cached full check result is used if one was computed; otherwise
			// the lighter IsValidDeliveryDataInput is used. A normal save requires IsValidInput.
			if (cancellingDelivery)
			{
				// If full was computed before, then ValidDeliveryDataInput is used (don't require MinimumAllowableVersionRule)
				if (!(cacheIsValidDeliveryDataInput.Computed ? cacheIsValidDeliveryDataInput.Result : delivery.IsValidDeliveryDataInput))
					throw new InvalidOperationException("Cannot save invalid delivery");

				return;
			}

			if (!delivery.IsValidInput)
				throw new InvalidOperationException("Cannot save invalid delivery");
		}

		private bool CheckIsProblemDeliveryConfirmed()
		{
			// True when the user confirms with OK.
			return MessageBox.ShowOkCancel(BrdLocalResources.ConfirmSaveProblemDelivery, BrdLocalResources.DeliveryProblemPopupCaption);
		}

		private ICustomerInBlackListWarningModel CheckCustomerInBlackListByPhones()
		{
			// Phones are compared as digit-only strings, and empty numbers are ignored.
			var customerClonePhones = delivery.Customer.Phones
				.Where(p => !p.Number.IsNullOrEmpty())
				.Select(p => p.Number.LeaveOnlyDigits()).ToHashSet();

			var deliveryCustomerPhones = delivery.Customer.BaseCustomer.Phones
				.Where(p => !p.Number.IsNullOrEmpty())
				.Select(p => p.Number.LeaveOnlyDigits()).ToHashSet();

			// For an existing closed order whose edited phones all already belong to the saved
			// customer, the check is skipped.
			if (!delivery.IsNew && customerClonePhones.All(deliveryCustomerPhones.Contains)
				&& delivery.DeliveryOrderStatus >= DeliveryOrderStatus.Closed)
				return null;

			var customerId = delivery.Customer.Id;

			// The customer's own id is excluded and at most one match is requested; no match means
			// no warning.
			var customerInBlackList = ViewManager.ExecuteWithProgressBar(() =>
				Services.Search.SearchCustomersByPhone(customerClonePhones, 1, true, new[] { customerId }).SingleOrDefault(),
				BrdLocalResources.CheckCustomerInBlackList);

			if (customerInBlackList == null)
				return null;

			return ModelFactory.GetCustomerInBlackListWarningModel(
				String.Format(BrdLocalResources.CustomerPhoneIsInBlackList, customerInBlackList.NameSurname()),
				customerInBlackList.BlackListReason);
		}
	}
}
