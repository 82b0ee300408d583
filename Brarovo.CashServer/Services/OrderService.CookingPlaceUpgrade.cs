/*
 * Re-homes order items to the cooking places of a new restaurant section in two steps.
 * CollectCookingPlaces reads existing order items and maps each product to the cooking place and
 * additional places that its cooking place type resolves for the new section. The product can be a
 * dish, a simple modifier or a group-modifier child. UpgradeCookingPlaces then writes those pairs
 * onto the matching item builders and rebuilds their modifier bindings. The dictionary from the
 * first call must contain every product the second call looks up, or indexing throws
 * KeyNotFoundException. Two helpers build fixed modifier bindings, and two queries return an
 * order's customers and a customer's open table-service orders.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using EntityBuilders = Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Data.Extensions;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.EatCard;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.CookingPlaces;
using Brarovo.Data.Selection;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Data;

#endregion

namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// Results are keyed by product alone, so a product seen more than once keeps only the last
		/// pair written. For example, a product that is the dish of one item and a modifier of a
		/// later item gets the pair resolved through the later item's modifier cooking place type.
		/// </summary>
		public Dictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> CollectCookingPlaces(IEnumerable<IRootOrderItem> orderItems, IRestaurantSection newRestaurantSection)
		{
			var resultDictionary = new Dictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)>();
			foreach (var orderItem in orderItems)
			{
				// Time-pay items are tested first, then product items. Anything else is cast to a
				// compound item, so an unrecognised item kind throws InvalidCastException.
				if (orderItem is ITimePayServiceOrderItem timeOrderItem)
					resultDictionary[timeOrderItem.Dish] = timeOrderItem.CookingPlaceType.GetCookingPlace(newRestaurantSection, timeOrderItem.Dish);
				else if (orderItem is IProductOrderItem productOrderItem)
				{
					resultDictionary[productOrderItem.Dish] = productOrderItem.CookingPlaceType.GetCookingPlace(newRestaurantSection, productOrderItem.Dish);
					foreach (var simpleModifier in productOrderItem.FixedSimpleModifiers)
					{
						resultDictionary[simpleModifier.Product] = simpleModifier.CookingPlaceType.GetCookingPlace(newRestaurantSection, simpleModifier.Product);
					}
					// Only the children of each group get entries. Group bindings themselves are
					// never looked up later, so they need no key.
					foreach (var bindingChild in productOrderItem.FixedGroupModifiers.SelectMany(fixedGroupModifier => fixedGroupModifier.ChildBindings))
					{
						resultDictionary[bindingChild.Product] = bindingChild.CookingPlaceType.GetCookingPlace(newRestaurantSection, bindingChild.Product);
					}
				}
				else
				{
					var compoundOrderItem = (ICompoundOrderItem)orderItem;
					// A compound item resolves its place through the item's own cooking place
					// type, applied to the primary component's dish.
					resultDictionary[compoundOrderItem.PrimaryComponent.Dish] = compoundOrderItem.CookingPlaceType.GetCookingPlace(newRestaurantSection, compoundOrderItem.PrimaryComponent.Dish);
					// Common and splittable modifiers are both collected because
					// UpgradeCookingPlaces rebuilds all four compound modifier lists and looks up
					// each of their products.
					foreach (var simpleModifier in compoundOrderItem.FixedCommonSimpleModifiers.Concat(compoundOrderItem.FixedSplittableSimpleModifiers))
					{
						resultDictionary[simpleModifier.Product] = simpleModifier.CookingPlaceType.GetCookingPlace(newRestaurantSection, simpleModifier.Product);
					}
					foreach (var bindingChild in compoundOrderItem.FixedCommonGroupModifiers.Concat(compoundOrderItem.FixedSplittableGroupModifiers).SelectMany(fixedGroupModifier => fixedGroupModifier.ChildBindings))
					{
						resultDictionary[bindingChild.Product] = bindingChild.CookingPlaceType.GetCookingPlace(newRestaurantSection, bindingChild.Product);
					}
				}
			}
			return resultDictionary;
		}

		public void UpgradeCookingPlaces(IEnumerable<EntityBuilders.Orders.IRootOrderItemBuilder> orderItems, IReadOnlyDictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> cookingPlaceDictionary)
		{
			// A null dictionary turns the whole call into a no-op, leaving every builder
			// unchanged.
			if (cookingPlaceDictionary == null)
				return;
			foreach (var orderItem in orderItems)
			{
				if (orderItem is ITimePayServiceOrderItemBuilder timeOrderItem)
				{
					timeOrderItem.CookingPlace = cookingPlaceDictionary[timeOrderItem.Dish].Item1;
					timeOrderItem.AdditionalCookingPlaces = cookingPlaceDictionary[timeOrderItem.Dish].Item2;
				}
				else
				if (orderItem is IProductOrderItemBuilder)
				{
					var productOrderItem = (IProductOrderItemBuilder)orderItem;
					productOrderItem.CookingPlace = cookingPlaceDictionary[productOrderItem.Dish].Item1;
					productOrderItem.AdditionalCookingPlaces = cookingPlaceDictionary[productOrderItem.Dish].Item2;
					// ToList builds the complete new binding list from the current bindings before
					// Set replaces them. Any missing product therefore throws here, before the
					// collection is touched.
					productOrderItem.FixedSimpleModifiers.Set(UpgradeCookingPlaces(productOrderItem.FixedSimpleModifiers, cookingPlaceDictionary).ToList());
					productOrderItem.FixedGroupModifiers.Set(UpgradeCookingPlaces(productOrderItem.FixedGroupModifiers, cookingPlaceDictionary).ToList());
				}
				else
				{
					var compoundOrderItem = (ICompoundOrderItemBuilder)orderItem;
					compoundOrderItem.CookingPlace = cookingPlaceDictionary[compoundOrderItem.PrimaryComponent.Dish].Item1;
					compoundOrderItem.AdditionalCookingPlaces = cookingPlaceDictionary[compoundOrderItem.PrimaryComponent.Dish].Item2;
					// Each of the four compound lists is rebuilt independently. If a later list
					// throws, the lists already set stay replaced, and the cooking place set two
					// lines earlier also remains.
					compoundOrderItem.FixedCommonSimpleModifiers.Set(UpgradeCookingPlaces(compoundOrderItem.FixedCommonSimpleModifiers, cookingPlaceDictionary).ToList());
					compoundOrderItem.FixedCommonGroupModifiers.Set(UpgradeCookingPlaces(compoundOrderItem.FixedCommonGroupModifiers, cookingPlaceDictionary).ToList());
					compoundOrderItem.FixedSplittableSimpleModifiers.Set(UpgradeCookingPlaces(compoundOrderItem.FixedSplittableSimpleModifiers, cookingPlaceDictionary).ToList());
					compoundOrderItem.FixedSplittableGroupModifiers.Set(UpgradeCookingPlaces(compoundOrderItem.FixedSplittableGroupModifiers, cookingPlaceDictionary).ToList());
				}
			}
		}

		/// <summary>
		/// The body is not an iterator, so the null checks throw at call time. The dictionary
		/// lookups run only when the returned Select is enumerated, which is the ToList in the
		/// caller.
		/// </summary>
		private static IEnumerable<IFixedSimpleChoiceBinding> UpgradeCookingPlaces(IEnumerable<IFixedSimpleChoiceBinding> simpleBindings, IReadOnlyDictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> cookingPlaceDictionary)
		{
			if (simpleBindings == null)
				throw new ArgumentNullException(nameof(simpleBindings));
			if (cookingPlaceDictionary == null)
				throw new ArgumentNullException(nameof(cookingPlaceDictionary));
			return simpleBindings.Select(simpleBinding => new FixedSimpleChoiceBinding(simpleBinding,
			                                                                           cookingPlaceDictionary[simpleBinding.Product].Item1,
			                                                                           cookingPlaceDictionary[simpleBinding.Product].Item2));
		}

		/// <summary>
		/// The body is an iterator, so the null checks run on first enumeration rather than at call
		/// time.
		/// </summary>
		private static IEnumerable<IFixedGroupChoiceBinding> UpgradeCookingPlaces(IEnumerable<IFixedGroupChoiceBinding> groupBindings, IReadOnlyDictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> cookingPlaceDictionary)
		{
			if (groupBindings == null)
				throw new ArgumentNullException(nameof(groupBindings));
			if (cookingPlaceDictionary == null)
				throw new ArgumentNullException(nameof(cookingPlaceDictionary));
			foreach (var groupBinding in groupBindings)
			{
				// Child bindings are passed as a deferred Select, so their dictionary lookups run
				// only when that sequence is enumerated. Each child keeps its original binding
				// data and gets only the new place pair.
				var childBindings = groupBinding.ChildBindings.Select(childBinding => new FixedChildChoiceBinding(childBinding, cookingPlaceDictionary[childBinding.Product].Item1, cookingPlaceDictionary[childBinding.Product].Item2));
				yield return new FixedGroupChoiceBinding(groupBinding, childBindings);
			}
		}

		/// <summary>
		/// Keeps only modifiers that Products.IsValid accepts for the given price category,
		/// scheduled price list and base price list flag. Results are produced lazily, one binding
		/// per valid modifier.
		/// </summary>
		private static IEnumerable<IFixedSimpleChoiceBinding> GetFixedSimpleChoiceBindings(IEnumerable<ISimpleChoiceBinding> simpleModifiers,
		                                                                                   IRestaurantSection restaurantSection,
		                                                                                   ICookingPlaceType cookingPlaceTypeDish,
		                                                                                   IRestaurantSection cookingPlace,
		                                                                                   IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
		                                                                                   IClientPriceCategory priceCategory = null,
		                                                                                   IPriceListDocument selectedPriceListDocumentBySchedule = null,
		                                                                                   bool useBasePriceListDocument = false)
		{
			var validSimpleModifiers = simpleModifiers.Where(cb => Services.Products.IsValid(cb, null, priceCategory, selectedPriceListDocumentBySchedule, useBasePriceListDocument));

			foreach (var modifier in validSimpleModifiers)
			{
				// A modifier cooked with the main dish inherits the dish's place, additional
				// places and cooking place type, and is flagged true. Otherwise, it resolves its
				// own type against the section and is flagged false.
				if (modifier.Product.CookWithMainDish)
				{
					yield return new FixedSimpleChoiceBinding(modifier, cookingPlace, additionalCookingPlaces, cookingPlaceTypeDish, true);
				}
				else
				{
					var cookingPlaceType = modifier.Product.GetCookingPlaceType();
					var cookingPlaceData = cookingPlaceType.GetCookingPlace(restaurantSection, modifier.Product);
					yield return new FixedSimpleChoiceBinding(modifier, cookingPlaceData.Item1, cookingPlaceData.Item2, cookingPlaceType, false);
				}
			}
		}

		/// <summary>
		/// Builds group bindings from valid group modifiers, whose children come from
		/// Products.GetChildBindings under the same price filters.
		/// </summary>
		private static IEnumerable<IFixedGroupChoiceBinding> GetFixedGroupChoiceBinding(IEnumerable<IGroupChoiceBinding> groupModifiers,
		                                                                                IRestaurantSection restaurantSection,
		                                                                                ICookingPlaceType cookingPlaceTypeDish,
		                                                                                IRestaurantSection cookingPlace,
		                                                                                IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
		                                                                                IClientPriceCategory priceCategory = null,
		                                                                                IPriceListDocument selectedPriceListDocumentBySchedule = null,
		                                                                                bool useBasePriceListDocument = false)
		{
			var validGroupModifiers = groupModifiers.Where(cb => Services.Products.IsValid(cb, null, priceCategory, selectedPriceListDocumentBySchedule, useBasePriceListDocument));
			foreach (var groupModifier in validGroupModifiers)
			{
				var childBindings = new List<FixedChildChoiceBinding>();
				// Children are ordered by product Position, then by Name, and numbered from zero
				// in that order. For example, children with positions 2, 1, 1 and names B, C, A
				// become A (index 0), C (index 1), B (index 2).
				foreach (var childModifier in Services.Products.GetChildBindings(groupModifier, null, priceCategory, selectedPriceListDocumentBySchedule, useBasePriceListDocument).Select(cb => Tuples.Triplet(cb.Product.Position, cb.Product.Name, cb)).OrderBy(triplet => triplet.First).ThenBy(triplet => triplet.Second).Select((triplet, index) => Tuples.Pair(triplet.Third, index)))
				{
					var childBinding = childModifier.First;
					var index = childModifier.Second;
					// This uses the same rule as simple modifiers: inherit the dish's cooking
					// place when cooked with it, otherwise resolve the child product's own.
					if (childBinding.Product.CookWithMainDish)
					{
						childBindings.Add(new FixedChildChoiceBinding(childBinding, index, cookingPlace, additionalCookingPlaces, cookingPlaceTypeDish, true));
					}
					else
					{
						var cookingPlaceType = childBinding.Product.GetCookingPlaceType();
						var cookingPlace1 = cookingPlaceType.GetCookingPlace(restaurantSection, childBinding.Product);
						childBindings.Add(new FixedChildChoiceBinding(childBinding, index, cookingPlace1.Item1, cookingPlace1.Item2, cookingPlaceType, false));
					}
				}
				// A group with no valid children is dropped rather than returned empty.
				if (childBindings.Count > 0)
					yield return new FixedGroupChoiceBinding(groupModifier, childBindings);
			}
		}

		public IReadOnlyCollection<ICustomerEntity> GetOrderCustomers(IBaseOrder order)
		{
			// Null orders are rejected before the customer lookup.
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// The customer ids stored on the order are resolved through the common entity service;
			// the service decides what happens to ids that match no customer.
			return Services.CommonEntities.GetCustomersByIds(order.CustomerIds, true);
		}

		public IReadOnlyCollection<ICommonOrderEntity> GetLinkedOrders(ICustomer customer)
		{
			if (customer == null)
				throw new ArgumentNullException(nameof(customer));

			// Returns not-deleted common orders that are table-service orders, have an open status
			// and list this customer's id. The result is materialised, so later changes to the
			// order source do not alter it.
			return GetAllNotDeletedOrders<CommonOrder>()
				.Where(o => o.IsTableServiceOrder()
				            && o.Status.IsOpenStatus()
				            && o.CustomerIds.Contains(customer.Id))
				.ToList();
		}
	}
}
