/*
 * Converts cash-server data objects into the V8 API's assortment and order objects, with one
 * CreateFrom overload per source type so the compiler picks the converter from the argument's
 * type. Converters for objects that carry an Id first look the Id up in the shared cache and
 * otherwise build the API object, add it to the cache and only then fill its properties, so
 * repeated or nested requests for the same Id get one instance. The other converters build a new
 * object on every call and reach cached ones only through their nested CreateFrom calls. A null
 * source gives null throughout.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMex.Api.V8.Data.Assortment;
using IxteMex.Api.V8.Data.Orders;
using IxteMex.Api.V8.Extensions;
using IxteMex.Common.Extensions;
using Entity = IxteMex.Api.Data.Entity;
using IProductEntity = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroupEntity = Brarovo.CashServer.Services.Data.IProductGroup;
using IProduct = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct;
using IProductGroup = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup;
using IProductCategory = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory;
using IProductItemCategory = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory;
using IProductScale = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale;
using IProductSize = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize;
using IProductTag = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTag;
using IProductTagGroup = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup;
using IContainer = IxteMexApiV8::IxteMex.Api.Data.Assortment.IContainer;
using BarcodeContainer = IxteMex.Api.V8.Data.Assortment.BarcodeContainer;
using IRemovalType = IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType;
using IOrderCombo = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCombo;
using OrderItemCourse = IxteMexApiV8::IxteMex.Api.Data.Orders.OrderItemCourse;
using Product = IxteMex.Api.V8.Data.Assortment.Product;
using Container = IxteMex.Api.V8.Data.Assortment.Container;
using ProductGroup = IxteMex.Api.V8.Data.Assortment.ProductGroup;
using ProductCategory = IxteMex.Api.V8.Data.Assortment.ProductCategory;
using ProductItemCategory = IxteMex.Api.V8.Data.Assortment.ProductItemCategory;
using ProductScale = IxteMex.Api.V8.Data.Assortment.ProductScale;
using ProductSize = IxteMex.Api.V8.Data.Assortment.ProductSize;
using ProductTag = IxteMex.Api.V8.Data.Assortment.ProductTag;
using ProductTagGroup = IxteMex.Api.V8.Data.Assortment.ProductTagGroup;
using RemovalType = IxteMex.Api.V8.Data.Orders.RemovalType;

namespace IxteMex.Api.V8.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Sentinel cast to OrderItemCourse when a product has no default course, so the API sees
		/// -1 instead of a missing value.
		/// </summary>
		private const int NoDefaultCourse = -1;

		/// <summary>
		/// Builds the richest API object here: plain fields are copied, and nested entities
		/// (category, item category, scale, modifier template, tags, tax category, cooking place
		/// type) are converted through their own overloads and so come from the same cache.
		/// </summary>
		internal IProduct CreateFrom( IProductEntity source )
		{
			if( source == null )
				return null;

			Entity result;
			// The cast assumes the object cached under this Id is a product, because a single
			// cache holds every kind of entity keyed only by Id.
			if( cache.TryGetValue( source.Id, out result ) )
				return (IProduct)result;

			var newResult = new Product( source.Id );
			// Adding to the cache before filling the properties means a nested conversion that
			// leads back to this Id gets this object instead of starting a second conversion of
			// it.
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;
			newResult.FullName = source.FullName;
			newResult.Description = source.Description;
			newResult.ForeignName = source.FullNameEnglish;
			newResult.DescriptionForeign = source.DescriptionEnglish;
			newResult.KitchenName = source.KitchenName;
			newResult.FoodValueFat = source.DefaultFoodValue.GetFat();
			newResult.FoodValueProtein = source.DefaultFoodValue.GetProtein();
			newResult.FoodValueCarbohydrate = source.DefaultFoodValue.GetCarbohydrate();
			newResult.FoodValueCaloricity = source.DefaultFoodValue.Caloricity;
			// The price comes from the price list service rather than from the entity, with null
			// passed for the second argument.
			newResult.Price = Services.PriceList.GetPrice( source, null );
			newResult.CanSetOpenPrice = source.CalculateCanSetOpenPrice();
			// With DefaultCourse null the result is (OrderItemCourse)(-1); with DefaultCourse 2 it
			// is (OrderItemCourse)2.
			newResult.DefaultCourse = source.DefaultCourse.HasValue ? (OrderItemCourse)source.DefaultCourse.GetValueOrDefault() : (OrderItemCourse)NoDefaultCourse;

			newResult.Type = source.Type.ToApiProductType( source );
			newResult.Category = CreateFrom( source.Category );
			newResult.ItemCategory = CreateFrom( source.ItemCategory );
			newResult.IsActive = !source.Deleted;
			newResult.MenuIndex = source.Position;
			newResult.Number = source.Num;
			// A zero expiration time is treated as none: TimeSpan.Zero gives null, while 30
			// minutes is passed through unchanged.
			newResult.ExpirationTime = source.ExpirationTime == TimeSpan.Zero ? null : source.ExpirationTime;

			newResult.Scale = CreateFrom( source.Scale );
			newResult.Template = CreateFrom( source.ModifierSchema );
			// A product without a measuring unit gets an empty name, not null.
			newResult.MeasuringUnitName = source.MeasuringUnit != null ? source.MeasuringUnit.Name : string.Empty;
			newResult.RateSchedule = source.RateSchedule.ToApi( this );
			// The API colour stays null when the entity has no colour; it is converted only when
			// one is set.
			newResult.BackgroundColor = source.Color.HasValue ? source.Color.GetValueOrDefault().ToSystemColor() : null;
			newResult.FastCode = source.FastCode;
			newResult.FontColor = source.FontColor.HasValue ? source.FontColor.GetValueOrDefault().ToSystemColor() : null;
			newResult.HasMenuImage = source.ImageId.HasValue;
			newResult.ImmediateCookingStart = source.PrintOnAdd;
			// ToList runs the conversion at once; a lazy Select would build new BarcodeContainer
			// objects on every enumeration, because barcode containers are not cached.
			newResult.BarcodeContainers = source.Barcodes.Select( item => CreateFrom( item ) ).ToList();

			// The tax category is also taken from the price list service, with the three context
			// arguments left null, then converted through its cached overload.
			newResult.TaxCategory = CreateFrom( Services.PriceList.GetTaxCategory( source, null, null, null ) );
			newResult.OuterEconomicActivityNomenclatureCode = CreateFrom( source.OuterEconomicActivityNomenclatureCode );
			newResult.UseBalanceForSell = source.UseBalanceForSell;
			newResult.ProductTags = source.ProductTags.Select( item => CreateFrom( item ) ).ToList();
			newResult.CookingPlaceType = CreateFrom( source.CookingPlaceType );

			return newResult;
		}

		/// <summary>
		/// Not cached: each call gives a new wrapper, and only its Container is converted further.
		/// </summary>
		internal IBarcodeContainer CreateFrom( Brarovo.CashServer.Services.Data.BarcodeContainer source )
		{
			if( source == null )
				return null;

			return new BarcodeContainer
			{
				Barcode = source.Barcode,
				Container = CreateFrom( source.Container )
			};
		}

		internal IContainer CreateFrom( Brarovo.CashServer.Services.Data.IContainer source )
		{
			if( source == null )
				return null;

			return new Container
			{
				Name = source.Name
			};
		}

		/// <summary>
		/// Copies only display data (position, number, colours, image flag, fast code); unlike a
		/// product, nothing nested is converted.
		/// </summary>
		internal IProductGroup CreateFrom( IProductGroupEntity source )
		{
			if( source == null )
				return null;

			Entity result;

			if( cache.TryGetValue( source.Id, out result ) )
				return (IProductGroup)result;

			var newResult = new ProductGroup( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;
			newResult.MenuIndex = source.Position;
			newResult.Number = source.Num;
			newResult.BackgroundColor = source.Color.HasValue ? source.Color.GetValueOrDefault().ToSystemColor() : null;
			newResult.FontColor = source.FontColor.HasValue ? source.FontColor.GetValueOrDefault().ToSystemColor() : null;
			// True whenever the group has an image Id, whatever its value.
			newResult.HasMenuImage = source.ImageId != null;
			newResult.FastCode = source.FastCode;

			return newResult;
		}

		internal IProductCategory CreateFrom( Brarovo.CashServer.Services.Data.IProductCategory source )
		{
			if( source == null )
				return null;

			Entity result;

			if( cache.TryGetValue( source.Id, out result ) )
				return (IProductCategory)result;

			var newResult = new ProductCategory( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;

			return newResult;
		}

		internal IProductItemCategory CreateFrom( Brarovo.CashServer.Services.Data.IProductItemCategory source )
		{
			if( source == null )
				return null;

			Entity result;

			if( cache.TryGetValue( source.Id, out result ) )
				return (IProductItemCategory)result;

			var newResult = new ProductItemCategory( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Code = source.Code;

			return newResult;
		}

		/// <summary>
		/// The default size goes through the size overload, so scales that share a size refer to
		/// one cached ProductSize.
		/// </summary>
		internal IProductScale CreateFrom( Brarovo.CashServer.Services.Data.IProductScale source )
		{
			if( source == null )
				return null;

			Entity result;

			if( cache.TryGetValue( source.Id, out result ) )
				return (IProductScale)result;

			var newResult = new ProductScale( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;
			newResult.DefaultSize = CreateFrom( source.DefaultSize );

			return newResult;
		}

		internal IProductSize CreateFrom( Brarovo.CashServer.Services.Data.IProductSize source )
		{
			if( source == null )
				return null;

			Entity result;

			if( cache.TryGetValue( source.Id, out result ) )
				return (IProductSize)result;

			var newResult = new ProductSize( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;
			newResult.KitchenName = source.KitchenName;
			newResult.MenuIndex = source.Index;

			return newResult;
		}

		internal IProductTag CreateFrom( Brarovo.CashServer.Services.Data.IProductTag source )
		{
			if( source == null )
				return null;

			Entity result;
			if( cache.TryGetValue( source.Id, out result ) )
				return (IProductTag)result;

			var newResult = new ProductTag( source.Id );
			cache.Add( newResult.Id, newResult );

			// The tag's Name becomes the API Value, and its group is converted through the cached
			// tag-group overload.
			newResult.Value = source.Name;
			newResult.Group = CreateFrom( source.ProductTagGroup );

			return newResult;
		}

		internal IProductTagGroup CreateFrom( Brarovo.CashServer.Services.Data.IProductTagGroup source )
		{
			if( source == null )
				return null;

			Entity result;
			if( cache.TryGetValue( source.Id, out result ) )
				return (IProductTagGroup)result;

			var newResult = new ProductTagGroup( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;

			return newResult;
		}

		/// <summary>
		/// Converts a modifier schema into a compound item template, mapping IsSplittable to
		/// AllowProductsCombining and converting its scale through the cached overload.
		/// </summary>
		internal ICompoundItemTemplate CreateFrom( IModifierSchema source )
		{
			if( source == null )
				return null;

			Entity result;

			if( cache.TryGetValue( source.Id, out result ) )
				return (ICompoundItemTemplate)result;

			var newResult = new CompoundItemTemplate( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;
			newResult.AllowProductsCombining = source.IsSplittable;
			newResult.Scale = CreateFrom( source.Scale );

			return newResult;
		}

		/// <summary>
		/// Not cached; each call gives new parameters, but the product and group inside are the
		/// cached instances, and either may be null if the addition lacks it.
		/// </summary>
		internal ITemplatedModifierParams CreateFrom( IModifierSchemaAddition source )
		{
			if( source == null )
				return null;

			return new TemplatedModifierParams
			{
				Product = CreateFrom( source.Product ),
				ProductGroup = CreateFrom( source.ProductGroup ),
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount
			};
		}

		/// <summary>
		/// Reads source.Product before converting it, so the binding's Product must not be null
		/// here, or this throws NullReferenceException even though the product overload itself
		/// accepts null.
		/// </summary>
		internal ISimpleModifier CreateFrom( Brarovo.CashServer.Services.Data.ISimpleChoiceBinding source )
		{
			if( source == null )
				return null;

			// The binding's Rank becomes MenuIndex, and the amount limits are copied as they are.
			var result = new SimpleModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom( source.Product ),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank
			};
			return result;
		}

		/// <summary>
		/// The child items are not on the binding itself; they are fetched from the products
		/// service for the given price category, then each is converted with the child-binding
		/// overload and collected into a list at once.
		/// </summary>
		internal IGroupModifier CreateFrom( Brarovo.CashServer.Services.Data.IGroupChoiceBinding source, IClientPriceCategory priceCategory )
		{
			if( source == null )
				return null;

			var result = new GroupModifier
			{
				ProductGroup = CreateFrom( source.ProductGroup ),
				Items = Services.Products.GetChildBindings( source, null, priceCategory, null, false ).Select( item => CreateFrom( item ) ).ToList(),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank
			};
			return result;
		}

		/// <summary>
		/// As with the simple modifier, source.Product is read directly and must be set;
		/// HideIfDefaultAmount is copied here but has no counterpart on SimpleModifier.
		/// </summary>
		internal IChildModifier CreateFrom( IChildChoiceBinding source )
		{
			if( source == null )
				return null;

			var result = new ChildModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom( source.Product ),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount
			};
			return result;
		}

		/// <summary>
		/// The entity's ReasonRequired becomes CommentRequired, and the write-off type is mapped to
		/// the API enum.
		/// </summary>
		internal IRemovalType CreateFrom( Brarovo.CashServer.Services.Data.IRemovalType source )
		{
			if( source == null )
				return null;

			Entity result;
			if( cache.TryGetValue( source.Id, out result ) )
				return (IRemovalType)result;

			var newResult = new RemovalType( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;
			newResult.WriteoffType = source.WriteoffType.ToApiWriteoffType();
			newResult.CommentRequired = source.ReasonRequired;

			return newResult;
		}

		/// <summary>
		/// Not cached even though it has an Id, so each call builds a new object; only its removal
		/// type is shared through the cache.
		/// </summary>
		internal IDeletionMethod CreateFrom( IOrderDeletionMethod source )
		{
			if( source == null )
				return null;

			return new DeletionMethod
			{
				Id = source.Id,
				RemovalType = CreateFrom( source.RemovalType ),
				Comment = source.Comment
			};
		}

		/// <summary>
		/// Copies the comment text and its deleted flag into a new object; nothing is cached.
		/// </summary>
		internal IOrderCookingItemComment CreateFrom( IProductOrderItemComment source )
		{
			if( source == null )
				return null;

			var result = new OrderCookingItemComment
			{
				Comment = source.Comment,
				Deleted = source.Deleted
			};
			return result;
		}

		/// <summary>
		/// The guest's OrderRank becomes Rank, which the API uses to place guests within the order.
		/// </summary>
		internal IOrderGuestItem CreateFrom( IBaseOrderGuest source )
		{
			if( source == null )
				return null;

			Entity result;
			if( cache.TryGetValue( source.Id, out result ) )
				return (IOrderGuestItem)result;

			var newResult = new OrderGuestItem( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.Name = source.Name;
			newResult.Rank = source.OrderRank;

			return newResult;
		}

		/// <summary>
		/// Cached by the combo's Id; the size is converted through the cached size overload.
		/// </summary>
		internal IOrderCombo CreateFrom( Brarovo.CashServer.Services.Data.Orders.IOrderCombo source )
		{
			if( source == null )
				return null;

			Entity result;
			if( cache.TryGetValue( source.Id, out result ) )
				return (IOrderCombo)result;

			var newResult = new OrderCombo( source.Id );
			cache.Add( newResult.Id, newResult );

			newResult.SourceActionId = source.SourceActionId;
			newResult.ProgramId = source.ProgramId;
			newResult.Name = source.Name;
			newResult.Amount = source.Amount;
			newResult.Price = source.Price;
			newResult.GuestId = source.GuestId;
			// The dictionary is keyed by each key's GroupId, so two keys with the same GroupId
			// make ToDictionary throw ArgumentException.
			newResult.OrderRootItemsByGroups = source.OrderRootItemsByGroups.ToDictionary( k => k.Key.GroupId, v => v.Value );
			newResult.Size = CreateFrom( source.Size );

			return newResult;
		}

		/// <summary>
		/// Copies series, number and applied flag into a new object per call.
		/// </summary>
		internal IBraratroCard51CouponInfo CreateFrom( ICard51CouponInfo source )
		{
			if( source == null )
				return null;

			var result = new BraratroCard51CouponInfo
			{
				Series = source.Series,
				Number = source.Number,
				Applied = source.Applied
			};
			return result;
		}

		/// <summary>
		/// Only the first coupon is passed on: with no coupons Coupon is null, and with several the
		/// rest are dropped.
		/// </summary>
		internal IBraratroCard51OrderInfo CreateFrom( ICard51OrderInfo source )
		{
			if( source == null )
				return null;

			var result = new BraratroCard51OrderInfo
			{
				Coupon = CreateFrom( source.Coupons.FirstOrDefault() ),
				AppliedManualConditions = source.AppliedManualConditions,
				HasFixedDiscounts = source.HasFixedDiscounts,
				DynamicDiscounts = source.DynamicDiscounts
			};
			return result;
		}
	}
}
