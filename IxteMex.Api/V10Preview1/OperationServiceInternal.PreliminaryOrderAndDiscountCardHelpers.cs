/*
 * Helpers behind the operation service for three jobs: deciding whether an open order must be
 * split across cash registers before payment, managing preliminary orders, and creating or
 * updating discount cards and delivery opinions. Preliminary order requests are checked in a fixed
 * order: number, then origin name, then each product item and its modifiers. Only after every
 * check passes are they handed to Services.PreliminaryOrders. Discount cards and customer opinions
 * are not written directly; they are queued through Services.CashServer.UpdateTasksQueueManager.
 * All helpers reach shared state only through the static Services accessor.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Editors;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IPreliminaryOrderV10 = IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using PreliminaryOrderItemModifierV10 = IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemModifier;
using PreliminaryOrderItemProductV10 = IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct;
using ProductType = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Runs the open-status and fiscalization-error checks first, so every later branch works
        /// on a payable order. The result says whether the order's items map to more than one cash
        /// register and, when one register suffices, which point of sale to use.
        /// </summary>
        private CheckSplitResultDto NeedToSplitOrderBeforePayment(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            var projector = new Projector();
            // Short-circuits to NotRequired with the default point of sale in three cases: on a
            // waiter station, when the group's NeedSplitOrderBetweenCashRegisters setting is off,
            // or when the order has no included items. For example, a cashier station with the
            // setting on but an empty order takes this branch.
            if (Services.LocalDevices.IsWaiterStation || !(Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters &&
                  !Services.Orders.GetIncludedItems(order).IsEmpty())) {
                return new CheckSplitResultDto {
                    CheckSplitRequiredResult = CheckSplitRequiredResult.NotRequired,
                    PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale),
                };
            }

            var currentGroup = Services.Config.Group.Current;
            var cookingPlaceTypeToCashRegister = currentGroup.GetCookingPlaceTypeToCashRegisterMapping();
            // Each included item may map to several cash registers through the cooking place type
            // mapping; SelectMany flattens these into one sequence of product and cash register
            // pairs.
            var productsCashRegisterPairs = Services.Orders.GetIncludedItems(order).SelectMany(
                product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
            var paymentModeSelection = ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(currentGroup, productsCashRegisterPairs, order);
            // Two or more payment infos mean the order spans several cash registers. The result
            // carries no point of sale, and the group setting decides whether the cashier is asked
            // first (RequiredWithAsk) or the split is simply Required.
            if (paymentModeSelection.PaymentInfos.Count >= 2)
            {
                var result = currentGroup.AskCashierForMultiCashRegisterPayment
                    ? CheckSplitRequiredResult.RequiredWithAsk
                    : CheckSplitRequiredResult.Required;

                return new CheckSplitResultDto
                {
                    CheckSplitRequiredResult = result,
                    PointOfSale = null
                };
            }

            // Exactly one payment info is expected at this point; Single throws if the selection
            // holds none.
            var cashRegister = paymentModeSelection.PaymentInfos.Single().CashRegister;
            var pointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister);
            return new CheckSplitResultDto
            {
                CheckSplitRequiredResult = CheckSplitRequiredResult.NotRequired,
                PointOfSale = projector.CreateFrom(pointOfSale)
            };
        }

        /// <summary>
        /// Every mark must lie in the inclusive range 0 to 100, so 0 and 100 pass while -1 or 101
        /// fail. The exception message lists all offending marks at once as "&lt;id: …, mark:
        /// …&gt;" joined by "; ". An empty dictionary passes both checks and still queues an
        /// opinion.
        /// </summary>
        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks) {
            var markInvaidValues = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if (markInvaidValues.Any()) {
                throw new ArgumentOutOfRangeException("marks", markInvaidValues.Select(mark => string.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value)).Join("; "), "There are marks with incorrect values.");
            }
            var allSurveyItemIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
            // Every mark key must be the id of a non-deleted survey item. Except returns each
            // unknown id once, even if the same id appears several times.
            var missingSurveyItemIds = marks.Select(mark => mark.Key).Except(allSurveyItemIds).ToArray();
            if (missingSurveyItemIds.Any()) {
                throw new ArgumentException("Missing survey items: " + missingSurveyItemIds.Select(i => i.ToString()).Join("; ") + ".");
            }
            // The opinion is built and queued only after both checks pass, so a rejected request
            // queues nothing.
            Brarovo.Data.CustomerOpinion deliveryOpinion = new Brarovo.Data.CustomerOpinion(deliveryId, opinionComment, marks);
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(deliveryOpinion);
        }

        /// <summary>
        /// Throws on a null cooking place type. Returns null when the current group has no point of
        /// sale mapped for that cooking place type; otherwise it returns the projected API view of
        /// the mapped point of sale.
        /// </summary>
        private static IPointOfSale TryGetPointOfSaleByCookingPlaceType(Brarovo.CashServer.Services.Data.ICookingPlaceType cookingPlaceType) {
            if (cookingPlaceType == null) {
                throw new ArgumentNullException("cookingPlaceType");
            }
            Brarovo.CashServer.Services.Data.IPointOfSale pointOfSale;
            return Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping().TryGetValue(cookingPlaceType, out pointOfSale)
                ? new Projector().CreateFrom(pointOfSale)
                : null;
        }

	    private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders() {
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

	    /// <summary>
	    /// Wraps TryGetPreliminaryOrderById; a missing or deleted order is reported with the V10
	    /// API type rather than the service type.
	    /// </summary>
	    private static IPreliminaryOrder GetPreliminaryOrderById(Guid id) {
            IPreliminaryOrder preliminaryOrder = TryGetPreliminaryOrderById(id);
            if (preliminaryOrder == null)
                throw new EntityNotFoundException(id, typeof(IPreliminaryOrderV10));

            return preliminaryOrder;
        }

	    /// <summary>
	    /// A deleted order is treated exactly like a missing one, so callers never receive a
	    /// deleted preliminary order.
	    /// </summary>
	    private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id) {
            IPreliminaryOrder preliminaryOrder = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            if (preliminaryOrder == null || preliminaryOrder.Deleted)
				return null;

            return preliminaryOrder;
        }

        /// <summary>
        /// Validation happens before any service call. A bad number is reported ahead of a bad
        /// origin name, and both ahead of any product item error. The order is created only when
        /// every item converts.
        /// </summary>
        private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProductV10> products) {
            CheckPreliminaryOrderNumber(number);
            CheckPreliminaryOrderOriginName(originName);

            var productItems = ConvertPreliminaryOrderItems(products);

            return Services.PreliminaryOrders.CreateOrder(number, originName, productItems);
        }

	    /// <summary>
	    /// Deleting a missing or already deleted order returns silently, so repeated deletes of the
	    /// same id do not fail.
	    /// </summary>
	    private static void DeletePreliminaryOrder(Guid orderId) {
            IPreliminaryOrder preliminaryOrder = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            if (preliminaryOrder == null || preliminaryOrder.Deleted)
                return;

            Services.PreliminaryOrders.DeleteOrder(preliminaryOrder);
        }

		/// <summary>
		/// Existence is checked before validating the new values, so an unknown id is reported even
		/// if the new data is also invalid.
		/// </summary>
		private void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProductV10> newProducts) {
            IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            if (order == null || order.Deleted)
                throw new EntityNotFoundException(orderId, typeof(IPreliminaryOrderV10));

            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);

            var newProductItems = ConvertPreliminaryOrderItems(newProducts);

            // Translates service failures into API exceptions. If the service reports the order as
            // deleted during the change, the caller gets EntityNotFoundException. Missing products
            // and remote call failures both become
            // PreliminaryOrderEditTemporaryUnavailableException, keeping the original message.
            try {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, newProductItems);
            } catch (OrderWasDeletedException) {
                throw new EntityNotFoundException(order.Id, typeof(IPreliminaryOrderV10));
            } catch (ProductNotFoundException exception) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(exception.Message);
            } catch (RemoteCallException exception) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(exception.Message);
            }
        }

	    private static Guid GetPreliminaryOrderSource(IPreliminaryOrderV10 order) {
            return order.Id;
        }

	    /// <summary>
	    /// A null number passes, because the null-conditional comparison is false. Otherwise at
	    /// most 50 characters are allowed: a 51-character number is rejected.
	    /// </summary>
	    private static void CheckPreliminaryOrderNumber(string number) {
            if (number?.Length > 50)
                throw new ConstraintViolationException("Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.", 50, number, number.Length);
        }

	    /// <summary>
	    /// Null is accepted and skips all checks. A non-null name must contain a non-whitespace
	    /// character, so "" and "   " fail, and it may be at most 20 characters long.
	    /// </summary>
	    private static void CheckPreliminaryOrderOriginName(string originName) {
            if (originName == null)
                return;

            if (string.IsNullOrWhiteSpace(originName))
                throw new ConstraintViolationException("Origin name must be non-empty string.");

            if (originName.Length > 20)
                throw new ConstraintViolationException("Maximum allowed origin name length is {0}, but length of “{1}” is {2}.", 20, originName, originName.Length);
        }

        /// <summary>
        /// Keeps the input order index by index, and an empty list yields an empty array. The first
        /// item that fails conversion throws, and nothing is returned for the rest.
        /// </summary>
        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<PreliminaryOrderItemProductV10> productsItems) {
            if (productsItems == null)
                throw new ArgumentNullException("productsItems");

            var converted = new PreliminaryOrderProductItem[productsItems.Count];
            for (var productIndex = 0; productIndex < productsItems.Count; productIndex++)
                converted[productIndex] = ConvertPreliminaryOrderProductItem(productsItems[productIndex]);

            return converted;
        }

        /// <summary>
        /// Converts one API product item into a service item after range, precision, type, size and
        /// modifier checks. Each check throws ConstraintViolationException or an argument
        /// exception, and the first failing check stops the conversion.
        /// </summary>
        private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProductV10 productItem) {
            if (productItem == null)
                throw new ArgumentNullException("productItem");

            // The amount must lie between 0.001 and 999.999 inclusive.
            if (productItem.Amount < 0.001m)
                throw new ConstraintViolationException("Product item amount {0} is too small, it cannot be less than {1}.", productItem.Amount, 0.001m);

            if (productItem.Amount > 999.999m)
                throw new ConstraintViolationException("Product item amount {0} is to large, it cannot be greater than {1}.", productItem.Amount, 999.999m);

            // Rejects more than three decimal places by comparing the amount with its rounded
            // value. For example, 1.2346 rounds to 1.235, the difference is -0.0004, and the
            // amount is rejected. 1.5000 rounds to itself, so trailing zeros pass.
            if (productItem.Amount - Math.Round(productItem.Amount, 3) != 0m)
                throw new ConstraintViolationException("Product item amount {0} has more than 3 decimal places.", productItem.Amount);

            if (productItem.Dish.Type.NotIn(ProductType.Goods, ProductType.Modifier, ProductType.Dish))
                throw new ConstraintViolationException("Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, ProductType.Goods, ProductType.Modifier, ProductType.Dish);

            Brarovo.CashServer.Services.Data.IProduct product = GetProductSource(productItem.Dish);
            Brarovo.CashServer.Services.Data.IProductSize productSize = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;

            // A product with a scale needs a size, and a product without a scale must not get one.
            // Together with the next check, size and scale are either both present or both absent.
            if (product.Scale != null && productSize == null)
                throw new ConstraintViolationException("Product “{0}” ({1}) has scale, so the product size must be specified.", product.Name, product.Id);

            if (product.Scale == null && productSize != null)
                throw new ConstraintViolationException("Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.", product.Name, product.Id);

            // A given size must belong to the product's own scale and must not be in the product's
            // disabled sizes.
            if (productSize != null) {
                if (productSize.Scale != product.Scale)
                    throw new ConstraintViolationException("Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.", productSize.Name, productSize.Id, product.Name, product.Id);

                if (product.DisabledSizes.Contains(productSize))
                    throw new ConstraintViolationException("Size “{0}” ({1} is disabled for the product “{2}” ({3}).", productSize.Name, productSize.Id, product.Name, product.Id);
            }

			// The modifiers collection may be empty but not null.
			if (productItem.Modifiers == null)
				throw new ArgumentException("Product item modifiers collection cannot be null.", "productItem");
				
			Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem[] modifiersData = new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem[productItem.Modifiers.Count];
            // Simple and child modifiers are tracked in separate sets. The same dish may appear
            // once as a simple modifier and once as a child modifier, but never twice in the same
            // role.
            HashSet<Brarovo.CashServer.Services.Data.IProduct> modifiers = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
            HashSet<Brarovo.CashServer.Services.Data.IProduct> childModifiers = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
            for (var index = 0; index < productItem.Modifiers.Count; index++)
            {
                var modifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[index]);
                if (modifierItem.IsChildModifier)
                {
                    if (!childModifiers.Add(modifierItem.Dish))
                    {
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
                    }
                }
                else
                {
                    if (!modifiers.Add(modifierItem.Dish))
                    {
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
                    }
                }
                // Converted modifiers keep the same positions as in the input collection.
                modifiersData[index] = modifierItem;
            }
            return new PreliminaryOrderProductItem(product, productItem.Amount, productSize, modifiersData);
        }

        /// <summary>
        /// A modifier amount must be between 1 and 99 inclusive. A child modifier's dish must be of
        /// type Modifier, while a simple modifier may be Goods, Modifier or Dish.
        /// </summary>
        private Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifierV10 modifierItem) {
            if (modifierItem == null)
                throw new ArgumentNullException("modifierItem");

            if (modifierItem.Amount < 1)
                throw new ConstraintViolationException("Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);

            if (modifierItem.Amount > 99)
                throw new ConstraintViolationException("Modifier item amount {0} is too large, it cannot be greater than {1}.", modifierItem.Amount, 99);

            if (modifierItem.IsChildModifier)
            {
                if (modifierItem.Dish.Type != ProductType.Modifier)
                    throw new ConstraintViolationException("Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type, ProductType.Modifier);
            }
            else
            {
                if (modifierItem.Dish.Type.NotIn(ProductType.Goods, ProductType.Modifier, ProductType.Dish))
                    throw new ConstraintViolationException("Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                        modifierItem.Dish.Type, ProductType.Goods, ProductType.Modifier, ProductType.Dish);
            }

            return new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
        }

        private static void EnablePreliminaryOrdersScreen() {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

	    /// <summary>
	    /// Returns null when no card info is found or when the info returned for the number is not
	    /// an IDiscountCard, because of the as cast.
	    /// </summary>
	    private static Brarovo.CashServer.Services.Data.IDiscountCard SearchDiscountCardByNumber(string cardNumber) {
            return Services.Discounts.GetCardInfo(cardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;
        }

	    /// <summary>
	    /// Both card number and owner name are required. Exactly one of price category or discount
	    /// type must be given: passing both or neither throws InvalidOperationException.
	    /// </summary>
	    private static Brarovo.CashServer.Services.Data.IDiscountCard CreateDiscountCard(string cardNumber, string ownerName, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType) {
			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");

			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");

			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			// The number is checked against a 60-character limit and the card number rules before
			// the duplicate lookup, so a malformed number never reaches the discount service.
			EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);
			EditSessionWriter.CheckCardNumber(cardNumber);
            var existedCard = Services.Discounts.GetCardInfo(cardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;

            // A number already used by an existing discount card is rejected, and the message
            // includes that card's id.
            if (existedCard != null)
                throw new InvalidOperationException($"Discount card with number {cardNumber} already exists: {existedCard.Id}");

			// The discount type is passed with an as cast to ICardDiscountType. A discount type
			// that does not implement that interface arrives as null.
			Brarovo.CashServer.Services.Data.IDiscountCard discountCard = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as Brarovo.CashServer.Services.Data.ICardDiscountType);

			// The new card is queued for the server before it is returned to the caller.
			SendDiscountCardToServer(discountCard);

			return discountCard;
		}

	    /// <summary>
	    /// Applies the same owner and exclusivity rules as CreateDiscountCard, but the card number
	    /// cannot change. The card must already exist among the server entities, or an
	    /// ArgumentException naming "id" is thrown.
	    /// </summary>
	    private static Brarovo.CashServer.Services.Data.IDiscountCard UpdateDiscountCard(Guid id, string ownerName, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType) {
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");

			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");

			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

            var discountCard = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
            if (discountCard == null)
                throw new ArgumentException($"Discount card with id {id} doesn't exist.", "id");

            // The card is updated in place and then queued, so the returned object already
            // reflects the new values.
            discountCard.Update(ownerName, cardDiscountType as Brarovo.CashServer.Services.Data.ICardDiscountType, priceCategory);
            SendDiscountCardToServer(discountCard);

            return discountCard;
        }

        /// <summary>
        /// Each call queues a save-or-update task with a fresh task id. The task is keyed by the
        /// DiscountCard object type and the card id, and carries the card's persisted form by
        /// value.
        /// </summary>
        private static void SendDiscountCardToServer(Brarovo.CashServer.Services.Data.IDiscountCard discountCard)
        {
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
                new ByValueSaveOrUpdateEntity(
                    Guid.NewGuid(), 
                    ObjectType.DiscountCard,
                    discountCard.Id, 
                    new ByValue<PersistedEntity>(discountCard.ConvertTo())));
        }

		/// <summary>
		/// Throws on a null builder. A null price category skips resolving an applied category and
		/// passes null to the order service, while a non-null one is first resolved using the card,
		/// auth card and client id.
		/// </summary>
		private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, Brarovo.CashServer.Services.Data.IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId) {
			if (orderBuilder == null)
				throw new ArgumentNullException("orderBuilder");

            var appliedPriceCategory = priceCategory != null
                ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
                : null;

            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }
    }
}
