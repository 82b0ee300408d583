extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using ApiChequeAdditionalInfo = IxteMexApiV6::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IOrderCookingItem = IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IOrderServiceItem = IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderServiceItem;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Api.V6.Editors
{
	/// <summary>
	/// The checks and conversions V6's OperationService calls, after V5's copy where they check a
	/// permission (V6's CheckPermission takes a message format, as V5's does) and after V7's
	/// otherwise, with V6's contract types.
	/// </summary>
	internal sealed partial class EditSessionWriter
	{
		internal static void CheckCardNumber(string cardNumber)
		{
			PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), false, 60);
			if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
			{
				throw new InvalidOperationException("The card's number has invalid format: " + cardNumber);
			}
		}

		/// <summary>
		/// Duplicate discounts and service-fee conflicts from the discount service are rethrown as
		/// EntityUsingException keyed by the discount type id.
		/// </summary>
		internal static void AddDiscountItem(IBaseOrderBuilder order, IDiscountItem discountItem)
		{
			try
			{
				Services.Discounts.AddOrderDiscountItem(order, discountItem, true);
			}
			catch (DiscountOrIncreaseAlreadyExistsException)
			{
				throw new EntityUsingException(discountItem.Type.Id, $"Such discount or increase already in the order (Id = {order.Id})");
			}
			catch (ServiceFeeAlreadyExistsException)
			{
				throw new EntityUsingException(discountItem.Type.Id, $"Such discount or increase belongs to service fee which is already in the order (Id = {order.Id})");
			}
		}

		internal static void CheckAddDiscountPermission(IUser user)
		{
			CheckPermission(user, "Access denied. User must have {0} permission to add discount.", Permission.CAN_INCREASE_AND_DISCOUNT);
		}

		internal static void CheckAssignPriceCategoryByCardPermission(IUser user)
		{
			CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "Access denied. User must have {0} or {1} permission to assign price category by card number.",
				Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER);
		}

		/// <summary>
		/// Activity is checked first, then the order's restaurant section, then its service type;
		/// the first failing condition decides the error.
		/// </summary>
		internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order)
		{
			if (!discountType.IsActive())
			{
				throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active.", discountType.Id, discountType.Name);
			}
			if (!discountType.CanApplyFor(order.RestaurantSection))
			{
				throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).",
					discountType.Id, discountType.Name, order.RestaurantSection.Name, order.RestaurantSection.Id);
			}
			if (!discountType.CanApplyFor(order.GetOrderServiceType()))
			{
				throw new EntityUsingException(discountType.Id, "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.",
					discountType.Id, discountType.Name, order.GetOrderServiceType());
			}
		}

		/// <summary>
		/// Unless several customers may be bound to an order, the card discounts, the applied price
		/// category and the customer ids are dropped together.
		/// </summary>
		internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData)
		{
			if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
			{
				return;
			}
			// ToArray takes a snapshot: removing discounts changes the collection being enumerated.
			foreach (var discount in orderBuilder.Discounts.Items.Select(item => item as ICardDiscountItem).Where(item => item != null).ToArray())
			{
				Services.Discounts.RemoveOrderDiscountItem(orderBuilder, discount, authData.User);
			}
			if (orderBuilder.AppliedPriceCategory != null)
			{
				Services.Orders.AssignPriceCategory(orderBuilder, null);
			}
			orderBuilder.CustomerIds.Clear();
		}

		/// <summary>Throws when the service item is not in the order.</summary>
		internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItem service, IBaseOrderBuilder order)
		{
			var item = order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == service.Id);
			if (item == null)
			{
				throw new EntityNotFoundException(service.Id, typeof(IOrderServiceItem));
			}
			return item;
		}

		/// <summary>
		/// Every requested cooking item must exist in the order; the first id with no match throws
		/// when the sequence is enumerated.
		/// </summary>
		internal static IEnumerable<ICookingOrderItemBuilder> ConvertOrderCookingItems(IEnumerable<IOrderCookingItem> products, IBaseOrderBuilder order)
		{
			foreach (Pair<IOrderCookingItem, Maybe<ICookingOrderItemBuilder>> item in products.LeftOuterJoin(
				order.Items.OfType<ICookingOrderItemBuilder>(), item => item.Id, item => item.Id))
			{
				if (item.Second.IsEmpty)
				{
					throw new EntityNotFoundException(item.First.Id, typeof(IOrderCookingItem));
				}
				yield return item.Second.Value;
			}
		}

		/// <summary>
		/// Relies on the order of OrderTypeFillRequirements: the check is skipped when the
		/// configured requirement ranks above the one asked for, or when no order type serves the hall.
		/// </summary>
		public static void CheckOrderTypeFilledIfRequired(IBaseOrderBuilder order, OrderTypeFillRequirements requirements)
		{
			if (order is IDeliveryOrderBuilder || order.OrderType != null)
			{
				return;
			}
			if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements > requirements
				|| Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(orderType => orderType.OrderServiceType != OrderServiceTypes.Common))
			{
				return;
			}
			throw new ConstraintViolationException("Order type cannot be null.");
		}

		/// <summary>
		/// Prices and discounts are computed only when the caller does not pass them. The user
		/// needs CAN_CANCEL_BILL as soon as one affected entry's result sum differs from its
		/// confirmed sum.
		/// </summary>
		public static void CheckBillCancelledWithoutConfirmationAndResultSums(IBaseOrder order, IUser user,
			IOrderPrices orderPrices = null, IReadOnlyCollection<IAppliedDiscountItem> discounts = null)
		{
			if (order.BillCancelledWithoutConfirmation)
			{
				orderPrices = orderPrices ?? Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				discounts = discounts ?? Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
				foreach (var entry in Services.Orders.GetIncludedItems(order)
					.SelectMany(i => i.WithIncludedChildren())
					.Where(e => e.BillCancelledWithoutConfirmation()))
				{
					// Round discounts are left out of the per-entry sum.
					var resultPrice = Services.Orders.GetOrderEntryResultSum(entry, order, orderPrices,
						discounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);
					if (entry.ConfirmedResultSum != resultPrice)
					{
						CheckPermission(user, "Access denied. User must have {0} permission to edit orders which bill cancelled without confirmation.", Permission.CAN_CANCEL_BILL);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Checks run from cheapest to broadest: deletion, enabled state (hidden types pass only
		/// when allowHidden is true), validity for orders, then compatibility with the order kind.
		/// </summary>
		internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrder order, bool allowHidden = false)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentType.Deleted)
			{
				throw new EntityUsingException(paymentType.Id, "Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);
			}
			if (!Services.Payment.IsEnabled(paymentType, allowHidden))
			{
				throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled.", paymentType.Name, paymentType.Id);
			}
			if (!Services.Payment.IsPaymentTypeValidForOrders(paymentType))
			{
				throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled for orders.", paymentType.Name, paymentType.Id);
			}
			// Compatibility depends only on whether the order is a delivery order.
			if (!Services.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrder))
			{
				throw new ConstraintViolationException("Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
			}
		}

		internal static void CheckReserveEditPermission(IUser user)
		{
			CheckPermission(user, "Access denied. User must have {0} permission to edit reserves and banquets.", Permission.CAN_EDIT_RESERVES);
		}

		public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus)
		{
			if (reserveStatus != ReserveStatus.New)
			{
				throw new ConstraintViolationException("Cannot apply changes to reserve with “{0}” status.", reserveStatus);
			}
		}

		/// <summary>Local time is used unless the caller passes its own timestamp.</summary>
		internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null)
		{
			reserve.Modified = now ?? DateTime.Now;
			reserve.ModifiedBy = user;
		}

		/// <summary>
		/// A null info asks for no receipt options; each filled option must be supported by the
		/// cash register.
		/// </summary>
		internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, ApiChequeAdditionalInfo info)
		{
			if (cashRegister == null)
			{
				throw new ArgumentNullException(nameof(cashRegister));
			}
			if (info == null)
			{
				return;
			}
			if (!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
			{
				throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support sms sending.");
			}
			if (!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
			{
				throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support email sending.");
			}
			if (!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported())
			{
				throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support settlement place in a cheque.");
			}
		}

		/// <summary>
		/// The contract has no retail address nor internet payment flag: they go as null and false.
		/// </summary>
		internal static ChequeAdditionalInfo ConvertChequeAdditionalInfo(ApiChequeAdditionalInfo info)
		{
			return new ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, null, info.SettlementPlace, false);
		}
	}
}
