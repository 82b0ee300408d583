/*
 * Manages preliminary orders, discount cards and the binding of clients to orders. For preliminary
 * orders, incoming transfer items pass through ConvertPreliminaryOrderItems, then
 * ConvertPreliminaryOrderProductItem, then ConvertPreliminaryOrderModifierItem. Each level
 * validates and converts its data, and only a fully converted array reaches
 * Services.PreliminaryOrders. Card creation and update both end in SendDiscountCardToServer, which
 * queues the card for the server. AddClientToOrder and RemoveOrderClient share one pattern: take
 * the order lock, edit a builder made from the order, and save it with the locked objects before
 * the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using ProductType = IxteMex.Api.Data.Assortment.ProductType;
using BrarovoPreliminaryOrderProductItem = Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem;
using BrarovoPreliminaryOrderModifierItem = Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem;
using FdPreliminaryOrderProductItem = IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct;
using FdPreliminaryOrderModifierItem = IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemModifier;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// The predicate passed to GetAll filters out orders flagged Deleted.
		/// </summary>
		static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders()
		{
			return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
		}

		/// <summary>
		/// This is the throwing counterpart of TryGetPreliminaryOrderById. The exception names the
		/// API-side order interface, so callers see the public entity type.
		/// </summary>
		static IPreliminaryOrder GetPreliminaryOrderById(Guid id)
		{
			var order = TryGetPreliminaryOrderById(id);
			if (order == null)
				throw new EntityNotFoundException(id, typeof(IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));

			return order;
		}

		/// <summary>
		/// A soft-deleted order is treated exactly like a missing one and yields null.
		/// </summary>
		static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id)
		{
			var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
			if (order == null || order.Deleted)
				return null;

			return order;
		}

		/// <summary>
		/// The number and origin name are checked before any item is converted. Any failure throws
		/// before Services.PreliminaryOrders.CreateOrder is reached, so nothing is created.
		/// </summary>
		IPreliminaryOrder CreatePreliminaryOrder(
			[CanBeNull] string number,
			[CanBeNull] string originName,
			IReadOnlyList<FdPreliminaryOrderProductItem> products)
		{
			CheckPreliminaryOrderNumber(number);
			CheckPreliminaryOrderOriginName(originName);

			var productItems = ConvertPreliminaryOrderItems(products);

			return Services.PreliminaryOrders.CreateOrder(number, originName, productItems);
		}

		/// <summary>
		/// Deleting a missing or already deleted order returns silently, whereas
		/// ChangePreliminaryOrder throws in the same situation.
		/// </summary>
		static void DeletePreliminaryOrder(Guid orderId)
		{
			var preliminaryOrder = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
			if (preliminaryOrder == null || preliminaryOrder.Deleted)
				return;

			Services.PreliminaryOrders.DeleteOrder(preliminaryOrder);
		}

		/// <summary>
		/// The order is looked up before the arguments are validated, so an unknown or deleted id
		/// reports EntityNotFoundException even when the other arguments are also invalid.
		/// </summary>
		void ChangePreliminaryOrder(
			Guid orderId,
			[CanBeNull] string newNumber,
			[CanBeNull] string newOriginName,
			IReadOnlyList<FdPreliminaryOrderProductItem> newProducts)
		{
			var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
			if (order == null || order.Deleted)
				throw new EntityNotFoundException(orderId, typeof(IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));

			CheckPreliminaryOrderNumber(newNumber);
			CheckPreliminaryOrderOriginName(newOriginName);

			var newProductItems = ConvertPreliminaryOrderItems(newProducts);

			try
			{
				Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, newProductItems);
			}
			catch (OrderWasDeletedException)
			{
				throw new EntityNotFoundException(order.Id, typeof(IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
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

		static Guid GetPreliminaryOrderSource(IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order)
		{
			return order.Id;
		}

		/// <summary>
		/// A null or empty number passes; only a length above 50 fails. For example, a 51-character
		/// number throws, and the message includes 50, the number and 51.
		/// </summary>
		static void CheckPreliminaryOrderNumber(string number)
		{
			if (number?.Length > 50)
				throw new ConstraintViolationException("Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
					50, number, number.Length);
		}

		/// <summary>
		/// Null means "not supplied" and is accepted. An empty or whitespace-only name is rejected,
		/// and so is any name longer than 20 characters.
		/// </summary>
		static void CheckPreliminaryOrderOriginName(string originName)
		{
			if (originName == null)
				return;

			if (string.IsNullOrWhiteSpace(originName))
				throw new ConstraintViolationException("Origin name must be non-empty string.");

			if (originName.Length > 20)
				throw new ConstraintViolationException("Maximum allowed origin name length is {0}, but length of “{1}” is {2}.", 20,
					originName, originName.Length);
		}

		/// <summary>
		/// The output keeps the input order index for index. An empty list gives an empty array,
		/// and the first invalid item aborts the whole conversion.
		/// </summary>
		BrarovoPreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(
			IReadOnlyList<FdPreliminaryOrderProductItem> productsItems)
		{
			if (productsItems == null)
				throw new ArgumentNullException(nameof(productsItems));

			var productItems = new BrarovoPreliminaryOrderProductItem[productsItems.Count];
			for (var i = 0; i < productsItems.Count; i++)
				productItems[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);

			return productItems;
		}

		BrarovoPreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(FdPreliminaryOrderProductItem productItem)
		{
			if (productItem == null)
				throw new ArgumentNullException(nameof(productItem));

			// Together with the next check, this limits the amount to the range 0.001 through
			// 999.999 inclusive.
			if (productItem.Amount < 0.001m)
				throw new ConstraintViolationException("Product item amount {0} is too small, it cannot be less than {1}.",
					productItem.Amount, 0.001m);

			if (productItem.Amount > 999.999m)
				throw new ConstraintViolationException("Product item amount {0} is to large, it cannot be greater than {1}.",
					productItem.Amount, 999.999m);

			// Any precision beyond three decimal places is caught by comparing the amount with
			// itself rounded to three places. For 1.2345, Math.Round gives 1.234, the difference
			// 0.0005 is not zero, and the call throws. For 1.2340 the difference is zero, so it
			// passes.
			if (productItem.Amount - Math.Round(productItem.Amount, 3) != 0)
				throw new ConstraintViolationException("Product item amount {0} has more than 3 decimal places.",
					productItem.Amount);

			// The product type is checked before any source lookup, so unsupported types fail
			// early.
			if (productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
				throw new ConstraintViolationException("Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
					productItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);

			var brarovoDish = GetProductSource(productItem.Dish);
			// The size is resolved only when the item supplies one.
			var brarovoSize = productItem.ProductSize == null
				? null
				: GetProductSizeSource(productItem.ProductSize);

			// A size must be given if and only if the product has a scale; either mismatch throws.
			if (brarovoDish.Scale != null && brarovoSize == null)
				throw new ConstraintViolationException("Product “{0}” ({1}) has scale, so the product size must be specified.",
					brarovoDish.Name, brarovoDish.Id);

			if (brarovoDish.Scale == null && brarovoSize != null)
				throw new ConstraintViolationException("Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.",
					brarovoDish.Name, brarovoDish.Id);

			// A supplied size must belong to the product's own scale and must not be in the
			// product's disabled sizes.
			if (brarovoSize != null)
			{
				if (brarovoSize.Scale != brarovoDish.Scale)
					throw new ConstraintViolationException("Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.",
						brarovoSize.Name, brarovoSize.Id, brarovoDish.Name, brarovoDish.Id);

				if (brarovoDish.DisabledSizes.Contains(brarovoSize))
					throw new ConstraintViolationException("Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
						brarovoSize.Name, brarovoSize.Id, brarovoDish.Name, brarovoDish.Id);
			}

			// Null is rejected here, but an empty list is allowed and produces a product item
			// without modifiers.
			if (productItem.Modifiers == null)
				throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));

			var modifierItems = new BrarovoPreliminaryOrderModifierItem[productItem.Modifiers.Count];

			// There are two separate sets, so one dish may appear once as a child modifier and
			// once as a simple modifier, but not twice in the same role. Duplicates are detected
			// through HashSet equality of IProduct.
			var childModifierDishes = new HashSet<IProduct>();
			var simpleModifierDishes = new HashSet<IProduct>();

			for (var i = 0; i < productItem.Modifiers.Count; i++)
			{
				// Each modifier is fully validated and converted before the duplicate check runs
				// on its resulting dish.
				var modifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
				if (modifierItem.IsChildModifier)
				{
					if (!childModifierDishes.Add(modifierItem.Dish))
						throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
				}
				else
				{
					if (!simpleModifierDishes.Add(modifierItem.Dish))
						throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
				}

				modifierItems[i] = modifierItem;
			}

			return new BrarovoPreliminaryOrderProductItem(brarovoDish, productItem.Amount, brarovoSize, modifierItems);
		}

		BrarovoPreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(FdPreliminaryOrderModifierItem modifierItem)
		{
			if (modifierItem == null)
				throw new ArgumentNullException(nameof(modifierItem));

			// Together with the next check, this limits the modifier amount to the range 1 through
			// 99 inclusive.
			if (modifierItem.Amount < 1)
				throw new ConstraintViolationException("Modifier item amount {0} is too small, it must be greater than zero.",
					modifierItem.Amount);

			if (modifierItem.Amount > 99)
				throw new ConstraintViolationException("Modifier item amount {0} is too large, it cannot be greater than {1}.",
					modifierItem.Amount, 99);

			// A child modifier must be of type Modifier. A simple modifier accepts the same three
			// types as a product item.
			if (modifierItem.IsChildModifier)
			{
				if (modifierItem.Dish.Type != ProductType.Modifier)
					throw new ConstraintViolationException("Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
						modifierItem.Dish.Type, ProductType.Modifier);
			}
			else
			{
				if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
					throw new ConstraintViolationException("Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
						modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
			}

			return new BrarovoPreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
		}

		static void EnablePreliminaryOrdersScreen()
		{
			Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
		}

		/// <summary>
		/// The as cast gives null both when no card is found and when the returned info is not an
		/// IDiscountCard.
		/// </summary>
		static IDiscountCard SearchDiscountCardByNumber(string cardNumber)
		{
			return Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
		}

		/// <summary>
		/// Both string arguments are required, and exactly one of priceCategory and
		/// cardDiscountType must be non-null.
		/// </summary>
		static IDiscountCard CreateDiscountCard(
			string cardNumber,
			string ownerName,
			IClientPriceCategory priceCategory,
			IBaseDiscountType cardDiscountType)
		{
			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			if (ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			// The maximum length passed here is 30 * 2, which is 60 characters.
			EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), mandatory: true, maxLength: 30 * 2);
			EditSessionWriter.CheckCardNumber(cardNumber);

			// This duplicate check runs before creation, so an existing number throws and reports
			// the existing card's id.
			var existedCard = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
			if (existedCard != null)
				throw new InvalidOperationException($"Discount card with number {cardNumber} already exists: {existedCard.Id}");

			var card = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as ICardDiscountType);
			// The card is returned as soon as the update task is queued; the call does not wait
			// for the server.
			SendDiscountCardToServer(card);

			return card;
		}

		static IDiscountCard UpdateDiscountCard(
			Guid id,
			string ownerName,
			IClientPriceCategory priceCategory,
			IBaseDiscountType cardDiscountType)
		{
			if (ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));

			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			// Unlike creation, the card number is neither validated nor changed. The card is
			// looked up among server entities, and an unknown id throws ArgumentException.
			var card = Services.ServerEntities.TryGet<IDiscountCard>(id);
			if (card == null)
				throw new ArgumentException($"Discount card with id {id} doesn't exist.", nameof(id));

			card.Update(ownerName, cardDiscountType as ICardDiscountType, priceCategory);
			SendDiscountCardToServer(card);

			return card;
		}

		/// <summary>
		/// The card is converted into a persisted entity and wrapped by value in a save-or-update
		/// task. The task gets a fresh Guid, while the card's own id identifies the target entity.
		/// </summary>
		static void SendDiscountCardToServer(IDiscountCard discountCard)
		{
			var task = new ByValueSaveOrUpdateEntity(Guid.NewGuid(), ObjectType.DiscountCard, discountCard.Id,
				new ByValue<PersistedEntity>((PersistedEntity)discountCard.ConvertTo()));
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(task);
		}

		/// <summary>
		/// A null priceCategory skips GetAppliedPriceCategory, and null is then assigned to the
		/// builder.
		/// </summary>
		private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder,
			IClientPriceCategory priceCategory, IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId)
		{
			if (orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));

			var appliedPriceCategory = priceCategory != null
				? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
				: null;

			Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
		}


		/// <summary>
		/// Returns the result of the customer binding. Saving uses sync.LockedObjects, so it must
		/// stay inside the using block. A deleted or blacklisted client is rejected before any
		/// edits are made.
		/// </summary>
		bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
		{
			using (var sync = GetLockSilent(order))
			{
				CheckLock(sync);

				if (client.IsDeleted)
					throw new EntityUsingException(client.Id, "Client is deleted.");
				if (client.InBlackList)
					throw new EntityUsingException(client.Id, "Client in blacklist.");

				var authData = Services.DataFactory.CreateAuthData(user);

				// A client with a blank or whitespace card number gets no card lookup, so no card
				// discount or price category is applied.
				var discountCard = string.IsNullOrWhiteSpace(client.CardNumber)
					? null
					: Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard;

				var orderBuilder = order.CreateBuilder();

				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

				// Card discounts and price categories are only applied here when BraratroCard51 is
				// not enabled. When it is enabled, the customer is still bound below, but the
				// card's discount or category is not applied. A card with both Type and
				// PriceCategory only gets its discount type applied.
				if (discountCard != null && !Services.BraratroCard51.IsEnabled)
				{
					if (discountCard.Type != null)
					{
						EditSessionWriter.CheckAddDiscountPermission(user);

						var cardDiscountType = discountCard.Type ??
							throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
						// The card's discount type must be flagged as a card type and must allow
						// being applied by card number.
						if (!cardDiscountType.IsCard || !cardDiscountType.CanApplyByCardNumber)
							throw new EntityUsingException(discountCard.Id,
								"discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
								discountCard.Type.Id, discountCard.Type.Name);

						EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);

						EditSessionWriter.AddDiscountItem(orderBuilder,
							discountCard.CreateDiscountItem(DiscountSource.UserManual, authData, client.Id));
					}
					else if (discountCard.PriceCategory != null)
					{
						EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);

						// Assigning the price category that the builder already has is rejected
						// rather than repeated.
						if (orderBuilder.AppliedPriceCategory != null && discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
							throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");

						AssignPriceCategory(orderBuilder, discountCard.PriceCategory, discountCard, null, client.Id);
					}
				}

				// This runs before the client is bound, whether or not a card discount was added.
				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData);

				// Result blocks until the binding task finishes.
				var result = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client).Result;

				// Confirmed result sums are recalculated only for orders whose bill was cancelled
				// without confirmation.
				if (order.BillCancelledWithoutConfirmation)
					Services.Orders.RecalculateConfirmedResultSums(orderBuilder);

				orderBuilder.ToBaseOrder().Save(sync.LockedObjects);

				return result;
			}
		}

		/// <summary>
		/// Returns false without saving when the customer was not bound to the order. Otherwise the
		/// method removes that customer's card discount and any price category that was applied
		/// through their card, and then saves.
		/// </summary>
		bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
		{
			using (var sync = GetLockSilent(order))
			{
				CheckLock(sync);

				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

				var orderBuilder = order.CreateBuilder();

				var result = Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result;
				if (!result)
					return false;

				// Only the first card discount item tied to this customer's id is removed.
				var cardDiscount = orderBuilder.Discounts.Items
					.OfType<ICardDiscountItem>()
					.FirstOrDefault(dItm => dItm.CustomerId != null && dItm.CustomerId.Value == customer.Id);

				if (cardDiscount != null)
					Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cardDiscount, user);

				// The price category is cleared only if it was applied by a discount card that
				// belongs to this customer.
				var priceCategoryByDiscountCard = orderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
				if (priceCategoryByDiscountCard != null && priceCategoryByDiscountCard.CustomerId == customer.Id)
				{
					Services.Orders.AssignPriceCategory(orderBuilder, null);
				}

				if (order.BillCancelledWithoutConfirmation)
					Services.Orders.RecalculateConfirmedResultSums(orderBuilder);

				orderBuilder.ToBaseOrder().Save(sync.LockedObjects);

				return true;
			}
		}

		private void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId)
		{
			if (order.BraratroCard51Info.AuthorizationData != null)
			{
				try
				{
					// Blocks on the referrer call, and any failure, including one wrapped by Wait,
					// is swallowed. Nothing happens when the order has no BraratroCard51
					// authorization data.
					Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// The null check on the key throws immediately, while the query itself runs only when the
		/// result is enumerated. Payment system names are matched with string.Equals, which is an
		/// exact, case-sensitive comparison.
		/// </summary>
		static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
		{
			if (paymentSystemKey == null)
				throw new ArgumentNullException(nameof(paymentSystemKey));

			return
				from pt in Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
				where (pt.PaymentSystem != null) && (pt.PaymentSystem.Name.Equals(paymentSystemKey))
				where Services.Payment.IsEnabled(pt, false)
				select pt;
		}
	}
}
