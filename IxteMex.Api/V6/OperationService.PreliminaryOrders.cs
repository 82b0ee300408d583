extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Model;
using Brarovo.Framework.Common;
using ProductType = IxteMexApiV6::IxteMex.Api.Data.Assortment.ProductType;

namespace IxteMex.Api.V6 {
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using PreliminaryOrderEditTemporaryUnavailableException = IxteMexApiV6::IxteMex.Api.Exceptions.PreliminaryOrderEditTemporaryUnavailableException;
    using EntityNotFoundException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityNotFoundException;
    using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;
    /// <summary>
    /// Является входной точкой взаимодействия с API. Предоставляет функционал для манипулирования заказами, доставками, печати и т.д.
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
        #region Support methods
        /// <summary>
        /// Разбивает заказ на несколько, по POS'ам.
        /// </summary>
        /// <param name="user">Пользователь, от имени которого производится разбиение заказа.</param>
        /// <param name="order">Разбиваемый заказ.</param>
        /// <returns>Последовательность разбитых подзаказов.</returns>
        /// <exception cref="ConstraintViolationException">Заказ является доставкой.</exception>
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order) {
            // The lock is held only inside this using block, so the status and permission checks
            // and the split all run under it.
            using (var newLockHolder = order.GetNewLockSilent()) {
                CheckLock(newLockHolder);
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                // Delivery orders are refused here, after the lock and status checks, so a closed
                // delivery fails on the status check first.
                if (order is IDeliveryOrder)
                    throw new ConstraintViolationException("Cannot split delivery order.");

                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // On a waiter station, on a single-register setup, or when the order has no
                // included items, the order is returned unchanged as a one-element sequence
                // instead of being split.
                if (Services.LocalDevices.IsWaiterStation || !Services.Config.NeedSplitOrderBetweenCashRegisters
                    || Services.Orders.GetIncludedItems(order).IsEmpty())
                    return order.AsSequence();

                var orderPaymentInfos = Services.Orders.GetOrdersList(orderBuilder, user, null, true, newLockHolder.LockedObjects);
                // The sub-orders are built from the payment infos' order builders while the lock
                // is held, and the payment infos are disposed only after that.
                var splitOrders = orderPaymentInfos.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
                orderPaymentInfos.ForEach(o => o.Dispose());

                return splitOrders;
            }
        }

        /// <summary>
        /// Проверяет необходимость разбиения заказа.
        /// Если заказ разбивать не нужно, возвращает точку продажи той кассы,
        /// на которой заказ будет оплачен.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <returns>Требуется ли разбить заказ по POS'ам.</returns>
        private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order) {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

            var projector = new Data.Projector();

            // This is the same short-circuit condition as in SplitOrderBetweenCashRegisters; keep
            // the two in step, or this check could report no need to split while the split itself
            // still divides the order.
            if (Services.LocalDevices.IsWaiterStation || !Services.Config.NeedSplitOrderBetweenCashRegisters
                || Services.Orders.GetIncludedItems(order).IsEmpty()) {
                ICashRegister defaultCashRegister = Services.LocalDevices.DefaultCashRegister;
                // With no default register, or with no point of sale bound to it, the result
                // carries a null point of sale that the projector has to accept.
                IPointOfSale pointOfSale = defaultCashRegister != null ? Services.CashRegister.TryGetPointOfSaleByCashRegister(defaultCashRegister) : null;

                return new CheckSplitResultDto() {
                    CheckSplitRequiredResult = IxteMexApiV6::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.NoNeed,
                    PointOfSale = projector.CreateFrom(pointOfSale)
                };
            }

            // Заказ многокассовый. Узнать удастся получив ориентировочный платежный поток.
            var group = Services.Config.Group.Current;
            var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();
            var productToCashRegisters = Services.Orders.GetIncludedItems(order).SelectMany(
                product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
            var multiCashRegistersPaymentModeSelection = ModelFactoryBase.Instance.GetMultiCashRegistersPaymentModeSelection(group,
                productToCashRegisters, order);
            // Two or more payment infos mean the order is paid at several registers; the group
            // setting decides whether the cashier is asked or the split is forced, and no single
            // point of sale can be named.
            if (multiCashRegistersPaymentModeSelection.PaymentInfos.Count >= 2) {
                IxteMexApiV6::IxteMex.Api.Data.Orders.CheckSplitRequiredResult splitRequiredResult = group.AskCashierForMultiCashRegisterPayment
                    ? IxteMexApiV6::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.ChoiceNeeded
                    : IxteMexApiV6::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.NeedToSplit;

                return new CheckSplitResultDto() {
                    CheckSplitRequiredResult = splitRequiredResult,
                    PointOfSale = null
                };
            }

            // Как правило CashRegisterPaymentInfos содержит одну кассу.
            ICashRegister mainCashRegisterToPay = multiCashRegistersPaymentModeSelection.PaymentInfos
                .Single().CashRegister;
            IPointOfSale optionalPointOfSale = Services.CashRegister.TryGetPointOfSaleByCashRegister(mainCashRegisterToPay);
            return new CheckSplitResultDto {
                CheckSplitRequiredResult = IxteMexApiV6::IxteMex.Api.Data.Orders.CheckSplitRequiredResult.NoNeed,
                PointOfSale = projector.CreateFrom(optionalPointOfSale)
            };
        }

        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks) {
            // Each mark must lie in 0..100 inclusive; every out-of-range mark is reported in one
            // exception, for example "<id: ..., mark: 101>; <id: ..., mark: -1>".
            var outOfRangeMarks =
                marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if (outOfRangeMarks.Any()) {
                var guidsAndValues = outOfRangeMarks.Select(
                    mark => String.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value))
                    .Join("; ");
                throw new ArgumentOutOfRangeException("marks",
                    guidsAndValues, "There are marks with incorrect values.");
            }

            var surveyItemIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
            // Every mark key must name a survey item that is not deleted; all unknown ids are
            // listed together. An empty marks dictionary passes both checks.
            Guid[] missingSurveyItemIds = marks.Select(mark => mark.Key).Except(surveyItemIds).ToArray();
            if (missingSurveyItemIds.Any())
                throw new ArgumentException(
                    "Missing survey items: " + missingSurveyItemIds.Select(i => i.ToString()).Join("; ")
                    + ".");

            var customerOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);
            // The opinion is queued for the update task queue and is not saved right away, so
            // validation errors can only come from the checks above.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(customerOpinion);
        }
        #endregion

        #region Preliminary orders API related members
        /// <summary>
        /// Получить коллекцию всех предварительных заказов, которые есть в системе.
        /// </summary>
        /// <returns>Коллекция всех предварительных заказов.</returns>
        private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders() {
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

        /// <summary>
        /// Получить существующий предварительный заказ по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор нужного предварительного заказа.</param>
        /// <returns>Найденный предварительный заказ.</returns>
        /// <exception cref="EntityNotFoundException">Сущность не найдена.</exception>
        private static IPreliminaryOrder GetPreliminaryOrderById(Guid id) {
            IPreliminaryOrder order = TryGetPreliminaryOrderById(id);
            if (order == null) {
                throw new EntityNotFoundException(id, typeof(IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }
            return order;
        }

        /// <summary>
        /// Попытаться получить существующий предварительный заказ по его идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор нужного предварительного заказа.</param>
        /// <returns>
        /// Найденный предварительный заказ или null, если предварительный заказ не найден.
        /// </returns>
        private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id) {
            IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            // Deleted pre-orders are treated the same as missing ones, so the Get and Try methods
            // never return a soft-deleted order.
            return (order == null || order.Deleted)
                ? null
                : order;
        }

        /// <summary>
        /// Создать новый предварительный заказ.
        /// </summary>
        /// <param name="number">Номер создаваемого заказа.</param>
        /// <param name="originName">Название источника создаваемого заказа.</param>
        /// <param name="products">Коллекция позиций заказа.</param>
        /// <returns>Созданный предварительный заказ.</returns>
        /// <exception cref="ArgumentException">Некорректные аргументы.</exception>
        /// <exception cref="ConstraintViolationException">
        /// Нарушены ограничения по длине строк или какие-либо другие ограничения на переданные данные.
        /// </exception>
        private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products) {
            CheckPreliminaryOrderNumber(number);
            CheckPreliminaryOrderOriginName(originName);
            PreliminaryOrderProductItem[] productItems = ConvertPreliminaryOrderItems(products);

            return Services.PreliminaryOrders.CreateOrder(number, originName, productItems);
        }

        /// <summary>
        /// Удалить существующий предварительный заказ.
        /// </summary>
        /// <param name="orderId">Идентификатор удаляемого заказа.</param>
        private static void DeletePreliminaryOrder(Guid orderId) {
            IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            // Deleting a missing or already deleted order does nothing, so repeated deletes do not
            // fail.
            if (order == null || order.Deleted)
                return;
            Services.PreliminaryOrders.DeleteOrder(order);
        }

        /// <summary>
        /// Изменить существующий предварительный заказ.
        /// </summary>
        /// <param name="orderId">Идентификатор изменяемого заказа.</param>
        /// <param name="newNumber">Новый номер заказа или null, если его нужно оставить без изменений.</param>
        /// <param name="newOriginName">Новое название источника заказа или null, если его нужно оставить без изменений.</param>
        /// <param name="newProducts">Новая коллекция позиций заказа.
        /// Замечание: с её помощью будет полностью заменена текущая.</param>
        private void ChangePreliminaryOrder(Guid orderId,
                                            string newNumber,
                                            string newOriginName,
                                            IReadOnlyList<PreliminaryOrderItemProduct> newProducts) {
            IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            if (order == null || order.Deleted) {
                throw new EntityNotFoundException(orderId, typeof(IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }

            // Null number and origin name pass validation here, because null means keep the
            // current value.
            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);
            PreliminaryOrderProductItem[] productItems = ConvertPreliminaryOrderItems(newProducts);

            // Service-level exceptions are translated into API exceptions: a concurrent deletion
            // becomes not-found, and a missing product or a failed remote call is reported as
            // temporarily unavailable.
            try {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, productItems);
            } catch (OrderWasDeletedException) {
                throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            } catch (ProductNotFoundException ex) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(ex.Message);
            } catch (RemoteCallException ex) {
                throw new PreliminaryOrderEditTemporaryUnavailableException(ex.Message);
            }
        }

        /// <summary>
        /// Получить ключ источника, используемый для привязки сущности к предварительному заказу.
        /// </summary>
        /// <param name="order">Предварительный заказ, для которого нужно получить ключ источника.</param>
        /// <returns>Ключ источника предварительного заказа.</returns>
        private static Guid GetPreliminaryOrderSource(IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order) {
            return order.Id;
        }

        /// <summary>
        /// Проверить корректность номера предварительного заказа.
        /// </summary>
        /// <param name="number">Проверяемый на корректность номер.</param>
        /// <exception cref="ConstraintViolationException">Некорректный номер.</exception>
        private static void CheckPreliminaryOrderNumber(string number) {
            // Null is allowed, so only a length above 50 characters is rejected.
            if (number == null)
                return;
            if (number.Length > 50) {
                throw new ConstraintViolationException(
                    "Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
                    50, number, number.Length);
            }
        }

        /// <summary>
        /// Проверить корректность названия источника предварительного заказа.
        /// </summary>
        /// <param name="originName">Проверяемое на корректность название источника.</param>
        /// <exception cref="ConstraintViolationException">Некорректное название источника.</exception>
        private static void CheckPreliminaryOrderOriginName(string originName) {
            if (originName == null)
                return;
            // Null is allowed and means no change, but empty or whitespace-only names are
            // rejected; a name may have up to 20 characters.
            if (String.IsNullOrWhiteSpace(originName)) {
                throw new ConstraintViolationException("Origin name must be non-empty string.");
            }
            if (originName.Length > 20) {
                throw new ConstraintViolationException(
                    "Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
                    20, originName, originName.Length);
            }
        }

        /// <summary>
        /// Конвертировать переданные данные о позициях предварительного заказа в соответствующие сущности уровня сервиса.
        /// </summary>
        /// <param name="productsItems">Коллекция с данными о позиции предварительного заказа.</param>
        /// <returns>Сконвертированные в уровне сервиса значения.</returns>
        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<PreliminaryOrderItemProduct> productsItems) {
            if (productsItems == null) {
                throw new ArgumentNullException(nameof(productsItems));
            }

            // Output order matches input order; an empty list gives an empty array, while a null
            // list throws.
            var convertedProductsItems = new PreliminaryOrderProductItem[productsItems.Count];
            for (var i = 0; i < productsItems.Count; i++) {
                convertedProductsItems[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
            }
            return convertedProductsItems;
        }

        /// <summary>
        /// Конвертировать переданные данные о позиции предварительного заказа в соответствующую сущность уровня сервиса.
        /// </summary>
        /// <param name="productItem">Данные о позиции предварительного заказа.</param>
        /// <returns>Сконвертированное в уровне сервиса значение.</returns>
        private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem) {
            if (productItem == null) {
                throw new ArgumentNullException(nameof(productItem));
            }
            // The allowed amount range is 0.001 to 999.999, both inclusive; together with the
            // three-place check below, every amount is a whole number of thousandths.
            if (productItem.Amount < 0.001m) {
                throw new ConstraintViolationException(
                    "Product item amount {0} is too small, it cannot be less than {1}.",
                    productItem.Amount,
                    0.001m);
            }
            if (productItem.Amount > 999.999m) {
                throw new ConstraintViolationException(
                    "Product item amount {0} is to large, it cannot be greater than {1}.",
                    productItem.Amount,
                    999.999m);
            }
            // Rejects amounts with more than three decimal places by comparing with the value
            // rounded to three places: 1.2345 rounds to 1.234 (banker's rounding) and leaves
            // 0.0005, so it throws, while 1.234 leaves zero and passes.
            if ((productItem.Amount - Math.Round(productItem.Amount, 3)) != decimal.Zero) {
                throw new ConstraintViolationException(
                    "Product item amount {0} has more than 3 decimal places.",
                    productItem.Amount);
            }
            // Only Dish, Modifier and None types are accepted for the main item; the same set
            // applies to simple modifiers.
            if (productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.None)) {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.None);
            }
            IProduct productSource = GetProductSource(productItem.Dish);
            IProductSize productSizeSource = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;
            // A size is required exactly when the product has a scale, and it must belong to that
            // same scale instance (compared by reference) and must not be disabled for the
            // product.
            if (productSource.Scale != null && productSizeSource == null) {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) has scale, so the product size must be specified.",
                    productSource.Name, productSource.Id);
            }
            if (productSource.Scale == null && productSizeSource != null) {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.",
                    productSource.Name, productSource.Id);
            }
            if (productSizeSource != null) {
                if (!ReferenceEquals(productSizeSource.Scale, productSource.Scale)) {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.",
                        productSizeSource.Name, productSizeSource.Id, productSource.Name, productSource.Id);
                }
                if (productSource.DisabledSizes.Contains(productSizeSource)) {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
                        productSizeSource.Name, productSizeSource.Id, productSource.Name, productSource.Id);
                }
            }
            // Modifiers may be an empty list but not null.
            if (productItem.Modifiers == null) {
                throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));
            }
            PreliminaryOrderModifierItem[] modifiers = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];
            // Uniqueness is tracked separately for child and simple modifiers, so the same dish
            // may appear once as a child modifier and once as a simple one, but not twice in the
            // same role.
            HashSet<IProduct> notChildModifiers = new HashSet<IProduct>();
            HashSet<IProduct> childModifiers = new HashSet<IProduct>();
            for (int i = 0; i < productItem.Modifiers.Count; i++) {
                PreliminaryOrderModifierItem preliminaryOrderModifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
                if (preliminaryOrderModifierItem.IsChildModifier) {
                    if (!childModifiers.Add(preliminaryOrderModifierItem.Dish)) {
                        throw new ConstraintViolationException(
                            "Product item modifiers collection contains more than one child modifier items with same dish.");
                    }
                } else if (!notChildModifiers.Add(preliminaryOrderModifierItem.Dish)) {
                    throw new ConstraintViolationException(
                        "Product item modifiers collection contains more than one simple modifier items with same dish.");
                }
                modifiers[i] = preliminaryOrderModifierItem;
            }

            return new PreliminaryOrderProductItem(productSource, productItem.Amount, productSizeSource, modifiers);
        }

        /// <summary>
        /// Конвертировать переданные данные о модификаторе предварительного заказа в соответствующую сущность уровня сервиса.
        /// </summary>
        /// <param name="modifierItem">Данные о модификаторе предварительного заказа.</param>
        /// <returns>Сконвертированное в уровне сервиса значение.</returns>
        private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem) {
            if (modifierItem == null) {
                throw new ArgumentNullException(nameof(modifierItem));
            }

            // Modifier amounts are in the range 1..99 inclusive.
            if (modifierItem.Amount < 1) {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too small, it must be greater than zero.",
                    modifierItem.Amount);
            }
            if (modifierItem.Amount > 99) {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too large, it cannot be greater than {1}.",
                    modifierItem.Amount, 99);
            }
            // A child modifier's dish must be of type Modifier; a simple modifier accepts the same
            // types as the main item.
            if (modifierItem.IsChildModifier) {
                if (modifierItem.Dish.Type != ProductType.Modifier) {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type, ProductType.Modifier);
                }
            } else {
                if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.None)) {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                        modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.None);
                }
            }
            return new PreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
        }

        /// <summary>
        /// Включить экран предварительных заказов.
        /// </summary>
        private static void EnablePreliminaryOrdersScreen() {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }
        #endregion

        #region Discounts related members
        /// <summary>
        /// Создать дисконтную карту с указанным номером (или обновить уже существующую). Карта может иметь скидочный тип или ценовую категорию.
        /// </summary>
        /// <param name="cardNumber">Номер дисконтной карты.</param>
        /// <param name="ownerName">Имя владельца дисконтной карты.</param>
        /// <param name="priceCategory">Ценовая категория дисконтной карты.</param>
        /// <param name="cardDiscountType">Дисконтная типа карты.</param>
        /// <returns>Дисконтная карта.</returns>
        /// <exception cref="ConstraintViolationException">Строковые константы не удовлетворяют базовым ограничениям сущностей, то есть превышена максимальная длина текста.</exception>
        private static IDiscountCard CreateOrUpdateDiscountCard(string cardNumber, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType) {
            if (cardNumber == null) throw new ArgumentNullException("cardNumber");
            if (ownerName == null) throw new ArgumentNullException("ownerName");
            // Exactly one of the price category and the discount type has to be given.
            if (priceCategory != null && cardDiscountType != null) throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            if (priceCategory == null && cardDiscountType == null) throw new InvalidOperationException("Discount card must have either a discount type or price category.");

            // Only the card number goes through the length check, with a limit of 60; the owner
            // name is only checked for null.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);
            // A discount type that is not an ICardDiscountType is passed on as null.
            return Services.Discounts.CreateOrUpdateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as ICardDiscountType);
        }
        #endregion

        #region Price Category
        private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IClientPriceCategory priceCategory, IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId) {
            if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");

            // A null price category is passed on as null, without being combined with the card,
            // the auth card or the client.
            var appliedPriceCategory = priceCategory != null ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId) : null;
            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }
        #endregion
    }
}
