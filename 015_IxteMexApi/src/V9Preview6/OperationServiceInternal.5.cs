/*
 * Checks and converts API input for preliminary orders, creates and updates discount cards, binds
 * and unbinds customers on an order, sets a referrer through the BraratroCard51 service, and lists
 * enabled external payment types. Preliminary order calls check the number and origin name, then
 * convert each product and its modifiers, throwing ConstraintViolationException at the first
 * broken rule, before the converted array reaches the preliminary orders service. Discount card
 * creation and update both push the card to the server through the update queue. Customer binding
 * takes an order lock, edits a builder, saves it with the locked objects and disposes the lock in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Common;
using Brarovo.CashServer.Services.Common.PrintProcessing;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Assortment;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions.Deliveries;
using Brarovo.CashServer.Services.Exceptions.DiscountCards;
using Brarovo.CashServer.Services.Exceptions.BraratroCard51;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Games.Prizes;
using Brarovo.CashServer.Services.Prepay;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Card;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview5.CashEditors;

using CachedEntity = Brarovo.Framework.Data.CachedEntity;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.V9Preview6.Editors;
using PaymentType = IxteMex.Api.Data.Payments.PaymentType;
using ProductType = IxteMex.Api.Data.Assortment.ProductType;
using Brarovo.CashServer.Services.BillsCancel;
using Brarovo.Data;

namespace IxteMex.Api.V9Preview6
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Preliminary orders

		/// <summary>
		/// A null number passes the length check and a null origin name is accepted, but a null
		/// products list makes the conversion throw ArgumentNullException before the service is
		/// called.
		/// </summary>
		private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			CheckPreliminaryOrderNumber(number);
			CheckPreliminaryOrderOriginName(originName);

			var productsItems = ConvertPreliminaryOrderItems(products);

			return Services.PreliminaryOrders.CreateOrder(number, originName, productsItems);
		}

		private static void DeletePreliminaryOrder(Guid orderId)
		{
			// Deleting is a no-op when the order is unknown or already marked deleted, so repeated
			// calls don't throw.
			var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
			if(order == null || order.Deleted)
				return;

			Services.PreliminaryOrders.DeleteOrder(order);
		}

		private void ChangePreliminaryOrder(
			Guid orderId,
			string newNumber,
			string newOriginName,
			IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
			if(order == null || order.Deleted)
				throw new EntityNotFoundException(orderId, typeof(Data.PreliminaryOrders.IPreliminaryOrder));
			CheckPreliminaryOrderNumber(newNumber);
			CheckPreliminaryOrderOriginName(newOriginName);

			// Every item is converted and checked before the service is called, so one invalid
			// item rejects the whole change and nothing is applied.
			var newProductsItems = ConvertPreliminaryOrderItems(newProducts);
			try
			{
				// When ChangeOrder itself reports the order as deleted, it surfaces as the same
				// not-found error as the check above; a missing product or a failed remote call
				// becomes a temporary-unavailable error that keeps the original message.
				Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, newProductsItems);
			}
			catch(OrderWasDeletedException)
			{
				throw new EntityNotFoundException(order.Id, typeof(Data.PreliminaryOrders.IPreliminaryOrder));
			}
			catch (ProductNotFoundException exception)
			{
				throw new PreliminaryOrderEditTemporaryUnavailableException(exception.Message);
			}
			catch (RemoteCallException exception)
			{
				throw new PreliminaryOrderEditTemporaryUnavailableException(exception.Message);
			}
		}

		private static Guid GetPreliminaryOrderSource(Data.PreliminaryOrders.IPreliminaryOrder order)
		{
			return order.Id;
		}

		private static void CheckPreliminaryOrderNumber(string number)
		{
			// With a null number the lifted comparison is false, so null passes; a 51-character
			// number throws.
			if(number?.Length > 50)
				throw new ConstraintViolationException("Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.", 50, number, number.Length);
		}

		private static void CheckPreliminaryOrderOriginName(string originName)
		{
			// Null means no origin name and is allowed, while an empty or whitespace-only string
			// is rejected.
			if(originName == null)
				return;
			if(string.IsNullOrWhiteSpace(originName))
				throw new ConstraintViolationException("Origin name must be non-empty string.");
			if(originName.Length > 20)
				throw new ConstraintViolationException("Maximum allowed origin name length is {0}, but length of “{1}” is {2}.", 20, originName, originName.Length);
		}

		private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<PreliminaryOrderItemProduct> productsItems)
		{
			if(productsItems == null)
				throw new ArgumentNullException(nameof(productsItems));

			var count = productsItems.Count;
			var products = new PreliminaryOrderProductItem[count];
			for(var i = 0; i < count; i++)
				products[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);

			return products;
		}

		private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem)
		{
			if(productItem == null)
				throw new ArgumentNullException(nameof(productItem));

			// The allowed amount is 0.001 to 999.999 inclusive.
			if(productItem.Amount < 0.001m)
				throw new ConstraintViolationException(
					"Product item amount {0} is too small, it cannot be less than {1}.",
					productItem.Amount,
					0.001m);
			if(productItem.Amount > 999.999m)
				throw new ConstraintViolationException(
					"Product item amount {0} is to large, it cannot be greater than {1}.",
					productItem.Amount,
					999.999m);
			// Rejects amounts with more than three decimals: 1.2346 rounds to 1.235, the
			// difference is -0.0004, not zero, so it throws, while 1.234 passes.
			if(productItem.Amount - Math.Round(productItem.Amount, 3) != 0)
				throw new ConstraintViolationException(
					"Product item amount {0} has more than 3 decimal places.",
					productItem.Amount);

			// The dish type is checked before the product is resolved, so only Goods, Modifier and
			// Dish reach GetProductSource.
			if(productItem.Dish.Type.NotIn(ProductType.Goods, ProductType.Modifier, ProductType.Dish))
				throw new ConstraintViolationException(
					"Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
					productItem.Dish.Type,
					ProductType.Goods,
					ProductType.Modifier,
					ProductType.Dish);
			var product = GetProductSource(productItem.Dish);
			var productSize = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;
			// A product with a scale needs a size, and a product without one must not have a size;
			// a given size must also belong to the product's scale and not be among its disabled
			// sizes.
			if(product.Scale != null && productSize == null)
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) has scale, so the product size must be specified.",
					product.Name,
					product.Id);
			if(product.Scale == null && productSize != null)
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.",
					product.Name,
					product.Id);
			if(productSize != null)
			{
				if(productSize.Scale != product.Scale)
					throw new ConstraintViolationException(
						"Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.",
						productSize.Name,
						productSize.Id,
						product.Name,
						product.Id);
				if(product.DisabledSizes.Contains(productSize))
					throw new ConstraintViolationException(
						"Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
						productSize.Name,
						productSize.Id,
						product.Name,
						product.Id);
			}
			if(productItem.Modifiers == null)
				throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));

			int modifiersCount = productItem.Modifiers.Count;
			var modifiers = new PreliminaryOrderModifierItem[modifiersCount];

			// Duplicates are tracked per role, so one dish may appear once as a simple modifier
			// and once as a child modifier, but not twice in the same role.
			var simpleModifiers = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
			var childModifiers = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
			for(int i = 0; i < modifiersCount; i++)
			{
				// Each modifier is fully checked by ConvertPreliminaryOrderModifierItem before the
				// duplicate check, so a bad amount or type throws first.
				var modifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
				if(modifierItem.IsChildModifier)
				{
					if(!childModifiers.Add(modifierItem.Dish))
						throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
				}
				else
				{
					if(!simpleModifiers.Add(modifierItem.Dish))
						throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
				}
				modifiers[i] = modifierItem;
			}

			return new PreliminaryOrderProductItem(product, productItem.Amount, productSize, modifiers);
		}

		private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem)
		{
			if(modifierItem == null)
				throw new ArgumentNullException(nameof(modifierItem));

			// The allowed modifier amount is 1 to 99 inclusive.
			if(modifierItem.Amount < 1)
				throw new ConstraintViolationException("Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);
			if(modifierItem.Amount > 99)
				throw new ConstraintViolationException(
					"Modifier item amount {0} is too large, it cannot be greater than {1}.",
					modifierItem.Amount,
					99);

			// Child modifiers must be of type Modifier, while simple modifiers accept the same
			// three types as the product itself.
			if(modifierItem.IsChildModifier)
			{
				if(modifierItem.Dish.Type != ProductType.Modifier)
					throw new ConstraintViolationException(
						"Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
						modifierItem.Dish.Type,
						ProductType.Modifier);
			}
			else
			{
				if(modifierItem.Dish.Type.NotIn(ProductType.Goods, ProductType.Modifier, ProductType.Dish))
					throw new ConstraintViolationException(
						"Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
						modifierItem.Dish.Type,
						ProductType.Goods,
						ProductType.Modifier,
						ProductType.Dish);
			}
			return new PreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
		}

		private static void EnablePreliminaryOrdersScreen()
		{
			Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
		}

		#endregion

		#region Discount cards

		private static IDiscountCard SearchDiscountCardByNumber(string cardNumber)
		{
			return Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
		}

		private static IDiscountCard CreateDiscountCard(string cardNumber, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
		{
			if(cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			if(ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			// Exactly one of priceCategory and cardDiscountType must be given; both or neither
			// throws.
			if(priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			if(priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), nullAllowed: true, maxLength: 60);
			// The card number is checked for length (at most 60) and format before the duplicate
			// lookup.
			EditSessionWriter.CheckCardNumber(cardNumber);

			// A card already known under this number blocks creation and its Id is put in the
			// message.
			var discountCard = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
			if(discountCard != null)
				throw new InvalidOperationException($"Discount card with number {cardNumber} already exists: {discountCard.Id}");

			// A discount type that isn't an ICardDiscountType is passed as null by the as-cast.
			discountCard = Services.DataFactory.CreateDiscountCard(
				cardNumber,
				ownerName,
				priceCategory,
				cardDiscountType as ICardDiscountType);
			SendDiscountCardToServer(discountCard);
			return discountCard;
		}

		private static IDiscountCard UpdateDiscountCard(Guid id, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
		{
			if(ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			if(priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			if(priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			// Unlike creation, the card is looked up by id among server entities, and a missing id
			// throws ArgumentException.
			var discountCard = Services.ServerEntities.TryGet<IDiscountCard>(id);
			if(discountCard == null)
				throw new ArgumentException($"Discount card with id {id} doesn't exist.", nameof(id));

			discountCard.Update(ownerName, cardDiscountType as ICardDiscountType, priceCategory);

			SendDiscountCardToServer(discountCard);
			return discountCard;
		}

		private static void SendDiscountCardToServer(IDiscountCard discountCard)
		{
			// The card goes to the server through the update queue rather than being saved here;
			// Guid.NewGuid() identifies the queued update, separate from the card's own Id.
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
				new Brarovo.Data.ByValueSaveOrUpdateEntity(
					Guid.NewGuid(),
					ObjectType.DiscountCard,
					discountCard.Id,
					new ByValue<PersistedEntity>(discountCard.ConvertTo())));
		}

		private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IClientPriceCategory priceCategory, IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId)
		{
			if(orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));

			// A null priceCategory passes null to Orders.AssignPriceCategory, the same call
			// RemoveOrderClient uses to drop a card-based category.
			var appliedPriceCategory = priceCategory != null
				? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
				: null;

			Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
		}

		private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
		{
			// The lock is taken without throwing and then checked, and finally disposes it on
			// every path, including when a check below throws.
			var lockInfo = GetLockSilent(order);
			try
			{
				CheckLock(lockInfo);

				if(client.IsDeleted)
					throw new EntityUsingException(client.Id, $"Client is deleted.");
				if(client.InBlackList)
					throw new EntityUsingException(client.Id, $"Client in blacklist.");

				var authData = Services.DataFactory.CreateAuthData(user);

				// A blank card number, or card info that isn't an IDiscountCard, means no card is
				// applied.
				var discountCard = string.IsNullOrWhiteSpace(client.CardNumber) ? null : Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard;

				IBaseOrderBuilder builder = order.CreateBuilder();

				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

				// The card's discount or price category is applied only while the BraratroCard51
				// service is disabled. Otherwise the guest is bound without either.
				if(discountCard != null && !Services.BraratroCard51.IsEnabled)
				{
					// A card carrying a discount type gets a discount item, which takes
					// precedence; its price category is used only when it has no discount type.
					if(discountCard.Type != null)
					{
						EditSessionWriter.CheckAddDiscountPermission(user);
						if (discountCard.Type == null)
							throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
						if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
							throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);
						EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);

						var discountItem = discountCard.CreateDiscountItem(DiscountSource.DiscountCard, authData, client.Id);
						EditSessionWriter.AddDiscountItem(builder, discountItem);
					}
					else if(discountCard.PriceCategory != null)
					{
						EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
						// Assigning the price category already applied to the order throws instead
						// of reapplying it.
						if(builder.AppliedPriceCategory != null && discountCard.PriceCategory == builder.AppliedPriceCategory.PriceCategory)
							throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");

						// No auth card is passed; the client's Id goes along with the card.
						AssignPriceCategory(builder, discountCard.PriceCategory, discountCard, null, client.Id);
					}
				}

				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(builder, authData);

				// The binding call is blocked on with Result, and its value becomes this method's
				// return value after the save.
				var result = Services.CustomerToOrderBinding.AddCustomerToOrder((IBaseOrderBuilder) builder, client, false).Result;

				// Confirmed result sums are recalculated only for a bill cancelled without
				// confirmation, read from the order, not the builder.
				if(order.BillCancelledWithoutConfirmation)
					Services.Orders.RecalculateConfirmedResultSums((IBaseOrderBuilder) builder);

				((IBaseOrder) builder.ToBaseOrder()).Save(lockInfo.LockedObjects);

				return result;
			}
			finally
			{
				lockInfo?.Dispose();
			}
		}

		private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
		{
			var lockInfo = GetLockSilent(order);
			try
			{
				CheckLock(lockInfo);

				EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

				var builder = (IBaseOrderBuilder) order.CreateBuilder();

				// When the customer can't be removed, the method returns false before anything is
				// saved.
				if(!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(builder, customer).Result)
					return false;

				//Если на заказе есть карта, привязанная к этому гостю, ее скидка снимается
				var discountItem = builder.Discounts.Items.OfType<ICardDiscountItem>().FirstOrDefault(i => i.Card.CustomerReference.IdOpt == customer.Id);
				if(discountItem != null)
					Services.Discounts.RemoveOrderDiscountItem(builder, discountItem, user);

				// A price category is dropped only when it came from a discount card of this same
				// customer; other categories stay.
				if(builder.AppliedPriceCategory is IPriceCategoryByDiscountCard && ((IPriceCategoryByDiscountCard)builder.AppliedPriceCategory).CustomerId == customer.Id)
					Services.Orders.AssignPriceCategory(builder, null);

				if(order.BillCancelledWithoutConfirmation)
					Services.Orders.RecalculateConfirmedResultSums(builder);

				((IBaseOrder) builder.ToBaseOrder()).Save(lockInfo.LockedObjects);

				return true;
			}
			finally
			{
				lockInfo?.Dispose();
			}
		}
		#endregion
		#region Braratro card

		private void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId)
		{
			// Nothing happens unless the order has BraratroCard51 authorization data.
			if(order.BraratroCard51Info.AuthorizationData != null)
			{
				try
				{
					// The call is waited on synchronously, and any exception from it is discarded,
					// so the method returns normally either way.
					Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
				}
				catch(Exception) { }
			}
		}

		#endregion
		private static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
		{
			// The key is compared with string.Equals, so matching is exact and case-sensitive.
			if(paymentSystemKey == null)
				throw new ArgumentNullException(nameof(paymentSystemKey));

			// The query is deferred, so payment types are read and filtered only when the result
			// is enumerated: first non-deleted external types whose payment system name equals the
			// key, then only those the payment service reports as enabled.
			return from pt in
					   from pt in Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
					   where pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey)
					   select pt
				   where Services.Payment.IsEnabled(pt, false)
				   select pt;
		}
	}
}
