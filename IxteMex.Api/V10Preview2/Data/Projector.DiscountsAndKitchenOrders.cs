/*
 * Converts cash-server discount types, discount cards, allergen groups and kitchen orders,
 * including their cooking items, into API objects. Every CreateFrom here except the allergen one
 * first looks up the source Id in the shared cache and returns the earlier projection when there
 * is one. Otherwise it builds a new object, adds it to the cache before filling any property, and
 * fills nested references by calling other CreateFrom overloads. Because of that order, a nested
 * reference that leads back to the same Id gets the half-built object instead of recursing again.
 * A null source always yields null.
 */
extern alias IxteMexApiV10;
using System.Linq;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V10Preview2.Extensions;
using apiV13 = IxteMexApiV10::IxteMex.Api.Data;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V10Preview2.Data {
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>Converts Front services entities to API objects</summary>
	internal sealed partial class Projector {
		#region Orders

		/// <summary>
		/// Projects a discount type once per Id. Later calls with the same Id return the cached
		/// instance, so every card or order that points at this type shares one API object.
		/// </summary>
		internal IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountType CreateFrom(Brarovo.CashServer.Services.Data.IBaseDiscountType source) {
			if (source == null) {
				return null;
			}

			Entity apiObject;

			// On a cache hit the object is cast straight to the discount type interface, so
			// whatever is stored under this Id must already be of that kind or the cast throws.
			if (cache.TryGetValue(source.Id, out apiObject)) {
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountType)apiObject;
			}
			var data = source;
			var personalData = new IxteMex.Api.V10Preview2.Data.Orders.DiscountType(data.Id);
			// The object is cached before its fields are set, so any lookup of this Id during the
			// rest of the method finds it.
			cache.Add(personalData.Id, personalData);

			personalData.Name = data.Name;
			personalData.Deleted = data.Deleted;
			personalData.IsActive = data.IsActive;
			personalData.IsAutomatic = data.IsAutomatic;
			personalData.CanApplyManually = data.IsManual;
			// Card-number application needs both flags. For example, IsCard true with
			// CanApplyByCardNumber false gives false, and IsCard false gives false whatever the
			// second flag holds.
			personalData.CanApplyByCardNumber = data.IsCard && source.CanApplyByCardNumber;
			// These four flags are not plain properties of the source; extension methods derive
			// each one from the discount type.
			personalData.DiscountByFlexibleSum = data.DiscountByFlexibleSum();
			personalData.CanApplyByDiscountCard = data.CanApplyByDiscountCard();
			personalData.CanApplySelectively = data.CanApplySelectively();
			personalData.IsCardLoyalty = data.IsBraratroCard51();

			return personalData;
		}        
        
		/// <summary>
		/// Projects a discount card through the same cache-then-fill steps, so a card seen twice
		/// yields one shared API object.
		/// </summary>
		internal IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source) {
			if (source == null) {
				return null;
			}

			Entity apiObject;

			if (cache.TryGetValue(source.Id, out apiObject)) {
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountCard)apiObject;
			}
			var data = source;
			var personalData = new IxteMex.Api.V10Preview2.Data.Orders.DiscountCard(data.Id);
			cache.Add(personalData.Id, personalData);

			personalData.OwnerName = data.OwnerName;
			// The discount type goes through the cached overload above, so cards of the same type
			// point to one API discount type, and a null type stays null.
			personalData.DiscountType = CreateFrom(data.Type);
			personalData.PriceCategory = CreateFrom(data.PriceCategory);
			personalData.CardNumber = data.Card;
			
			return personalData;
		}

		/// <summary>
		/// Unlike the other overloads, this one uses no cache. Each call builds a new object
		/// holding only Code and Name, so two calls for the same group give two distinct instances.
		/// </summary>
		internal IxteMexApiV10::IxteMex.Api.Data.Orders.IAllergenGroup CreateFrom(Brarovo.CashServer.Services.Data.IAllergenGroup source)
		{
			if(source == null)
				return null;
			
			return new IxteMex.Api.V10Preview2.Data.Orders.AllergenGroup
			{
				Code = source.Code,
				Name = source.Name
			};
			
		}
		
		#endregion

		#region Kitchen

		/// <summary>
		/// Projects a kitchen order and everything it references: table, waiter, order type and
		/// every cooking item. Each of these goes through its own CreateFrom, so shared entities
		/// are built once per cache.
		/// </summary>
		internal apiV13.Kitchen.IKitchenOrder CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source) {
			if (source == null) {
				return null;
			}

			Entity apiObject;

			if (cache.TryGetValue(source.Id, out apiObject)) {
				return (apiV13.Kitchen.IKitchenOrder)apiObject;
			}
			var data = source;
			var personalData = new IxteMex.Api.V10Preview2.Data.Kitchen.KitchenOrder(data.Id);
			cache.Add(personalData.Id, personalData);

			personalData.Number = data.Number;
			personalData.Table = CreateFrom(data.Table);
			personalData.Waiter = CreateFrom(data.Waiter);
			// ToList runs the projection at once, so every item is built and cached now rather
			// than later when the list is read.
			personalData.Items = data.Items.Select(singleItem => CreateFrom(singleItem)).ToList();
			personalData.BaseOrderId = data.BaseOrderId;
			personalData.OrderType = CreateFrom(data.OrderType);
			personalData.IsTopCookingPriority = data.IsTopCookingPriority;
			personalData.CookingPriority = data.CookingPriority;
			personalData.TabName = data.TabName;
			personalData.OriginName = data.OriginName;
			personalData.ExternalNumber = data.ExternalNumber;
			personalData.GroupKitchenOrderId = data.GroupKitchenOrderId;
			personalData.IsExternal = data.IsExternal;
			// The order-level processing status is computed by an extension method on the source
			// rather than copied from a stored field.
			personalData.ProcessingStatus = data.GetKitchenOrderProcessingStatus();
			// The API revision is taken from the source's LocalRevision.
			personalData.Revision = data.LocalRevision;
		
			return personalData;
		}

		/// <summary>
		/// Projects a cooking item whose declared type is the common base. It checks the runtime
		/// type, builds either a product item or a compound item, and caches the result under the
		/// item's Id.
		/// </summary>
		internal apiV13.Kitchen.IKitchenOrderCookingItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source) {
			if (source == null) {
				return null;
			}

			Entity apiObject;

			if (cache.TryGetValue(source.Id, out apiObject)) {
				return (apiV13.Kitchen.IKitchenOrderCookingItem)apiObject;
			}

			// Can be only one of 2 kinds of [IKitchenOrderCookingItem]:
			// - [IKitchenOrderProductItem] IKitchenOrderCookingItem (normal ordered product item)
			// - [IKitchenOrderCompoundItem]
			// But will make it runtime check for reliability
			var productItem = source as IKitchenOrderProductItem;
			// Product items take this branch. Its property mapping matches the product-item
			// overload below, so a change to one should be made in both.
			if (productItem != null) {
				var productData = new IxteMex.Api.V10Preview2.Data.Kitchen.KitchenOrderProductItem(productItem.Id);
				cache.Add(productData.Id, productData);
				productData.Amount = productItem.Amount;
				productData.Product = CreateFrom(productItem.Dish);
				// The order item size is read through TryGetOrderItemSize for each modifier and
				// passed along, so every modifier is projected in the context of this item's size.
				productData.Modifiers = productItem.Modifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
				productData.ZeroAmountModifiersData = productItem.ZeroAmountModifiersData.Select(CreateFrom).ToList();
				// Food value depends on the size: the dish's value is looked up for the item's
				// size and then converted to the API form.
				productData.FoodValue = productItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize())
					.ToApiFoodValue();
				// The course is cast by numeric value, so this relies on the source and API course
				// enums having matching underlying values.
				productData.Course = (OrderItemCourse) productItem.Course;
				productData.IsCookingStarted = productItem.IsCookingStarted;
				productData.PrintTime = productItem.PrintTime;
				productData.EstimatedCookingBeginTime = productItem.EstimatedCookingBeginTime;
				productData.Processing1BeginTime = productItem.Processing1BeginTime;
				productData.Processing2BeginTime = productItem.Processing2BeginTime;
				productData.Processing3BeginTime = productItem.Processing3BeginTime;
				productData.Processing4BeginTime = productItem.Processing4BeginTime;
				productData.ProcessingCompleteTime = productItem.ProcessingCompletedTime;
				productData.ServeTime = productItem.ServeTime;
				// ToApi maps the source processing status onto the API status type.
				productData.ProcessingStatus = productItem.ProcessingStatus.ToApi();
				// Cooking time is computed by an extension method on the item rather than copied
				// from a stored field.
				productData.CookingTime = productItem.GetCookingTime();
				productData.Kitchen = CreateFrom(productItem.Kitchen);
				productData.Size = CreateFrom(productItem.ProductSize);
				productData.Deleted = productItem.Deleted;
				productData.ServeGroupNumber = productItem.ServeGroupNumber;
				productData.Comment = CreateFrom(productItem.Comment);
				productData.BaseOrderItemId = productItem.BaseOrderItemId;
				return productData;
			}
			else {
				// Anything that is not a product item is cast directly to the compound kind. A
				// source of any other kind makes this cast throw InvalidCastException.
				var compoundItem = (IKitchenOrderCompoundItem) source;
				var compoundData = new IxteMex.Api.V10Preview2.Data.Kitchen.KitchenOrderCompoundItem(compoundItem.Id);
				cache.Add(compoundData.Id, compoundData);
				// The template comes from the compound item's modifier schema.
				compoundData.Template = CreateFrom(compoundItem.ModifierSchema);
				// Both components receive the size of the compound item itself, so each half is
				// projected with the whole item's size.
				compoundData.PrimaryComponent = CreateFrom(compoundItem.PrimaryComponent, source.TryGetOrderItemSize());
				compoundData.SecondaryComponent = CreateFrom(compoundItem.SecondaryComponent, source.TryGetOrderItemSize());
				compoundData.CommonModifiers = compoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
				// Zero-amount modifier data is projected through the single-argument CreateFrom
				// method group, so it is not given the item size that the common modifiers
				// receive.
				compoundData.ZeroAmountCommonModifiersData = compoundItem.ZeroAmountModifiersData.Select(CreateFrom).ToList();
				compoundData.Course = (OrderItemCourse) compoundItem.Course;
				compoundData.IsCookingStarted = compoundItem.IsCookingStarted;
				compoundData.PrintTime = compoundItem.PrintTime;
				compoundData.EstimatedCookingBeginTime = compoundItem.EstimatedCookingBeginTime;
				compoundData.Processing1BeginTime = compoundItem.Processing1BeginTime;
				compoundData.Processing2BeginTime = compoundItem.Processing2BeginTime;
				compoundData.Processing3BeginTime = compoundItem.Processing3BeginTime;
				compoundData.Processing4BeginTime = compoundItem.Processing4BeginTime;
				compoundData.ProcessingCompleteTime = compoundItem.ProcessingCompletedTime;
				compoundData.ServeTime = compoundItem.ServeTime;
				compoundData.ProcessingStatus = compoundItem.ProcessingStatus.ToApi();
				compoundData.CookingTime = compoundItem.GetCookingTime();
				compoundData.Kitchen = CreateFrom(compoundItem.Kitchen);
				compoundData.Size = CreateFrom(compoundItem.ProductSize);
				compoundData.Deleted = compoundItem.Deleted;
				compoundData.ServeGroupNumber = compoundItem.ServeGroupNumber;
				compoundData.Comment = CreateFrom(compoundItem.Comment);
				compoundData.BaseOrderItemId = compoundItem.BaseOrderItemId;
				return compoundData;
			}
		}
		
		/// <summary>
		/// Projects a product item when its declared type is already known. The mapping repeats the
		/// product branch of the base-type overload, and both share the cache, so the same Id gives
		/// the same object whichever overload runs first.
		/// </summary>
		internal apiV13.Kitchen.IKitchenOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source) {
			if (source == null) {
				return null;
			}

			Entity apiObject;

			if (cache.TryGetValue(source.Id, out apiObject)) {
				return (apiV13.Kitchen.IKitchenOrderProductItem)apiObject;
			}

			var data = source;
			var personalData = new IxteMex.Api.V10Preview2.Data.Kitchen.KitchenOrderProductItem(data.Id);
			cache.Add(personalData.Id, personalData);

			personalData.Amount = data.Amount;
			personalData.Product = CreateFrom(data.Dish);
			// Each modifier call reads the item size again and projects the modifier for that
			// size, in the same way as the base-type overload.
			personalData.Modifiers = data.Modifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
			personalData.ZeroAmountModifiersData = data.ZeroAmountModifiersData.Select(CreateFrom).ToList();
			personalData.FoodValue = data.Dish.TryGetFoodValue(source.TryGetOrderItemSize())
				.ToApiFoodValue();
			personalData.Course = (OrderItemCourse)data.Course;
			personalData.IsCookingStarted = data.IsCookingStarted;
			personalData.PrintTime = data.PrintTime;
			personalData.EstimatedCookingBeginTime = data.EstimatedCookingBeginTime;
			personalData.Processing1BeginTime = data.Processing1BeginTime;
			personalData.Processing2BeginTime = data.Processing2BeginTime;
			personalData.Processing3BeginTime = data.Processing3BeginTime;
			personalData.Processing4BeginTime = data.Processing4BeginTime;
			personalData.ProcessingCompleteTime = data.ProcessingCompletedTime;
			personalData.ServeTime = data.ServeTime;
			personalData.ProcessingStatus = data.ProcessingStatus.ToApi();
			personalData.CookingTime = data.GetCookingTime();
			personalData.Kitchen = CreateFrom(data.Kitchen);
			personalData.Size = CreateFrom(data.ProductSize);
			personalData.Deleted = data.Deleted;
			personalData.ServeGroupNumber = data.ServeGroupNumber;
			personalData.Comment = CreateFrom(data.Comment);
			personalData.BaseOrderItemId = data.BaseOrderItemId;
			return personalData;
		}

		/// <summary>
		/// Projects a compound item when its declared type is already known. It repeats the
		/// compound branch of the base-type overload field for field and caches under the same Id.
		/// </summary>
		internal apiV13.Kitchen.IKitchenOrderCompoundItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source) {
			if (source == null) {
				return null;
			}

			Entity apiObject;

			if (cache.TryGetValue(source.Id, out apiObject)) {
				return (apiV13.Kitchen.IKitchenOrderCompoundItem)apiObject;
			}

			var data = source;
			var personalData = new IxteMex.Api.V10Preview2.Data.Kitchen.KitchenOrderCompoundItem(data.Id);
			cache.Add(personalData.Id, personalData);

			personalData.Template = CreateFrom(data.ModifierSchema);
			// The primary and secondary components are each projected with the compound item's own
			// size, not with a size of their own.
			personalData.PrimaryComponent = CreateFrom(data.PrimaryComponent, source.TryGetOrderItemSize());
			personalData.SecondaryComponent = CreateFrom(data.SecondaryComponent, source.TryGetOrderItemSize());
			personalData.CommonModifiers = data.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
			personalData.ZeroAmountCommonModifiersData = data.ZeroAmountModifiersData.Select(CreateFrom).ToList();
			personalData.Course = (OrderItemCourse)data.Course;
			personalData.IsCookingStarted = data.IsCookingStarted;
			personalData.PrintTime = data.PrintTime;
			personalData.EstimatedCookingBeginTime = data.EstimatedCookingBeginTime;
			personalData.Processing1BeginTime = data.Processing1BeginTime;
			personalData.Processing2BeginTime = data.Processing2BeginTime;
			personalData.Processing3BeginTime = data.Processing3BeginTime;
			personalData.Processing4BeginTime = data.Processing4BeginTime;
			personalData.ProcessingCompleteTime = data.ProcessingCompletedTime;
			personalData.ServeTime = data.ServeTime;
			personalData.ProcessingStatus = data.ProcessingStatus.ToApi();
			personalData.CookingTime = data.GetCookingTime();
			personalData.Kitchen = CreateFrom(data.Kitchen);
			personalData.Size = CreateFrom(data.ProductSize);
			personalData.Deleted = data.Deleted;
			personalData.ServeGroupNumber = data.ServeGroupNumber;
			personalData.Comment = CreateFrom(data.Comment);
			personalData.BaseOrderItemId = data.BaseOrderItemId;
			return personalData;
		}
		#endregion Kitchen

	}
}
