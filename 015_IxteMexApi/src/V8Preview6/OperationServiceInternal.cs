/*
 * Turns closed server orders into API past-order objects, and returns (stornos) all or some of a
 * past order's items through the default cash register. StornoPastOrder and StornoPastOrderItems
 * both hand off to StornoPastOrderItemsImpl. It checks the register, the cafe session, the
 * payment, removal and order types, the taxation system and every item, then opens an edit session
 * and calls the cash register service's StornoProducts. Items become a list of main dishes with
 * modifier children through ConvertPastOrderItems, and ConvertPastOrderItem validates each item.
 * CreatePastOrder fills the shared groupOrdersForPastOrdersCache, and a later storno of the same
 * order reads it to pass the group order on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview6.Data;
using IxteMex.Api.V8Preview6.Editors;
using IxteMex.Api.V8Preview6.Extensions;
using IxteMex.Localization.Resources;
using PastOrderInternal = Brarovo.Data.PastOrder;
using ApiPastOrder = IxteMex.Api.Data.Orders.PastOrder;
using ApiPastOrderItem = IxteMex.Api.Data.Orders.PastOrderItem;
using ApiPastOrderPayment = IxteMex.Api.Data.Orders.PastOrderPayment;
using ApiPastOrderHrsTransaction = IxteMex.Api.Data.Orders.PastOrderHrsTransaction;
using ApiProductType = IxteMex.Api.Data.Assortment.ProductType;
using ApiTaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V8Preview6
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Private/protected

		/// <summary>
		/// Upper bound for both the total storno sum and each item sum. It is applied as ±MaxSum,
		/// because purchase items carry non-positive sums.
		/// </summary>
		private const decimal MaxSum = 9999999999999999999m;
		/// <summary>
		/// Item amounts must lie between MinAmount and MaxAmount inclusive and have at most three
		/// decimal places.
		/// </summary>
		private const decimal MinAmount = 0.001m;
		private const decimal MaxAmount = 999.999m;

		/// <summary>
		/// Copies the order's scalar fields and resolves each referenced entity by id into an API
		/// object. OrderType and ProductSize are resolved only when present. RestaurantSection and
		/// Product use Get, while the other references use TryGet.
		/// </summary>
		private static ApiPastOrder CreatePastOrder(PastOrderInternal order)
		{
			// caching group orders for correct printing of storno operations
			if (order.GroupOrder != null)
				groupOrdersForPastOrdersCache[order.OrderId] = new OrderIdAndNum { OrderId = order.GroupOrder.OrderId, OrderNum = order.GroupOrder.OrderNum };

			// A single projector serves the order, its items and its payments.
			var projector = new Projector();
			var pastOrder = new ApiPastOrder
			{
				OrderId = order.OrderId,
				CloseTime = order.CloseTime,
				Number = order.Number,
				OpenTime = order.OpenTime,
				CafeSessionNumber = order.CafeSessionNumber,
				CafeSessionOpenTime = order.CafeSessionOpenTime,
				FiscalChequeNumbers = order.FiscalChequeNumbers,
				TableNumber = order.TableNumber,
				OrderType = order.OrderType == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IOrderType>(order.OrderType.Id)),
				Cashier = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(order.Cashier.Id)),
				CashRegister = projector.CreateFrom(Services.ServerEntities.TryGet<ICashRegister>(order.CashRegister.Id)),
				Waiter = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(order.Waiter.Id)),
				RestaurantSection = projector.CreateFrom(Services.ServerEntities.Get<IRestaurantSection>(order.RestaurantSection.Id)),
				Items = order.Items.Select(item => new ApiPastOrderItem
				{
					Amount = item.Amount,
					IsMainDish = item.IsMainDish,
					Price = item.Price,
					SumWithDiscounts = item.SumWithDiscounts,
					SumWithoutDiscounts = item.SumWithoutDiscounts,
					Product = projector.CreateFrom(Services.ServerEntities.Get<IProduct>(item.Product.Id)),
					ProductSize = item.ProductSize == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IProductSize>(item.ProductSize.Id))
				}).ToList(),
				Payments = order.Payments.Select(payment => new ApiPastOrderPayment
				{
					IsPrepay = payment.IsPrepay(),
					Sum = payment.Sum,
					PaymentType = projector.CreateFrom(Services.ServerEntities.TryGet<IPaymentType>(payment.PaymentType.Id))
				}).ToList(),
				CardTransactions = order.CardTransactions.Select(transaction => new ApiPastOrderHrsTransaction
				{
					GuestHrsIdentifier = transaction.GuestHrsIdentifier,
					GuestName = transaction.GuestName,
					RoomNumber = transaction.RoomNumber
				}).ToList()
			};

			return pastOrder;
		}

		/// <summary>
		/// Storno of a whole order passes the past order itself. This lets the return carry the
		/// order id, a return comment and any cached group order.
		/// </summary>
		private void StornoPastOrder(IUser user, ApiPastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, ApiTaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// ToList snapshots the order's items as the read-only collection the implementation
			// expects.
			StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}

		/// <summary>
		/// Item-only storno has no past order, so no comment or order id is sent, and the
		/// group-order lookup uses Guid.Empty.
		/// </summary>
		private void StornoPastOrderItems(IUser user, IReadOnlyCollection<ApiPastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, ApiTaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}

		private void StornoPastOrderItemsImpl(IUser user, ApiPastOrder pastOrder, IReadOnlyCollection<ApiPastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, ApiTaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			#region Checks

			// Every check up to the edit session throws before the cafe session is touched, so a
			// rejected request changes nothing.
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
			{
				throw new ConstraintViolationException("Default cash register is not configured.");
			}

			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			{
				throw new ConstraintViolationException($"Cafe session is closed on cash register \"{cashRegister.FriendlyName}\" ({cashRegister.Id}).");
			}

			#region Payment type

			if (paymentType.Deleted)
			{
				throw new EntityUsingException(paymentType.Id, $"Payment type \"{paymentType.Name}\" is deleted.");
			}

			if (!Services.Payment.IsAvailableForReturnProducts(paymentType))
			{
				throw new EntityUsingException(paymentType.Id, $"Payment type \"{paymentType.Name}\" is not supported to storno past order items.");
			}

			#endregion Payment type

			#region Removal type

			if (removalType.Deleted)
			{
				throw new EntityUsingException(removalType.Id, $"Removal type \"{removalType.Name}\" is deleted.");
			}

			if (!removalType.IsValidForReturnProducts())
			{
				throw new EntityUsingException(paymentType.Id, $"Removal type \"{removalType.Name}\" is not supported to storno past order items.");
			}

			// Passing true asks whether the removal type also writes products off. If it does, the
			// first non-deleted configurable payment type whose document type is WriteOff becomes
			// the document payment type, and having none is an error.
			var withWriteoff = removalType.IsValidForReturnProducts(true);
			var documentPaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>().OfType<IConfigurablePaymentType>().FirstOrDefault(p => p.DocumentType == CashServer.Services.Data.Documents.DocumentType.WriteOff);
			if (withWriteoff && (documentPaymentType == null))
			{
				throw new ConstraintViolationException("There is no document payment type to storno past order items with write off.");
			}

			#endregion Removal type

			#region Restaurant section

			if (restaurantSection.Store == null)
			{
				throw new EntityUsingException(restaurantSection.Id, $"Restaurant section \"{restaurantSection.Name}\" must have store.");
			}

			#endregion Restaurant section

			#region Order type

			if (orderType != null && orderType.Deleted)
			{
				throw new EntityUsingException(orderType.Id, $"Order type \"{orderType.Name}\" is deleted.");
			}

			#endregion Order type

			#region Taxation system

			// A null taxation system skips this check. A non-null one must be among the systems
			// the current group allows for returns without an order.
			var taxationSystem = apiTaxationSystem.ConvertToBrarovo();
			if (taxationSystem != null && !GroupExtensions.GetAvailableTaxationSystemsToReturnWithoutOrder(ServiceFactory.Instance.Config.Group.Current).Contains(taxationSystem))
			{
				throw new ConstraintViolationException($"Taxation system \"{apiTaxationSystem.Value}\" is not supported to storno past order items.");
			}

			#endregion Taxation system

			#region Products

			// ConvertPastOrderItems is a lazy iterator, so ToList runs all item validation here,
			// before the edit session opens. The total adds the Sum of the returned entries, which
			// are main dishes only, because modifiers are attached as children.
			var data = ConvertPastOrderItems(items, restaurantSection, cashRegister, paymentType, withWriteoff, orderType, taxationSystem).ToList();
			var totalSum = data.Sum(i => i.Sum);
			// The total is bounded on both sides because purchase items bring negative sums into
			// it.
			if (totalSum > MaxSum)
			{
				throw new ConstraintViolationException($"Past order items sum {totalSum} cannot be greater than {MaxSum}.");
			}

			if (totalSum < -MaxSum)
			{
				throw new ConstraintViolationException($"Past order items sum {totalSum} cannot be less than {-MaxSum}.");
			}

			#endregion Products

			#endregion Checks

			#region Cash register

			// The using block ends the edit session when the storno finishes or throws. A null
			// session, or a missing cafe session, means other cash operations hold the register.
			using (var editSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				// Cash register is online and cafe session is open.
				var cafeSession = Services.CafeSessions[cashRegister];
				if ((editSession == null) || (cafeSession == null))
				{
					throw new CafeSessionException("Cannot storno past order items because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				// Storno with write-off needs CAN_STORN_CLOSED_ORDERS, and storno without it needs
				// CAN_STORN_CLOSED_ORDERS_WITHOUT_WRITEOFF.
				var permission = withWriteoff ? Permission.CAN_STORN_CLOSED_ORDERS : Permission.CAN_STORN_CLOSED_ORDERS_WITHOUT_WRITEOFF;
				EditSessionWriter.CheckPermission(user, "storno past order items", permission);

				// A source drawer is looked up only when the payment type opens the drawer and
				// drawer mapping is on. Otherwise fromCashDrawer stays null.
				var useCashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
				ICashDrawer fromCashDrawer = null;
				if (paymentType.OpenCashDrawerOnPay && useCashDrawersMapping)
				{
					var sourceDrawer = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
					if (sourceDrawer == null)
					{
						throw new ConstraintViolationException("Cannot storno past order items because there is no user with cash drawer.");
					}
					fromCashDrawer = sourceDrawer.CashDrawer;
				}

				// A positive cash refund must be covered by cash on hand. With mapping that is the
				// drawer's transaction sum; without it, the register's calculated book cash. For
				// example, a total of 500 against 300 available throws.
				if ((paymentType is ICashPaymentType) && totalSum > decimal.Zero)
				{
					var availableSum = useCashDrawersMapping ? cafeSession.GetCashTransactionSum(fromCashDrawer?.Id) : cafeSession.GetCalculatedBookCash();
					if (totalSum > availableSum)
					{
						throw new ConstraintViolationException("Cannot storno past order items because there is no cash money " + (useCashDrawersMapping ? "in the cash drawer" : "in the cash register") + ".");
					}
				}

				// Cheque additional info is validated against the register before the storno is
				// sent.
				EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

				// The return comment is formatted with the past order's number, its close time as
				// dd.MM.yy HH:mm, and its cafe session number.
				var pastOrderComment = pastOrder != null ?
					string.Format(PastOrdersLocalResources.ReturnOrderComment, pastOrder.Number, pastOrder.CloseTime.ToString("dd.MM.yy HH:mm"), pastOrder.CafeSessionNumber) :
					null;
				var orderNumAndId = pastOrder != null ? new OrderIdAndNum(pastOrder.OrderId, pastOrder.Number) : null;
				OrderIdAndNum groupOrderNumAndId;
				// groupOrderNumAndId stays null when the key has no entry, as with item-only
				// stornos that look up Guid.Empty.
				groupOrdersForPastOrdersCache.TryGetValue(pastOrder?.OrderId ?? Guid.Empty, out groupOrderNumAndId);
				var stornoResult = Services.CashRegister.StornoProducts(orderNumAndId, groupOrderNumAndId, cafeSession, paymentType, restaurantSection, data, user, Services.DataFactory.CreateAuthData(user), removalType, orderType, chequeAdditionalInfo.ConvertFromApi(), withWriteoff, documentPaymentType, taxationSystem, apiOrganizationDetailsInfo.ConvertFromApi(), pastOrderComment);
				// A failed result becomes an exception carrying the service's message, so callers
				// never see a silent failure.
				if (!stornoResult.Success)
				{
					throw new PaymentActionFailedException($"Storno past order items failed. {stornoResult.Message}");
				}
			}

			#endregion Cash register
		}

		/// <summary>
		/// Groups a flat item list into main dishes with their modifiers. Each main dish starts a
		/// new group, and each following non-main item joins the latest one. For example, [Dish A,
		/// Mod x, Mod y, Dish B] yields A with children x and y, then B. Since this is an iterator,
		/// these checks run only on enumeration.
		/// </summary>
		private IEnumerable<ReturnProductData> ConvertPastOrderItems(IReadOnlyCollection<ApiPastOrderItem> items, IRestaurantSection section, ICashRegister cashRegister, IPaymentType paymentType, bool withWriteoff, IOrderType orderType, TaxationSystem taxationSystem)
		{
			var dish = items.FirstOrDefault();
			if (dish == null)
			{
				// An empty collection is rejected because there is no main dish to start from.
				throw new ArgumentOutOfRangeException("items", "Collection of past order items cannot be empty.");
			}

			if (!dish.IsMainDish)
			{
				throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
			}

			var parent = ConvertPastOrderItem(dish, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
			// The parent is yielded before its modifiers are added. The caller holds the same
			// object, so children added later still appear under it.
			yield return parent;

			foreach (var item in items.Skip(1))
			{
				// Only modifiers receive a parent, which ConvertPastOrderItem requires.
				var modifier = ConvertPastOrderItem(item, item.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);

				if (item.IsMainDish)
				{
					parent = modifier;
					yield return parent;
				}
				else
				{
					parent.Children.Add(modifier);
				}
			}
		}

		/// <summary>
		/// Validates one item and builds its ReturnProductData. Any rule broken throws, and no
		/// partial data is returned.
		/// </summary>
		private ReturnProductData ConvertPastOrderItem(ApiPastOrderItem item, ReturnProductData parent, IRestaurantSection section, ICashRegister cashRegister, IPaymentType paymentType, bool withWriteoff, IOrderType orderType, TaxationSystem taxationSystem)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			#region Checks

			// A main dish must have no parent, and a modifier must have one. The grouping in
			// ConvertPastOrderItems keeps this true.
			if (item.IsMainDish && (parent != null))
			{
				throw new ArgumentException($"Product \"{item.Product.Name}\" ({item.Product.Id}) is main dish so it cannot has parent.");
			}

			if (!item.IsMainDish && (parent == null))
			{
				throw new ArgumentException($"Product \"{item.Product.Name}\" ({item.Product.Id}) is modifier so it must has parent.");
			}

			var product = GetProductSource(item.Product);
			// Only dish, modifier, goods and service products can be refunded, and every other
			// type is rejected.
			if (product.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS, ProductType.SERVICE))
			{
				throw new ConstraintViolationException("Unsupported product type \"{0}\" of past order item \"{1}\" ({2}). Only \"{3}\", \"{4}\", \"{5}\" and \"{6}\" product types allowed.", item.Product.Type, product.Name, product.Id, ApiProductType.Modifier, ApiProductType.Dish, ApiProductType.Good, ApiProductType.Service);
			}

			// A modifier's size must match its main dish's size. The three messages separate a
			// missing modifier size, a missing dish size and two different sizes.
			var size = item.ProductSize != null ? GetProductSizeSource(item.ProductSize) : null;
			if (!item.IsMainDish && (parent.Size != size))
			{
				if (size == null)
				{
					throw new ConstraintViolationException($"Modifier \"{product.Name}\" ({product.Id}) size is null but main dish \"{parent.Dish.Name}\" ({parent.Dish.Id}) size is \"{parent.Size.Name}\" ({parent.Size.Id}).");
				}

				if (parent.Size == null)
				{
					throw new ConstraintViolationException($"Modifier \"{product.Name}\" ({product.Id}) size is \"{size.Name}\" ({size.Id}) but main dish \"{parent.Dish.Name}\" ({parent.Dish.Id}) size is null.");
				}

				throw new ConstraintViolationException($"Modifier \"{product.Name}\" ({product.Id}) size is \"{size.Name}\" ({size.Id}) but to main dish \"{parent.Dish.Name}\" ({parent.Dish.Id}) size is \"{parent.Size.Name}\" ({parent.Size.Id}).");
			}

			// Products that can carry a mark are rejected for past-order storno.
			if (product.CanSetMark())
			{
				throw new ConstraintViolationException("Product \"{0}\" ({1}) with mark therefore storno past order item is not supported.", product.Name, product.Id);
			}

			// Purchase products are allowed only on a virtual register or with a payment type that
			// prints no cheque, and never with write-off.
			if (product.IsForPurchase)
			{
				#region Cashregister

				if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
				{
					throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item on non-virtual cash register \"{2}\" is not supported.", product.Name, product.Id, cashRegister.FriendlyName);
				}

				#endregion cashregister

				#region WithWriteoff

				if (withWriteoff)
				{
					throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item with write off is not supported.", product.Name, product.Id);

				}

				#endregion WithWriteoff
			}

			#region Amount

			// For example, 0.0005 is rejected as too small and 1000 as too large.
			if (item.Amount < MinAmount)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is too small, it cannot be less than {MinAmount}.");
			}

			if (item.Amount > MaxAmount)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is to large, it cannot be greater than {MaxAmount}.");
			}

			// Check whether the count of fractional digit to maximum 3.
			if (item.Amount - Math.Round(item.Amount, 3) != decimal.Zero)
			{
				// For example, 1.2345 rounds to 1.234, so the difference of 0.0005 rejects it.
				throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} has more than 3 decimal places.");
			}

			#endregion Amount

			#region Sum

			// The sum must already be rounded to the currency's precision, so the money rounding
			// must leave it unchanged.
			if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts) != decimal.Zero)
			{
				throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{product.Name}\" ({product.Id}) doesn\'t fit for the currency settings.");
			}

			// Sign rules by product kind: ordinary items need a sum from 0 to MaxSum, and purchase
			// items need a sum from -MaxSum to 0.
			if (!product.IsForPurchase)
			{
				#region Product is NOT ForPurchase

				if (item.SumWithDiscounts < decimal.Zero)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{product.Name}\" ({product.Id}) must be greater than or equal to zero.");
				}

				if (item.SumWithDiscounts > MaxSum)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{product.Name}\" ({product.Id}) cannot be greater than {MaxSum}.");
				}

				#endregion Product is NOT ForPurchase
			}
			else
			{
				#region Product is ForPurchase

				if (item.SumWithDiscounts > decimal.Zero)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{product.Name}\" ({product.Id}) is for purchase therefore sum must be less than or equal to zero.");
				}

				if (item.SumWithDiscounts < -MaxSum)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{product.Name}\" ({product.Id}) is for purchase therefore sum cannot be less than {-MaxSum}.");
				}

				#endregion Product is ForPurchase
			}

			#endregion Sum

			#endregion Checks

			// The unit price comes from the discounted sum, for example 150 / 3 = 50. The amount
			// is at least MinAmount, so the division cannot be by zero.
			var price = item.SumWithDiscounts / item.Amount;
			// The tax category depends on the product, its size, the order type and the chosen
			// taxation system.
			var taxCategory = Services.PriceList.GetTaxCategory(product, size, orderType, taxationSystem);
			// The main-dish flag decides the parent again here, so a main dish is never linked to
			// a previous group.
			var data = new ReturnProductData(product, size, price, item.Amount, item.SumWithDiscounts, taxCategory, item.IsMainDish ? null : parent, section);

			#region Final product checks

			// Cooking place type and cooking place are read from the constructed data, so they can
			// only be checked after construction.
			if (data.CookingPlaceType == null)
			{
				throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place type.", data.Dish.Name, data.Dish.Id);
			}

			if (data.CookingPlace == null)
			{
				throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place.", data.Dish.Name, data.Dish.Id);
			}

			#endregion Final product checks

			return data;
		}

		#endregion Private/protected
	}
}
