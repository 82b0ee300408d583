/*
 * Turns an accepted phone call into a delivery, reservation or banquet screen. An open delivery or
 * new reservation for the number is opened if one exists. Otherwise the user picks a kind from
 * those their permissions and licence allow. A single matching customer gets the new entity
 * directly; no matches, or several, route through creation by phone number. Permissions come from
 * the IAuthData obtained after the caller's check of GetPermissionsRequiredForCallAccept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;

using BrdLocalResources = IxteMex.Localization.Resources.BrdLocalResources;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Controllers.VoIP
{
    [Localizable(true)]
    class TelephonyCallsHandlerController : Controller, ITelephonyCallsHandlerController
    {
        #region Reserve and Delivery permissions
        /// <summary>
        /// Holding any one of these permissions unlocks reservations and banquets.
        /// </summary>
        private static readonly Permission[] ReservePermissions = { Permission.CAN_EDIT_RESERVES, Permission.CAN_VIEW_RESERVES };
		/// <summary>
		/// Holding any one of these unlocks deliveries, but only when the delivery licence is on.
		/// </summary>
		private static readonly Permission[] DeliveryPermissions =
				{
						Permission.DELIVERY_CANCEL_DELIVERY_ORDER,
						Permission.CAN_CLOSE_DELIVERY,
						Permission.CAN_APPROVE_DELIVERY,
						Permission.CAN_EDIT_DELIVERY
				};
		#endregion

		/// <summary>
		/// Вид BRD.
		/// </summary>
		private enum BrdCreationActionType
		{
			Delivery,
			Reserve,
			Banquet
		}

		/// <summary>
		/// Returns 2 permissions, or 6 when delivery is licensed; the caller's permission prompt is
		/// built from this list.
		/// </summary>
		public Permission[] GetPermissionsRequiredForCallAccept()
		{
			var result = ReservePermissions;
			if (Services.License.IsDeliveryEnabled)
			{
				result = result.Concat(DeliveryPermissions).ToArray();
			}
			return result;
		}

		public void OnCallAccepted(IAuthData authData, string phoneNumber)
		{
			if (authData == null)
			{
				throw new ArgumentNullException("authData");
			}
			if (phoneNumber == null)
			{
				throw new ArgumentNullException("phoneNumber");
			}

			// An existing booking takes priority; no new entity is offered when one is opened.
			if (SearchExistingBrdAndNavigateToIt(authData, phoneNumber))
			{
				return;
			}

			// Empty means no kind is permitted or the chooser was dismissed.
			var actionTypeMaybe = ChooseActionType(authData);
			if (actionTypeMaybe.IsEmpty)
			{
				return;
			}

			var customers = ViewManager.ExecuteWithProgressBar(
				() => Services.Search.SearchCustomersByPhone(phoneNumber),
				CommonUILocalResources.SearchProcessing);

			// Exactly one customer gets the entity directly. Otherwise allowSearch is true only
			// when several matched (Count > 0), so zero matches create by number without search.
			if (customers.Count == 1)
			{
				// The called number becomes the customer's main phone before the entity is
				// created.
				var customer = UpdateMainPhone(customers.Single(), phoneNumber);
				CreateBrdEntityForSingleCustomer(actionTypeMaybe.Value, customer, authData);
			}
			else
			{
				CreateBrdEntityWithCustomerSearch(actionTypeMaybe.Value, phoneNumber, customers.Count > 0, authData);
			}
		}

		/// <summary>
		/// Expects the customer to have a phone exactly equal to phoneNumber, because First throws
		/// otherwise. Example: phones A (main) and B, call from B: A loses the main flag, B gains
		/// it, and a rebuilt customer is returned. If B was already main, the customer is returned
		/// unchanged.
		/// </summary>
		private static ICustomerEntity UpdateMainPhone(ICustomerEntity customer, string phoneNumber)
		{
			if (customer.Phones.First(p => p.Number == phoneNumber).IsMain)
			{
				return customer;
			}
			var builder = customer.CreateBuilder();
			var phones = new List<Phone>(builder.Phones.Count);
			foreach (Phone phone in builder.Phones)
			{
				if (phone.IsMain)
				{
					phones.Add(phone.SetIsMainFlag(false));
				}
				else
				{
					phones.Add(phone.Number == phoneNumber ? phone.SetIsMainFlag(true) : phone);
				}
			}
			builder.SetPhones(phones);
			return builder.ToCustomer();
		}

		private static bool SearchExistingBrdAndNavigateToIt(IAuthData authData, string phoneNumber)
		{
			if (authData == null)
			{
				throw new ArgumentNullException("authData");
			}

			// Deliveries are checked before reservations. Only orders with a valid status that are
			// neither closed nor cancelled count, and the earliest delivery time wins.
			if (Services.License.IsDeliveryEnabled && authData.User.AllowedAny(DeliveryPermissions))
			{
				var delivery = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(
						o => Equals(o.Delivery.Phone, phoneNumber) &&
								o.IsOrderStatusValid(false) && o.Delivery.Status.NotIn(DeliveryStatus.Closed, DeliveryStatus.Cancelled))
							.OrderBy(o => o.Delivery.DeliverTime)
							.FirstOrDefault();
				if (delivery != null)
				{
					// The delivery is wrapped in its info model before being opened for editing.
					IDeliveryInfoModel model = Controller.ModelFactory.AddOrUpdateDeliveryInfo(delivery);
					Controllers.GetDeliveryOperations().EditDelivery(model);
					return true;
				}
			}
			// Reached also when a delivery search found nothing.
			if (authData.User.AllowedAny(ReservePermissions))
			{
				// Only new bookings count. Ordering by IsBanquet puts ordinary reservations
				// ahead of banquets, then the earliest one is taken.
				var reserve = Services.FrontEntities.GetAll<IReserveEntity>(r => Equals(r.Phone, phoneNumber) && r.Status == ReserveStatus.New)
							.OrderBy(r => r.IsBanquet)
							.ThenBy(r => r.DateTime)
							.FirstOrDefault();
				if (reserve != null)
				{
					Controllers.GetReservesOperations().EditReserve(reserve);
					return true;
				}
			}

			return false;
                }

		/// <summary>
		/// Создает BRD для найденного клиента и переходит к нему.
		/// </summary>
		/// <exception cref="InvalidEnumArgumentException">Выбранный вид BRD является неопределенным.</exception>
		private static void CreateBrdEntityForSingleCustomer(BrdCreationActionType creatingActionType, ICustomerEntity customer, IAuthData authData)
		{
			switch (creatingActionType)
			{
				case BrdCreationActionType.Delivery:
					Controllers.GetDeliveryOperations().CreateDeliveryAndNavigateToIt(customer);
					break;
				case BrdCreationActionType.Reserve:
					// Edit rights are passed separately because view-only reserve permission is
					// enough to get here.
					Controllers.GetReservesOperations().CreateReserveAndNavigateToIt(customer, authData.User.Allowed(Permission.CAN_EDIT_RESERVES));
					break;
				case BrdCreationActionType.Banquet:
					Controllers.GetReservesOperations().CreateBanquetAndNavigateToIt(customer, authData.User.Allowed(Permission.CAN_EDIT_RESERVES));
					break;
				default:
					throw new InvalidEnumArgumentException("creatingActionType", (int)creatingActionType, typeof(BrdCreationActionType));
			}
		}

		/// <summary>
		/// Создает BRD по номеру телефона, при необходимости направляя на поиск клиентов.
		/// </summary>
		/// <exception cref="InvalidEnumArgumentException">Выбранный вид BRD является неопределенным.</exception>
		private static void CreateBrdEntityWithCustomerSearch(BrdCreationActionType creatingActionType, string phoneNumber, bool allowSearch, IAuthData authData)
		{
			switch (creatingActionType)
			{
				case BrdCreationActionType.Delivery:
					// allowSearch lets the delivery screen look for customers by the number when
					// several matched.
					Controllers.GetDeliveryOperations().CreateDeliveryAndNavigateToIt(phoneNumber, allowSearch: allowSearch);
					break;
				case BrdCreationActionType.Reserve:
					Controllers.GetReservesOperations().CreateReserveAndNavigateToIt(phoneNumber, allowSearch, authData.User.Allowed(Permission.CAN_EDIT_RESERVES));
					break;
				case BrdCreationActionType.Banquet:
					Controllers.GetReservesOperations().CreateBanquetAndNavigateToIt(phoneNumber, allowSearch, authData.User.Allowed(Permission.CAN_EDIT_RESERVES));
					break;
				default:
					throw new InvalidEnumArgumentException("creatingActionType", (int)creatingActionType, typeof(BrdCreationActionType));
			}
		}

		private static Maybe<BrdCreationActionType> ChooseActionType(IAuthData authData)
		{
			if (authData == null)
			{
				throw new ArgumentNullException("authData");
			}

			// Build order decides chooser order: Delivery, then Reserve and Banquet together.
			var allowedActions = new List<BrdCreationActionType>();
			if (Services.License.IsDeliveryEnabled && authData.User.AllowedAny(DeliveryPermissions))
			{
				allowedActions.Add(BrdCreationActionType.Delivery);
			}
			if (authData.User.AllowedAny(ReservePermissions))
			{
				allowedActions.Add(BrdCreationActionType.Reserve);
				allowedActions.Add(BrdCreationActionType.Banquet);
			}
			// With nothing permitted, no popup is shown.
			if (allowedActions.Count == 0)
			{
				return Maybe<BrdCreationActionType>.Empty;
			}
			// The chooser model is disposed once the popup returns its selection.
			using (var model = ModelFactory.GetChooser(allowedActions, BrdCreationActionTypeToString, 3))
			{
				return ViewManager.ShowChooserPopup(model, BrdLocalResources.BrdCreationActionTitle);
			}
		}

		/// <summary>
		/// Supplies the localized label for each chooser entry; unknown values throw.
		/// </summary>
		private static string BrdCreationActionTypeToString(BrdCreationActionType value)
		{
			switch (value)
			{
				case BrdCreationActionType.Delivery:
					return BrdLocalResources.Delivery;
				case BrdCreationActionType.Reserve:
					return BrdLocalResources.Reserve;
				case BrdCreationActionType.Banquet:
					return BrdLocalResources.Banquet;
				default:
					throw new InvalidEnumArgumentException("value", (int)value, typeof(BrdCreationActionType));
			}
		}
	}
}
