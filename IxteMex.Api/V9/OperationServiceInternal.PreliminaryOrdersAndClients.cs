/*
 * Maps API calls for preliminary orders, discount cards, order clients and external payment types
 * onto the cash server services. For preliminary orders, the number, origin name and every product
 * and modifier item are checked and converted into service items before anything is created or
 * changed. Discount card writes are built locally and then queued for the server as a by-value
 * save. Adding or removing an order client takes the order lock, edits a builder created from the
 * order, and saves the builder with the locked objects before the lock is released in a finally
 * block.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.V9;
using IxteMex.Api.Extensions;
namespace IxteMex.Api.V9
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using log4net;

	using Brarovo.Framework;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.Data.PreliminaryOrders;
	using Brarovo.CashServer.Services.Data.CardParsers;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.CashServer.Services.Data.Discounts;
	using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.Data;

	using DataTransferObjects = IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;

	using IxteMex.Api.V9.Editors;

	using Exceptions;
	using Extensions;

	using static System.FormattableString;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders()
		{
			// Lookup by any means in this file skips soft-deleted orders, so callers never see an
			// order whose Deleted flag is set.
			return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
		}

		static IPreliminaryOrder GetPreliminaryOrderById(Guid id)
		{
			// Wraps the try-variant so that missing and soft-deleted orders are reported the same
			// way, as EntityNotFoundException.
			IPreliminaryOrder result = TryGetPreliminaryOrderById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			}

			return result;
		}

		static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id)
		{
			// A stored but soft-deleted order is treated as absent, giving the same null as an
			// unknown id.
			IPreliminaryOrder result = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);

			if (result == null || result.Deleted)
			{
				return null;
			}

			return result;
		}

		IPreliminaryOrder CreatePreliminaryOrder(string number, string originName,
			IReadOnlyList<DataTransferObjects.PreliminaryOrderItemProduct> products)
		{
			// All validation runs before the service call, so a bad number, origin name or item
			// leaves no partly created order.
			CheckPreliminaryOrderNumber(number);
			CheckPreliminaryOrderOriginName(originName);

			PreliminaryOrderProductItem[] productItems = ConvertPreliminaryOrderItems(products);

			return Services.PreliminaryOrders.CreateOrder(number, originName, productItems);
		}

		static void DeletePreliminaryOrder(Guid orderId)
		{
			// Deleting an unknown or already deleted order returns quietly, so repeated deletes
			// are harmless; ChangePreliminaryOrder throws in the same situation.
			IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

			if (order == null || order.Deleted)
			{
				return;
			}

			Services.PreliminaryOrders.DeleteOrder(order);
		}

		void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName,
			IReadOnlyList<DataTransferObjects.PreliminaryOrderItemProduct> newProducts)
		{
			IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

			if (order == null || order.Deleted)
			{
				throw new EntityNotFoundException(orderId, typeof(IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			}

			// Input is validated and converted only after the order is known to exist, so a
			// missing order is reported before any constraint error.
			CheckPreliminaryOrderNumber(newNumber);

			CheckPreliminaryOrderOriginName(newOriginName);

			PreliminaryOrderProductItem[] productItems = ConvertPreliminaryOrderItems(newProducts);

			try
			{
				Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, productItems);
			}
			catch (OrderWasDeletedException)
			{
				throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			}
			catch (ProductNotFoundException ex)
			{
				throw new PreliminaryOrderEditTemporaryUnavailableException(ex.Message);
			}
			catch (RemoteCallException ex)
			{
				throw new PreliminaryOrderEditTemporaryUnavailableException(ex.Message);
			}
		}

		static Guid GetPreliminaryOrderSource(IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order)
		{
			// The API order is resolved only through its Id; it is not checked for existence here.
			return order.Id;
		}

		static void CheckPreliminaryOrderNumber(string number)
		{
			// A null number passes, because the lifted comparison null > 50 is false. A
			// 51-character number throws, and a 50-character number passes.
			if (number?.Length > 50)
			{
				throw new ConstraintViolationException(
					"Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
					50, number, number.Length);
			}
		}

		static void CheckPreliminaryOrderOriginName(string originName)
		{
			// Null means no origin name and is accepted. An empty or whitespace-only string is
			// rejected, and so is any name longer than 20 characters.
			if (originName == null)
				return;

			if (string.IsNullOrWhiteSpace(originName))
			{
				throw new ConstraintViolationException("Origin name must be non-empty string.");
			}

			if (originName.Length > 20)
			{
				throw new ConstraintViolationException(
					"Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
					20, originName, originName.Length);
			}
		}

		PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<DataTransferObjects.PreliminaryOrderItemProduct> productsItems)
		{
			if (productsItems == null)
			{
				throw new ArgumentNullException(nameof(productsItems));
			}

			// The result has the same length and order as the input, so item i of the DTO list
			// becomes item i of the service array. An empty list gives an empty array.
			PreliminaryOrderProductItem[] result = new PreliminaryOrderProductItem[productsItems.Count];

			for (int i = 0; i < productsItems.Count; i++)
			{
				result[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
			}

			return result;
		}

		PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(DataTransferObjects.PreliminaryOrderItemProduct productItem)
		{
			if (productItem == null)
			{
				throw new ArgumentNullException(nameof(productItem));
			}

			// Accepted amounts run from 0.001 to 999.999 inclusive.
			if (productItem.Amount < 0.001M)
			{
				throw new ConstraintViolationException(
					"Product item amount {0} is too small, it cannot be less than {1}.",
					productItem.Amount, 0.001M);
			}

			if (productItem.Amount > 999.999M)
			{
				throw new ConstraintViolationException(
					"Product item amount {0} is to large, it cannot be greater than {1}.",
					productItem.Amount, 999.999M);
			}

			// Rounding to 3 places shows any extra digits. For example, 2.5001 rounds to 2.500 and
			// leaves a difference of 0.0001, so it throws, while 2.5 gives a difference of 0 and
			// passes.
			if (productItem.Amount - Math.Round(productItem.Amount, 3) != 0M)
			{
				throw new ConstraintViolationException(
					"Product item amount {0} has more than 3 decimal places.", productItem.Amount);
			}

			if (productItem.Dish.Type.NotIn(IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Dish, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Goods))
			{
				throw new ConstraintViolationException(
					"Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
					productItem.Dish.Type, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Dish, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Goods);
			}

			// DTO references are resolved to front-side products here; the size is resolved only
			// when one is given.
			IProduct dish = GetProductSource(productItem.Dish);

			IProductSize size = productItem.ProductSize == null ? null : GetProductSizeSource(productItem.ProductSize);

			// A size is required exactly when the product has a scale. The size must belong to
			// that same scale and must not be one of the product's disabled sizes.
			if (dish.Scale != null && size == null)
			{
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) has scale, so the product size must be specified.", dish.Name, dish.Id);
			}

			if (dish.Scale == null && size != null)
			{
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.", dish.Name, dish.Id);
			}

			if (size != null)
			{
				if (size.Scale != dish.Scale)
				{
					throw new ConstraintViolationException(
						"Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.", size.Name, size.Id, dish.Name, dish.Id);
				}

				if (dish.DisabledSizes.Contains(size))
				{
					throw new ConstraintViolationException(
						"Size “{0}” ({1} is disabled for the product “{2}” ({3}).", size.Name, size.Id, dish.Name, dish.Id);
				}
			}

			// An empty modifier list is accepted, but a null one is not.
			if (productItem.Modifiers == null)
			{
				throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));
			}

			PreliminaryOrderModifierItem[] modifiers = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];

			// Child and non-child modifiers keep separate dish sets. The same dish may therefore
			// appear once of each kind, but twice within one kind throws.
			HashSet<IProduct> childModifiersDishes = new HashSet<IProduct>();
			HashSet<IProduct> simpleModifiersDishes = new HashSet<IProduct>();

			for (int i = 0; i < productItem.Modifiers.Count; i++)
			{
				// Each modifier is converted and validated before the duplicate check, so an
				// invalid modifier fails with its own error first.
				PreliminaryOrderModifierItem modifier = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);

				if (modifier.IsChildModifier)
				{
					if (!simpleModifiersDishes.Add(modifier.Dish))
					{
						throw new ConstraintViolationException(
							"Product item modifiers collection contains more than one simple modifier items with same dish.");
					}
				}
				else
				{
					if (!childModifiersDishes.Add(modifier.Dish))
					{
						throw new ConstraintViolationException(
							"Product item modifiers collection contains more than one child modifier items with same dish.");
					}
				}

				modifiers[i] = modifier;
			}

			return new PreliminaryOrderProductItem(dish, productItem.Amount, size, modifiers);
		}

		PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(DataTransferObjects.PreliminaryOrderItemModifier modifierItem)
		{
			if (modifierItem == null)
			{
				throw new ArgumentNullException(nameof(modifierItem));
			}

			// Accepted modifier amounts run from 1 to 99 inclusive.
			if (modifierItem.Amount < 1)
			{
				throw new ConstraintViolationException(
					"Modifier item amount {0} is too small, it must be greater than zero.",
					modifierItem.Amount);
			}

			if (modifierItem.Amount > 99)
			{
				throw new ConstraintViolationException(
					"Modifier item amount {0} is too large, it cannot be greater than {1}.",
					modifierItem.Amount, 99);
			}

			// Child modifiers must use a Modifier-type product. Other modifiers accept the same
			// three product types as product items.
			if (modifierItem.IsChildModifier)
			{
				if (modifierItem.Dish.Type != IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier)
				{
					throw new ConstraintViolationException(
						"Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
						modifierItem.Dish.Type, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier);
				}
			}
			else
			{
				if (modifierItem.Dish.Type.NotIn(IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Dish, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Goods))
				{
					throw new ConstraintViolationException(
						"Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
						modifierItem.Dish.Type, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Dish, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Goods);
				}
			}

			return new PreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
		}

		static void EnablePreliminaryOrdersScreen()
		{
			Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
		}

		static IDiscountCard SearchDiscountCardByNumber(string cardNumber)
		{
			var cardInfo = Services.Discounts.GetCardInfo(cardNumber);

			// Returns null both when no card is found and when the card info found is not an
			// IDiscountCard.
			return cardInfo as IDiscountCard;
		}

		private static IDiscountCard CreateDiscountCard(
			string cardNumber, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
        {
			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));

			if (ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));

			// Exactly one of price category and discount type must be given. Both or neither
			// throws before the card number is checked.
			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");

			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), true, 60);
			EditSessionWriter.CheckCardNumber(cardNumber);

			// The number must not already belong to a discount card. This check runs after the
			// format checks, so a malformed number fails on format first.
			var existingCardInfo = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
			if (existingCardInfo != null)
				throw new InvalidOperationException(string.Format("Discount card with number {0} already exists: {1}", cardNumber, existingCardInfo.Id));

			var cardInfo = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as ICardDiscountType);

			// The new card is returned after being queued for the server, not after the server has
			// stored it.
			SendDiscountCardToServer(cardInfo);

			return cardInfo;
		}

		private static IDiscountCard UpdateDiscountCard(Guid id, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
		{
			if (ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));

			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");

			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			// The card is looked up among server entities, and an unknown id is reported as an
			// argument error. The same either/or rule for price category and discount type is
			// applied before the lookup.
			var cardInfo = Services.ServerEntities.TryGet<IDiscountCard>(id);
			if (cardInfo == null)
				throw new ArgumentException(string.Format("Discount card with id {0} doesn't exist.", id), nameof(id));

			cardInfo.Update(ownerName, cardDiscountType as ICardDiscountType, priceCategory);

			SendDiscountCardToServer(cardInfo);

			return cardInfo;
		}

		private static void SendDiscountCardToServer(IDiscountCard discountCard)
		{
			// Each call queues a fresh task id carrying a by-value copy of the card's persisted
			// form. Two saves of the same card become two queue entries that share the card Id.
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(new ByValueSaveOrUpdateEntity(
				Guid.NewGuid(),
				ObjectType.DiscountCard,
				discountCard.Id,
				new ByValue<PersistedEntity>(discountCard.ConvertTo())));
		}

		private static void AssignPriceCategory(
			IBaseOrderBuilder orderBuilder,
			IClientPriceCategory priceCategory,
			IDiscountCardInfo discountCard,
			AuthCard authCard,
			Guid clientId)
		{
			if (orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));

			// A null category is passed on as a null applied category, which clears any price
			// category on the builder.
			IAppliedPriceCategory appliedPriceCategory =
				priceCategory == null
				? null
				: Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId);

			Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
		}

		bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
		{
			// Declared outside the try so the finally block can release the lock. It stays null if
			// GetLockSilent throws, which the ?. call handles.
			Brarovo.CashServer.Services.Data.LockInfo.ILockHolder orderLock = null;
			try
			{
				orderLock = GetLockSilent(order);
				CheckLock(orderLock);

				// Deleted and blacklisted clients are rejected before any order edit begins.
				if (client.IsDeleted)
				{
					throw new EntityUsingException(client.Id, "Client is deleted.");
				}

				if (client.InBlackList)
				{
					throw new EntityUsingException(client.Id, "Client in blacklist.");
				}

				IAuthData authData = Services.DataFactory.CreateAuthData(user);

				// Clients whose card number is blank or whitespace are bound with no card. A card
				// number that does not resolve to an IDiscountCard also gives no card.
				IDiscountCard discountCard = string.IsNullOrWhiteSpace(client.CardNumber)
					? null
					: Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard;

				IBaseOrderBuilder builder = order.CreateBuilder();

				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

				// Card discounts and price categories are applied here only when the BraratroCard51
				// service is off; otherwise the customer is bound with no card effect from this
				// method.
				if (discountCard != null && !Services.BraratroCard51.IsEnabled)
				{
					// When the card has both a discount type and a price category, only the
					// discount type is applied. The price category branch runs only when the type
					// is null.
					if (discountCard.Type != null)
					{
						EditSessionWriter.CheckAddDiscountPermission(user);

						if (discountCard.Type == null)
						{
							throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
						}
						if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
						{
							throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
								discountCard.Type.Id, discountCard.Type.Name);
						}

						EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);

						IDiscountItem discountItem = discountCard.CreateDiscountItem(DiscountSource.User, authData, client.Id);

						EditSessionWriter.AddDiscountItem(builder, discountItem);
					}
					else if (discountCard.PriceCategory != null)
					{
						EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);

						// Assigning the price category that the order already has is rejected, not
						// ignored.
						if (builder.AppliedPriceCategory != null &&
							discountCard.PriceCategory == builder.AppliedPriceCategory.PriceCategory)
						{
							throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");
						}

						AssignPriceCategory(builder, discountCard.PriceCategory, discountCard, null, client.Id);
					}
				}

				// Runs after any card effect is applied and before the customer is bound, on the
				// same builder.
				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(builder, authData);

				// Blocks on the binding task, so the method stays synchronous.
				var result = Services.CustomerToOrderBinding.AddCustomerToOrder(builder, client).Result;

				// Sums are recalculated only for orders whose bill was cancelled without
				// confirmation, and this happens before the builder is saved.
				if (order.BillCancelledWithoutConfirmation)
				{
					Services.Orders.RecalculateConfirmedResultSums(builder);
				}

				// The save uses the objects held by the lock, so it must happen before the finally
				// block disposes the lock.
				builder.ToBaseOrder().Save(orderLock.LockedObjects);

				return result;
			}
			finally
			{
				orderLock?.Dispose();
			}
		}

		bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
		{
			Brarovo.CashServer.Services.Data.LockInfo.ILockHolder orderLock = null;
			try
			{
				orderLock = GetLockSilent(order);
				CheckLock(orderLock);

				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

				IBaseOrderBuilder builder = order.CreateBuilder();

				// When the service reports the customer was not removed, the method returns false
				// and nothing is saved.
				if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(builder, customer).Result)
					return false;

				// Only the first card discount tied to this customer is removed. Discounts with no
				// customer id are never matched.
				var discountItem = builder.Discounts.Items.OfType<ICardDiscountItem>().FirstOrDefault(d => d.CustomerId != null && d.CustomerId.Value == customer.Id);
				if (discountItem != null)
				{
					Services.Discounts.RemoveOrderDiscountItem(builder, discountItem, user);
				}

				// The price category is cleared only when it came from a discount card of this
				// same customer; any other price category is kept.
				var priceCategoryByCard = builder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
				if (priceCategoryByCard != null && priceCategoryByCard.CustomerId == customer.Id)
				{
					Services.Orders.AssignPriceCategory(builder, null);
				}

				if (order.BillCancelledWithoutConfirmation)
				{
					Services.Orders.RecalculateConfirmedResultSums(builder);
				}

				builder.ToBaseOrder().Save(orderLock.LockedObjects);

				return true;
			}
			finally
			{
				orderLock?.Dispose();
			}
		}

		void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId)
		{
			// Nothing happens unless the order has BraratroCard51 authorization data. The call
			// blocks until the task ends, and any exception from it is caught and discarded, so
			// the method always returns normally.
			if (order.BraratroCard51Info.AuthorizationData != null)
			{
				try
				{
					Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
				}
				catch (Exception)
				{ }
			}
		}

        private static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
        {
            if (paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));

            // The query is lazy. Services.Payment.IsEnabled runs only when the caller enumerates
            // the result, and again on each enumeration. The name match uses string.Equals, which
            // is ordinal and case-sensitive.
            IEnumerable<IPaymentType> paymentTypes = Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt, false));

            return paymentTypes;
        }
	}
}
