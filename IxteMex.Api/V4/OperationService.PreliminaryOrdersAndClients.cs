/*
 * Handles several order operations for the API service: splitting an order across cash registers,
 * recording a customer's opinion of a delivery, creating, changing and deleting preliminary
 * orders, creating or updating discount cards, and adding a client to an order. Preliminary order
 * data from the API is checked field by field. ConvertPreliminaryOrderItems calls
 * ConvertPreliminaryOrderProductItem for each item, which calls
 * ConvertPreliminaryOrderModifierItem for each modifier, and only then is the work handed to
 * Services.PreliminaryOrders. The order-editing methods first take a lock on the order and throw
 * EntityAlreadyInUseException if it fails. They do all their work inside that using block, so the
 * lock is released on return or throw. All methods reach shared state through the static Services
 * facade.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Payments;

using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data.Synchronization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMex.Model;

using Brarovo.Common;
using Brarovo.Framework.WeakSerialization;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IDiscountCard = Brarovo.CashServer.Services.Data.IDiscountCard;
using PreliminaryOrderItemProduct = IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.PreliminaryOrderItemProduct;
using IPreliminaryOrderItemModifier = IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrderItemModifier;
using ProductType = IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.ProductType;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;

namespace IxteMex.Api.V4 {
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
        #region Split in course

        /// <summary>
        /// Returns the order itself as a one-element sequence when no split applies; otherwise
        /// returns the orders built from Services.Orders.GetOrdersList. All work happens while the
        /// order lock is held.
        /// </summary>
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order) {
            // Failure to lock is reported through IsSuccessLock, which is checked explicitly
            // before any other step.
            using(var lockHolder = order.GetNewLockSilent()) {
                if(!lockHolder.IsSuccessLock) {
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                }

                // The checks run in this order: lock, open status, not a delivery order, then
                // access permissions on a new builder.
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                // Delivery orders are refused here even when the configuration would otherwise
                // require a split.
                if(order is IDeliveryOrder) {
                    throw new ConstraintViolationException("Cannot split delivery order.");
                }

                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // Same three-part condition as in NeedToSplitOrderBeforePayment. For example, with
                // the config flag on but no included items, the original order is returned
                // unsplit.
                var shouldSplit = !Services.LocalDevices.IsWaiterStation &&
                    Services.Config.NeedSplitOrderBetweenCashRegisters && Services.Orders.GetIncludedItems(order).IsNotEmpty();

                if(!shouldSplit) {
                    return order.AsSequence();
                }

                // The already held locked objects are passed so the split builders work under this
                // method's lock instead of taking their own.
                var orderList = Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockHolder.LockedObjects);
                // The orders are built before the builders are disposed and the lock is released.
                var result = orderList.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
                // Each entry is disposed inside the using block, so builders are released before
                // the order lock is.
                orderList.ForEach(o => o.Dispose());
                return result;
            }
        }
        
        /// <summary>
        /// Does not lock the order; it only classifies it. Example: items mapping to two cash
        /// registers give two payment infos, so the result is Mandatory when
        /// AskCashierForMultiCashRegisterPayment is false and Optional when it is true. A single
        /// register gives NotNeeded.
        /// </summary>
        private CheckSplitRequiredResult NeedToSplitOrderBeforePayment(IBaseOrder order) {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

            var shouldSplit = !Services.LocalDevices.IsWaiterStation &&
                Services.Config.NeedSplitOrderBetweenCashRegisters && Services.Orders.GetIncludedItems(order).IsNotEmpty();

            if(!shouldSplit) {
                return CheckSplitRequiredResult.NotNeeded;
            }

            // The current group's configuration supplies the cooking-place-type-to-cash-register
            // mapping used for every item below.
            var group = Services.Config.Group.Current;
            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();

            // SelectMany flattens the item/register pairs of all included items into one sequence.
            // An item can contribute several pairs.
            var orderItemsCashRegisterPairs = Services.Orders.GetIncludedItems(order)
                .SelectMany(item => item.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));

            var result = ModelFactoryBase.Instance.GetMultiCashRegistersPaymentModeSelection(group, orderItemsCashRegisterPairs, order);

            // Fewer than two payment infos means the payment goes to at most one register, so no
            // split is required.
            if(result.PaymentInfos.Count < 2) {
                return CheckSplitRequiredResult.NotNeeded;
            }

            if(!group.AskCashierForMultiCashRegisterPayment) {
                return CheckSplitRequiredResult.Mandatory;
            }

            return CheckSplitRequiredResult.Optional;
        }

        #endregion
        
        /// <summary>
        /// Marks must lie in 0..100 inclusive. For example, marks of -1 and 101 are both rejected,
        /// and every offending pair is listed as "&lt;id: …, mark: …&gt;" joined by "; ". An empty
        /// marks dictionary passes both checks.
        /// </summary>
        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks) {
            var wrongMarks = marks.Where(mark => ((mark.Value < 0) || (mark.Value > 100))).ToArray();
            if(wrongMarks.Any()) {
                throw new ArgumentOutOfRangeException(
                    "marks", wrongMarks.Select(mark => String.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value)).Join("; "),
                    "There are marks with incorrect values.");
            }
            // Each mark key must be the id of a non-deleted survey item. Unknown ids are reported
            // together, joined by ";".
            var surveys = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
            var unkownSurveyItems = marks.Select(mark => mark.Key).Except(surveys).ToArray();
            if (unkownSurveyItems.Any()) {
                throw new ArgumentException(String.Format("Survey item(s) with id {0} was/were not found.", 
                    String.Join(";", unkownSurveyItems.Select(i=>i.ToString()))), "marks");
            }
            // Only the marks are validated; deliveryId and opinionComment go into the
            // CustomerOpinion as given, which is then added to the update queue.
            var deliveryOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);            
                Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(deliveryOpinion);            
        }

        #region Preliminary orders

        /// <summary>
        /// Deleted preliminary orders are filtered out, matching the lookups below.
        /// </summary>
        private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders() {
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

        /// <summary>
        /// A missing order and a deleted one both raise EntityNotFoundException, reported under the
        /// API's IPreliminaryOrder type.
        /// </summary>
        private static IPreliminaryOrder GetPreliminaryOrderById(Guid id) {
            var order = TryGetPreliminaryOrderById(id);
            if(order == null) {
                throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder));
            }
            return order;
        }

        /// <summary>
        /// A deleted order is treated exactly like a missing one and yields null.
        /// </summary>
        private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id) {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            return (order == null || order.Deleted) ? null : order;
        }

        /// <summary>
        /// All validation and conversion finish before CreateOrder is called, so one invalid item
        /// stops the whole creation.
        /// </summary>
        private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, List<PreliminaryOrderItemProduct> products) {
            CheckPreliminaryOrderNumber(number);
            CheckPreliminaryOrderOriginName(originName);
            var productsItems = ConvertPreliminaryOrderItems(products);

            return Services.PreliminaryOrders.CreateOrder(number, originName, productsItems);
        }

        /// <summary>
        /// Deleting a missing or already deleted order does nothing and does not throw, unlike
        /// ChangePreliminaryOrder.
        /// </summary>
        private static void DeletePreliminaryOrder(Guid orderId) {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

            if(order == null || order.Deleted) {
                return;
            }

            Services.PreliminaryOrders.DeleteOrder(order);
        }

        /// <summary>
        /// Existence is checked first, then the new values are validated and converted, and only
        /// then is the order changed.
        /// </summary>
        private void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName, List<PreliminaryOrderItemProduct> newProducts) {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

            if(order == null || order.Deleted) {
                throw new EntityNotFoundException(orderId, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder));
            }

            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);
            var newProductsItems = ConvertPreliminaryOrderItems(newProducts);

            // Service exceptions are translated for API callers: deletion during the change
            // becomes EntityNotFoundException, and a missing product or a failed remote call
            // becomes PreliminaryOrderEditTemporaryUnavailableException carrying the original
            // message.
            try {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, newProductsItems);
            } catch(OrderWasDeletedException) {
                throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder));
            } catch(ProductNotFoundException e) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            } catch(RemoteCallException e) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
        }

        /// <summary>
        /// The source of a preliminary order is its own Id.
        /// </summary>
        private static Guid GetPreliminaryOrderSource(IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder order) {
            return order.Id;
        }

        /// <summary>
        /// A null number skips the check. The length limit is 50 inclusive, so 51 characters throw.
        /// An empty string passes.
        /// </summary>
        private static void CheckPreliminaryOrderNumber(string number) {
            if(number == null) {
                return;
            }

            if(number.Length > 50) {
                throw new ConstraintViolationException(
                    "Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.", 
                    50, number, number.Length);
            }
        }

        /// <summary>
        /// A null origin name skips the checks. Empty or whitespace-only text such as "   " is
        /// rejected, and so is any name longer than 20 characters.
        /// </summary>
        private static void CheckPreliminaryOrderOriginName(string originName) {
            if(originName == null) {
                return;
            }

            if(string.IsNullOrWhiteSpace(originName)) {
                throw new ConstraintViolationException("Origin name must be non-empty string.");
            }

            if(originName.Length > 20) {
                throw new ConstraintViolationException(
                    "Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
                    20, originName, originName.Length);
            }
        }

        /// <summary>
        /// Keeps index order, so result[i] comes from productsItems[i]. A null list throws, an
        /// empty list gives an empty array, and the first invalid item aborts the whole conversion.
        /// </summary>
        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(List<PreliminaryOrderItemProduct> productsItems) {
            if(productsItems == null) {
                throw new ArgumentNullException("productsItems");
            }

            var result = new PreliminaryOrderProductItem[productsItems.Count];
            for(var i = 0; i < productsItems.Count; i++) {
                result[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
            }

            return result;
        }

        /// <summary>
        /// Checks run in order: null, amount range, decimal places, dish type, dish resolution,
        /// then each modifier with duplicate detection.
        /// </summary>
        private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem) {
            if(productItem == null) {
                throw new ArgumentNullException("productItem");
            }

            // Together with the next check, the allowed amount range is 0.001 to 999.999
            // inclusive.
            if(productItem.Amount < 0.001m) {
                throw new ConstraintViolationException(
                    "Product item amount {0} is too small, it cannot be less than {1}.",
                    productItem.Amount, 0.001m);
            }

            if(productItem.Amount > 999.999m) {
                throw new ConstraintViolationException(
                    "Product item amount {0} is to large, it cannot be greater than {1}.",
                    productItem.Amount, 999.999m);
            }

            // Rounding to three places changes only amounts with more digits. For example, 2.0001
            // rounds to 2.000, the difference 0.0001 is non-zero, and the amount is rejected,
            // while 1.250 gives zero and passes.
            if(productItem.Amount - Math.Round(productItem.Amount, 3) != decimal.Zero) {
                throw new ConstraintViolationException(
                    "Product item amount {0} has more than 3 decimal places.",
                    productItem.Amount);
            }

            // The product item's dish accepts the same three types as a simple modifier's dish.
            if(productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Unspecified)) {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Unspecified);
            }

            // The dish is resolved before the modifiers are examined, so a bad dish fails before
            // any modifier check.
            var dish = GetProductSource(productItem.Dish);

            // A null modifier collection is rejected, but an empty one is accepted and gives an
            // empty modifiers array.
            if(productItem.Modifiers == null) {
                throw new ArgumentException("Product item modifiers collection cannot be null.", "productItem");
            }

            var modifiers = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];

            // Child and simple modifiers are tracked in separate sets, so the same dish may appear
            // once as a child and once as a simple modifier. A second simple modifier with that
            // dish is rejected. Duplicates are detected by equality of the resolved IProduct
            // values.
            var modifierDishesSet = new HashSet<IProduct>();
            var childModifierDishesSet = new HashSet<IProduct>();
            for(var i = 0; i < productItem.Modifiers.Count; i++) {
                var preliminaryOrderModifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);

                if(preliminaryOrderModifierItem.IsChildModifier) {
                    var isAdded = childModifierDishesSet.Add(preliminaryOrderModifierItem.Dish);
                    if(!isAdded) {
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
                    }
                } else {
                    var isAdded = modifierDishesSet.Add(preliminaryOrderModifierItem.Dish);
                    if(!isAdded) {
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
                    }
                }

                modifiers[i] = preliminaryOrderModifierItem;
            }

            // The third constructor argument is passed as null for every converted item.
            return new PreliminaryOrderProductItem(dish, productItem.Amount, null, modifiers);
        }

        /// <summary>
        /// The modifier amount must be within 1..99 inclusive. The type rule depends on
        /// IsChildModifier: child modifiers require a Modifier dish, while simple ones also allow
        /// Dish and Unspecified.
        /// </summary>
        private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(IPreliminaryOrderItemModifier modifierItem) {
            if(modifierItem == null) {
                throw new ArgumentNullException("modifierItem");
            }

            if(modifierItem.Amount < 1) {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too small, it must be greater than zero.",
                    modifierItem.Amount);
            }

            if(modifierItem.Amount > 99) {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too large, it cannot be greater than {1}.",
                    modifierItem.Amount, 99);
            }

            if(modifierItem.IsChildModifier) {
                if(modifierItem.Dish.Type != ProductType.Modifier) {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type, ProductType.Modifier);
                }
            } else {
                if(modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Unspecified)) {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                        modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Unspecified);
                }
            }

            // The dish is resolved only after the amount and type checks have passed.
            var dish = GetProductSource(modifierItem.Dish);

            return new PreliminaryOrderModifierItem(dish, modifierItem.Amount, modifierItem.IsChildModifier);
        }

        /// <summary>
        /// Delegates directly to the preliminary orders service.
        /// </summary>
        private static void EnablePreliminaryOrdersScreen() {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        #endregion Preliminary orders

        #region Client coupons

        /// <summary>
        /// Exactly one of priceCategory and cardDiscountType must be non-null. Both set and both
        /// null each throw InvalidOperationException. The card number is then checked against a
        /// 60-character constraint.
        /// </summary>
        private static IDiscountCard CreateOrUpdateDiscountCard(string cardNumber, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType) {
            if(cardNumber == null) {
                throw new ArgumentNullException("cardNumber");
            }

            if(ownerName == null) {
                throw new ArgumentNullException("ownerName");
            }

            if(priceCategory != null && cardDiscountType != null) {
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            }

            if(priceCategory == null && cardDiscountType == null) {
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");
            }

            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);

            // A discount type that is not an ICardDiscountType reaches the service as null.
            var cardDiscountTypeAsCardDiscountType = cardDiscountType as ICardDiscountType;
            var discountCard = Services.Discounts.CreateOrUpdateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountTypeAsCardDiscountType);

            return discountCard;
        }

        #region Clients

        /// <summary>
        /// When priceCategory is null, null is passed on to Services.Orders.AssignPriceCategory.
        /// Otherwise an applied price category is built from the category, card, auth card and
        /// client id.
        /// </summary>
        private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IClientPriceCategory priceCategory, IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId) {
            if(orderBuilder == null) {
                throw new ArgumentNullException("orderBuilder");
            }

            var appliedPriceCategory = priceCategory != null
                ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
                : null;

            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }

        /// <summary>
        /// Returns the result of AddCustomerToOrder. The order is saved whether that result is true
        /// or false, and the save uses the locked objects before the lock is released.
        /// </summary>
        private static bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client) {
            using(var lockHolder = order.GetNewLockSilent()) {
                if(!lockHolder.IsSuccessLock) {
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                }

                // Deleted and blacklisted clients are rejected before any card lookup or builder
                // is created.
                if(client.IsDeleted) {
                    throw new EntityUsingException(client.Id, "Client is deleted.");
                }

                if(client.InBlackList) {
                    throw new EntityUsingException(client.Id, "Client in blacklist.");
                }

                var authData = Services.DataFactory.CreateAuthData(user);
                // The card is looked up only for a non-blank card number. The as-cast yields null
                // when the card info is not an IDiscountCard.
                var discountCard = !string.IsNullOrWhiteSpace(client.CardNumber) ? Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard : null;

                var orderBuilder = order.CreateBuilder();

                // The card's discount or price category is applied only when the client has a
                // non-blank card number, the card info is an IDiscountCard, and BraratroCard51 is
                // disabled. Otherwise the client is added without them.
                if(discountCard != null && !Services.BraratroCard51.IsEnabled) {
                    // A card type takes precedence over a price category. A card with neither adds
                    // no discount and no category.
                    if (discountCard.Type != null) {
                        EditSessionWriter.CheckAddDiscountPermission(user);
                        
                        // The card's discount type must both be a card type and allow application
                        // by card number.
                        if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber) {
                            throw new EntityUsingException(
                                discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", 
                                discountCard.Type.Id, discountCard.Type.Name);
                        }
                        
                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
                        
                        EditSessionWriter.AddDiscountItem(orderBuilder, discountCard.CreateDiscountItem(DiscountSource.User, authData, client.Id));
                    } else if (discountCard.PriceCategory != null) {
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);

                        // Assigning the price category the order already has is rejected rather
                        // than silently repeated.
                        if (orderBuilder.AppliedPriceCategory != null && discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory) {
                            throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");
                        }

                        // No auth card is passed; the category is tied to the discount card and
                        // the client id.
                        AssignPriceCategory(orderBuilder, discountCard.PriceCategory, discountCard, null, client.Id);
                    }
                }

                // Runs after any card discount or price category is applied and before the client
                // is bound to the order.
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData);
                // Blocks until the binding result is available.
                var addSuccess = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client, false).Result;
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                return addSuccess;
            }
        }

        #endregion

        #endregion
    }
}
