extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Editors;
using IxteMex.Common.MvcFramework;
using CheckSplitRequiredResult = IxteMexApiV9::IxteMex.Api.Data.Orders.CheckSplitRequiredResult;
using ProductType = IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	#region V9

	#region SysServices

	/// <summary>
	/// Операции, которыми могут пользоваться плагины.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region Utils

#if REPEAT_OF_OperationServiceInternal_NeedToSplitOrderBeforePayment // a repeat: OperationServiceInternal.NeedToSplitOrderBeforePayment is built in OperationServiceInternal.OrderPrintingAndPayment.cs
		/// <summary>
		/// Both checks run first, so a closed order or one with a fiscalization error throws before
		/// any split decision is made.
		/// </summary>
		private CheckSplitResultDto NeedToSplitOrderBeforePayment(IBaseOrder order) {
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

			var projector = new Projector();

			// A split is never needed on a waiter station, when the group does not require
			// splitting between cash registers, or when the order has no included items. In each
			// of these cases the order is paid at the device's default point of sale.
			if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters || Services.Orders.GetIncludedItems(order).IsEmpty()) {
				return new CheckSplitResultDto {
					CheckSplitRequiredResult = CheckSplitRequiredResult.No,
					PointOfSale = projector.CreateFrom(Services.LocalDevices.DefaultPointOfSale)
				};
			}

			IGroup group = Services.Config.Group.Current;

			var cookingPlaceTypeToCashRegister = group.GetCookingPlaceTypeToCashRegisterMapping();

			var productAndCashRegisters =
				Services.Orders.GetIncludedItems(order)
					.SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));
			var model = ModelFactoryForApi.Instance.GetMultiCashRegistersPaymentModeSelectionForApi(group, productAndCashRegisters, order);

			// Two or more payment infos mean the included items map to different cash registers,
			// so one payment cannot cover them. The group setting decides whether the cashier is
			// asked first or the order is split outright. No point of sale is returned in that
			// case.
			if (model.PaymentInfos.Count >= 2) {
				CheckSplitRequiredResult checkSplitRequired = group.AskCashierForMultiCashRegisterPayment
					? CheckSplitRequiredResult.NeedConfirmationFromCashier
					: CheckSplitRequiredResult.NeedSplitCurrentOrder;
				return new CheckSplitResultDto {
					CheckSplitRequiredResult = checkSplitRequired,
					PointOfSale = null
				};
			}

			// Single() relies on the model having exactly one payment info at this point. The
			// included items are known to be non-empty, and the two-or-more case has already
			// returned.
			ICashRegister cashRegisterForPayment = model.PaymentInfos.Single().CashRegister;
			// The lookup may return no point of sale for this cash register, and the result is
			// projected as it comes back.
			IPointOfSale pos = Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegisterForPayment);
			return new CheckSplitResultDto {
				CheckSplitRequiredResult = CheckSplitRequiredResult.No,
				PointOfSale = projector.CreateFrom(pos)
			};
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeDeliveryOpinion // a repeat: OperationServiceInternal.ChangeDeliveryOpinion is built in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		/// <summary>
		/// Изменяет оценку и комментарий доставки.
		/// </summary>
		/// <param name="deliveryId">Идентификатор доставки, для которой будет применено изменение отзыва.</param>
		/// <param name="opinionComment">Изменяемый комментарий к отзыву доставки.</param>
		/// <param name="marks">Сопоставление идентификаторов вопросов отзыва с новыми оценками.</param>
		/// <exception cref="ArgumentOutOfRangeException">В словаре marks находятся некорректные оценки.</exception>
		/// <exception cref="ArgumentException">В словаре marks находятся оценки для отсутствующих вопросов.</exception>
		private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks) {
			// Valid marks range from 0 to 100 inclusive. Every out-of-range entry is listed in the
			// exception, not just the first one.
			var invalidMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
			if (invalidMarks.Any()) {
				throw new ArgumentOutOfRangeException("marks", invalidMarks.Select(mark => string.Format("<id: {0}, mark: {1}>", mark.Key, mark.Value)).Join("; "), "There are marks with incorrect values.");
			}

			// Marks may refer only to survey items that are not deleted. Any key outside that set
			// is reported together with the others, and nothing is queued.
			var surveyItems = Services.ServerEntities.GetAllNotDeleted<global::Brarovo.CashServer.Services.Data.Survey.ISurveyItem>().Select(si => si.Id);
			var missingIds = marks.Select(mark => mark.Key).Except(surveyItems).ToArray();
			if (missingIds.Any()) {
				throw new ArgumentException("Missing survey items: " + missingIds.Select(i => i.ToString()).Join("; ") + ".");
			}

			// The opinion is queued for the server update, not written directly. Both validations
			// must pass before it is queued.
			var opinion = new CustomerOpinion(deliveryId, opinionComment, marks);
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(opinion);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPointOfSaleByCookingPlaceType // a repeat: OperationServiceInternal.TryGetPointOfSaleByCookingPlaceType is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Returns null when the current group has no point of sale mapped for this cooking place
		/// type. A null type throws instead.
		/// </summary>
		private static IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType) {
			if (cookingPlaceType == null) throw new ArgumentNullException("cookingPlaceType");

			global::Brarovo.CashServer.Services.Data.IPointOfSale pointOfSale;
			bool found = Services.Config.Group.Current.GetCookingPlaceTypeToPointOfSaleMapping().TryGetValue(cookingPlaceType, out pointOfSale);
			if (!found) return null;
			return new Projector().CreateFrom(pointOfSale);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrders // a repeat: OperationServiceInternal.GetPreliminaryOrders is built in OperationServiceInternal.DiscountCardsAndClients.cs
		private static IEnumerable<global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder> GetPreliminaryOrders() {
			return Services.FrontEntities.GetAll<global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(o => !o.Deleted);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrderById // a repeat: OperationServiceInternal.GetPreliminaryOrderById is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Throws EntityNotFoundException for a missing or deleted order.
		/// TryGetPreliminaryOrderById returns null in both cases.
		/// </summary>
		private static global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder GetPreliminaryOrderById(Guid id) {
			var preliminaryOrder = TryGetPreliminaryOrderById(id);
			if (preliminaryOrder == null) throw new EntityNotFoundException(id, typeof (IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			return preliminaryOrder;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPreliminaryOrderById // a repeat: OperationServiceInternal.TryGetPreliminaryOrderById is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private static global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder TryGetPreliminaryOrderById(Guid id) {
			var preliminaryOrder = Services.FrontEntities.TryGet<global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(id);
			// A deleted preliminary order is treated the same as a missing one.
			if (preliminaryOrder == null || preliminaryOrder.Deleted) return null;
			return preliminaryOrder;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreatePreliminaryOrder // a repeat: OperationServiceInternal.CreatePreliminaryOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// The number and origin name are validated before the items are converted. Any invalid
		/// input throws before anything is created.
		/// </summary>
		private global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products) {
			CheckPreliminaryOrderNumber(number);
			CheckPreliminaryOrderOriginName(originName);
			var items = ConvertPreliminaryOrderItems(products);
			return Services.PreliminaryOrders.CreateOrder(number, originName, items);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeletePreliminaryOrder // a repeat: OperationServiceInternal.DeletePreliminaryOrder is built in OperationServiceInternal.DiscountCardsAndClients.cs
		private static void DeletePreliminaryOrder(Guid orderId) {
			var preliminaryOrder = Services.FrontEntities.TryGet<global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(orderId);
			// Deleting a missing or already deleted order does nothing, so repeated calls are
			// harmless.
			if (preliminaryOrder == null || preliminaryOrder.Deleted) return;
			Services.PreliminaryOrders.DeleteOrder(preliminaryOrder);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangePreliminaryOrder // a repeat: OperationServiceInternal.ChangePreliminaryOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts) {
			var preliminaryOrder = Services.FrontEntities.TryGet<global::Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(orderId);
			// Unlike deletion, changing a missing or deleted order throws.
			if (preliminaryOrder == null || preliminaryOrder.Deleted) throw new EntityNotFoundException(orderId, typeof (IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			CheckPreliminaryOrderNumber(newNumber);
			CheckPreliminaryOrderOriginName(newOriginName);
			var items = ConvertPreliminaryOrderItems(newProducts);
			// A deletion that happens during the change is reported as not found. A missing
			// product or a failed remote call is reported as a temporary unavailability, so the
			// caller may retry.
			try {
				Services.PreliminaryOrders.ChangeOrder(preliminaryOrder, newNumber, newOriginName, items);
			} catch (OrderWasDeletedException) {
				throw new EntityNotFoundException(preliminaryOrder.Id, typeof (IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
			} catch (ProductNotFoundException e) {
				throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
			} catch (RemoteCallException e) {
				throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrderSource // a repeat: OperationServiceInternal.GetPreliminaryOrderSource is built in OperationServiceInternal.DiscountCardsAndClients.cs
		private static Guid GetPreliminaryOrderSource(IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order) {
			return order.Id;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPreliminaryOrderNumber // a repeat: OperationServiceInternal.CheckPreliminaryOrderNumber is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private static void CheckPreliminaryOrderNumber(string number) {
			// A null number passes, because the null-conditional length is null and the comparison
			// is false. Only numbers longer than 50 characters are rejected.
			if (number?.Length > 50) {
				throw new ConstraintViolationException("Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
				                                       50, number, number.Length);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPreliminaryOrderOriginName // a repeat: OperationServiceInternal.CheckPreliminaryOrderOriginName is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private static void CheckPreliminaryOrderOriginName(string originName) {
			// A null origin name is allowed. A non-null value must contain a non-whitespace
			// character and be at most 20 characters long.
			if (originName == null) return;
			if (string.IsNullOrWhiteSpace(originName)) throw new ConstraintViolationException("Origin name must be non-empty string.");
			if (originName.Length > 20) {
				throw new ConstraintViolationException("Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
				                                       20, originName, originName.Length);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ConvertPreliminaryOrderItems // a repeat: OperationServiceInternal.ConvertPreliminaryOrderItems (with ConvertPreliminaryOrderProductItem and ConvertPreliminaryOrderModifierItem) is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// The output keeps the input order and length. The first invalid item throws, and no
		/// partial result is returned.
		/// </summary>
		private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<PreliminaryOrderItemProduct> productsItems) {
			if (productsItems == null) throw new ArgumentNullException("productsItems");
			var convertedItems = new PreliminaryOrderProductItem[productsItems.Count];
			for (var i = 0; i < productsItems.Count; i++) convertedItems[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
			return convertedItems;
		}

		private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem) {
			if (productItem == null) throw new ArgumentNullException("productItem");
			// Product amounts must lie between 0.001 and 999.999 inclusive.
			var minAmount = 0.001m;
			if (productItem.Amount < minAmount) throw new ConstraintViolationException("Product item amount {0} is too small, it cannot be less than {1}.", productItem.Amount, minAmount);
			var maxAmount = 999.999m;
			if (productItem.Amount > maxAmount) throw new ConstraintViolationException("Product item amount {0} is to large, it cannot be greater than {1}.", productItem.Amount, maxAmount);
			// Rejects any amount with more than three decimal places: Math.Round keeps three
			// places, so any difference means extra digits. For example, 1.2345 rounds to 1.234
			// (banker's rounding), leaving 0.0005, so it is rejected, while 1.234 leaves zero and
			// passes.
			if (productItem.Amount - Math.Round(productItem.Amount, 3) != decimal.Zero) throw new ConstraintViolationException("Product item amount {0} has more than 3 decimal places.", productItem.Amount);
			if (productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods)) throw new ConstraintViolationException("Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.", productItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
			var product = GetProductSource(productItem.Dish);
			var productSize = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;
			// A size is required exactly when the product has a scale. The size must belong to
			// that same scale instance and must not be among the product's disabled sizes.
			if (product.Scale != null && productSize == null) throw new ConstraintViolationException("Product “{0}” ({1}) has scale, so the product size must be specified.", product.Name, product.Id);
			if (product.Scale == null && productSize != null) throw new ConstraintViolationException("Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.", product.Name, product.Id);
			if (productSize != null) {
				if (!ReferenceEquals(productSize.Scale, product.Scale)) throw new ConstraintViolationException("Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.", productSize.Name, productSize.Id, product.Name, product.Id);
				if (product.DisabledSizes.Contains(productSize)) throw new ConstraintViolationException("Size “{0}” ({1} is disabled for the product “{2}” ({3}).", productSize.Name, productSize.Id, product.Name, product.Id);
			}
			// The modifier list may be empty but must not be null.
			if (productItem.Modifiers == null) throw new ArgumentException("Product item modifiers collection cannot be null.", "productItem");
			var childModifiers = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];
			var processedChildModifierDishes = new HashSet<global::Brarovo.CashServer.Services.Data.IProduct>();
			var processedSimpleModifierDishes = new HashSet<global::Brarovo.CashServer.Services.Data.IProduct>();
			// Child and simple modifiers are checked for duplicates in two separate sets. The same
			// dish may appear once as a child modifier and once as a simple modifier, but never
			// twice within the same kind. The check runs after conversion, so an invalid modifier
			// throws its own error first.
			for (var i = 0; i < productItem.Modifiers.Count; i++) {
				var modifier = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
				if (modifier.IsChildModifier) {
					if (!processedSimpleModifierDishes.Add(modifier.Dish)) throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
				} else {
					if (!processedChildModifierDishes.Add(modifier.Dish)) throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
				}
				childModifiers[i] = modifier;
			}
			return new PreliminaryOrderProductItem(product, productItem.Amount, productSize, childModifiers);
		}

		private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem) {
			if (modifierItem == null) throw new ArgumentNullException("modifierItem");
			// Modifier amounts are whole numbers from 1 to 99.
			if (modifierItem.Amount < 1) throw new ConstraintViolationException("Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);
			if (modifierItem.Amount > 99) throw new ConstraintViolationException("Modifier item amount {0} is too large, it cannot be greater than {1}.", modifierItem.Amount, 99);
			// A child modifier's dish must be of type Modifier. A simple modifier may be a dish, a
			// modifier or goods.
			if (modifierItem.IsChildModifier) {
				if (modifierItem.Dish.Type != ProductType.Modifier) throw new ConstraintViolationException("Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.", modifierItem.Dish.Type, ProductType.Modifier);
			} else {
				if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods)) throw new ConstraintViolationException("Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.", modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
			}
			var product = GetProductSource(modifierItem.Dish);
			return new PreliminaryOrderModifierItem(product, modifierItem.Amount, modifierItem.IsChildModifier);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_EnablePreliminaryOrdersScreen // a repeat: OperationServiceInternal.EnablePreliminaryOrdersScreen is built in OperationServiceInternal.DiscountCardsAndClients.cs
		private static void EnablePreliminaryOrdersScreen() {
			Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
		}
#endif

#if REPEAT_OF_OperationServiceInternal_SearchDiscountCardByNumber // a repeat: OperationServiceInternal.SearchDiscountCardByNumber is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Ищет виртуальную карту по ее номеру.
		/// </summary>
		/// <returns>Информация о карте, null если не найдена</returns>
		private static global::Brarovo.CashServer.Services.Data.IDiscountCard SearchDiscountCardByNumber(string cardNumber) {
			// Returns null when no card info is found or when the card info is not an
			// IDiscountCard.
			return Services.Discounts.GetCardInfo(cardNumber) as global::Brarovo.CashServer.Services.Data.IDiscountCard;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreateDiscountCard // a repeat: OperationServiceInternal.CreateDiscountCard is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private static global::Brarovo.CashServer.Services.Data.IDiscountCard CreateDiscountCard(string cardNumber, string ownerName, global::Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, global::Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType) {
			if (cardNumber == null) {
				throw new ArgumentNullException("cardNumber");
			}

			if (ownerName == null) {
				throw new ArgumentNullException("ownerName");
			}

			// A card carries exactly one of a price category or a discount type. Passing both or
			// neither throws.
			if (priceCategory != null && cardDiscountType != null) {
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			}

			if (priceCategory == null && cardDiscountType == null) {
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");
			}

			// The number must be non-empty, at most 60 characters long, and pass the card number
			// check before uniqueness is tested.
			EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", checkIsNotEmpty: true, maximumLength: 60);
			EditSessionWriter.CheckCardNumber(cardNumber);

			// Card numbers are unique. An existing card with the same number makes creation throw
			// and reports that card's id.
			var existingDiscountCard = Services.Discounts.GetCardInfo(cardNumber) as global::Brarovo.CashServer.Services.Data.IDiscountCard;
			if (existingDiscountCard != null) {
				throw new InvalidOperationException($"Discount card with number {cardNumber} already exists: {existingDiscountCard.Id}");
			}

			// The discount type is passed through an ICardDiscountType cast. If it is a different
			// kind of discount type, the cast yields null.
			var discountCard = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as global::Brarovo.CashServer.Services.Data.ICardDiscountType);

			SendDiscountCardToServer(discountCard);

			return discountCard;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_UpdateDiscountCard // a repeat: OperationServiceInternal.UpdateDiscountCard is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private static global::Brarovo.CashServer.Services.Data.IDiscountCard UpdateDiscountCard(Guid id, string ownerName, global::Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, global::Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType) {
			if (ownerName == null) {
				throw new ArgumentNullException("ownerName");
			}

			if (priceCategory != null && cardDiscountType != null) {
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			}

			if (priceCategory == null && cardDiscountType == null) {
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");
			}

			var discountCard = Services.ServerEntities.TryGet<global::Brarovo.CashServer.Services.Data.IDiscountCard>(id);
			if (discountCard == null) {
				throw new ArgumentException($"Discount card with id {id} doesn't exist.", "id");
			}

			// The same ICardDiscountType cast applies here. The card is updated in place before it
			// is sent.
			discountCard.Update(ownerName, cardDiscountType as global::Brarovo.CashServer.Services.Data.ICardDiscountType, priceCategory);

			SendDiscountCardToServer(discountCard);

			return discountCard;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_SendDiscountCardToServer // a repeat: OperationServiceInternal.SendDiscountCardToServer is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private static void SendDiscountCardToServer(global::Brarovo.CashServer.Services.Data.IDiscountCard discountCard) {
			// Each send is queued under a new Guid, carrying the card's converted persisted state
			// by value.
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(new ByValueSaveOrUpdateEntity(
				Guid.NewGuid(),
				ObjectType.DiscountCard,
				discountCard.Id,
				new ByValue<PersistedEntity>((PersistedEntity) discountCard.ConvertTo())
			));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AssignPriceCategory // a repeat: OperationServiceInternal.AssignPriceCategory is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, global::Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, global::Brarovo.CashServer.Services.Data.IDiscountCardInfo discountCard, global::Brarovo.CashServer.Services.Data.CardParsers.AuthCard authCard, Guid clientId) {
			if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");
			// With no price category, null is assigned. The discount card, auth card and client id
			// only matter when a category is given.
			var appliedPriceCategory = priceCategory != null ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId) : null;
			Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
		}
#endif

		#endregion
	}

	#endregion

	#endregion
}
