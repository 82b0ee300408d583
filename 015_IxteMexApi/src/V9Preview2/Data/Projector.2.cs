/*
 * Converts cash-server assortment and order objects (products, groups, categories, scales, sizes,
 * units, tags, modifier templates and bindings, removal types, guests, combos, coupon info) into
 * API entities through overloads of CreateFrom. Entities with an Id go through the shared cache: a
 * hit returns the stored instance, and a miss builds a new entity and stores it before filling its
 * fields, so nested calls that reach the same Id get that one instance. Wrapper types without an
 * Id are built fresh on each call. Every overload maps null input to null, so nested optional
 * references pass straight through.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Drawing;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PosDevices;
using Brarovo.CashServer.Services.Data.Stuff;
using Brarovo.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Helpers;
using IxteMex.Api.V9Preview2.Extensions;
using IxteMex.Common.Ui.Extensions;
using Brarovo.CashServer.Services.Data.Banquets;
using Brarovo.CashServer.Services.Data.Bookings;
using Brarovo.CashServer.Services.Data.ConfigManagement;
using Brarovo.CashServer.Services.Data.Counteragents;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.DiscountConditions;
using Brarovo.CashServer.Services.Data.Expiration;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportTemplates;
using Brarovo.CashServer.Services.Data.Reservations;
using Brarovo.CashServer.Services.Data.Settings;
using Brarovo.CashServer.Services.Data.TableSessions;
using Brarovo.CashServer.Services.Data.WebSettings;
using Brarovo.CashServer.Services.EditedDuringTableSession;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Items;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Security;
using Brarovo.CashServer.Services.Licence;
using Brarovo.CashServer.Services.PriceList;
using Brarovo.CashServer.Services.Receipts;
using Brarovo.CashServer.Services.RkeeperIntegration;
using IxteMexCommonUi = IxteMex.Common.Ui;
using Brarovo.CashServer.Services.Data.Accounting;
using Brarovo.CashServer.Services.SalePrintout;
using Brarovo.CashServer.Services.Reports;
using Brarovo.CashServer.Services.Services;
using BrarovoDataWrappers = Brarovo.Data.Wrappers;
using ApiData = IxteMex.Api.Data;
using log4net;

namespace IxteMex.Api.V9Preview2.Data {
	/// <summary>
	/// Transfers data from CashServerServices to API Entities
	/// </summary>
	internal sealed partial class Projector
	{
		/// <summary>
		/// Создать API-шное представление продукта
		/// </summary>
		/// <param name="source">Продукт из сервера</param>
		internal ApiData.Assortment.IProduct CreateFrom(IProduct source)
		{
			// Null maps to null, so callers such as the Category or Scale assignments below need
			// no null check of their own.
			if (source == null)
				return null;
			
			// The cache is keyed by Id alone and shared by every overload, so a hit is cast to the
			// requested interface. This assumes the Id was stored by the same kind of entity; an
			// entry of another kind fails the cast with InvalidCastException.
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProduct)cached;

			// The new entity is added to the cache before its fields are set. Any nested
			// CreateFrom call below that comes back to this product's Id gets this instance
			// instead of starting a second projection.
			var result = new Assortment.Product(source.Id);
			cache.Add(result.Id, result);
			
			result.Name = source.Name;
			result.FullName = source.FullName;
			result.Description = source.Description;
			result.ForeignName = source.FullNameEnglish;
			result.DescriptionForeign = source.DescriptionEnglish;
			result.KitchenName = source.KitchenName;
			result.FoodValue = source.DefaultFoodValue.ToApiFoodValue();
			// The price comes from the price-list service with its last two arguments left null,
			// so it does not depend on any order or price category.
			result.Price = Services.PriceList.GetPrice(source, null, null);
			result.CanSetOpenPrice = source.CalculateCanSetOpenPrice();
			// A product with no default course gets OrderItemCourse.Notset rather than null;
			// otherwise its course value is cast straight to the API enum.
			result.DefaultCourse = (OrderItemCourse?)source.DefaultCourse ?? OrderItemCourse.Notset;
			result.Type = source.Type.ToApiProductType(source);
			result.Category = CreateFrom(source.Category);
			result.ItemCategory = CreateFrom(source.ItemCategory);
			result.IsActive = !source.Deleted;
			result.MenuIndex = source.Position;
			result.Number = source.Num;
			// Zero counts as no expiration: TimeSpan.Zero becomes null, while 15 minutes stays 15
			// minutes.
			result.ExpirationTime = source.ExpirationTime == TimeSpan.Zero ? null : (TimeSpan?)source.ExpirationTime;
			result.Scale = CreateFrom(source.Scale);
			// The product's modifier schema is exposed as the compound item template through the
			// IModifierSchema overload, which is cached by Id too.
			result.Template = CreateFrom(source.ModifierSchema);
			result.MeasuringUnit = CreateFrom(source.MeasuringUnit);
			result.RateSchedule = source.RateSchedule.ToApi(this);
			// Both colors stay null when the server has no color, because of the null-conditional
			// call.
			result.BackgroundColor = source.Color?.ToSystemColor();
			result.FastCode = source.FastCode;
			result.FontColor = source.FontColor?.ToSystemColor();
			// Only whether an image id exists is exposed, not the id.
			result.HasMenuImage = source.ImageId != null;
			result.ImmediateCookingStart = source.PrintOnAdd;
			// Each barcode is projected separately; a null entry becomes a null element in the
			// list instead of being dropped.
			result.BarcodeContainers = source.Barcodes.Select(item => CreateFrom(item)).ToList();
			// As with the price, the tax category is looked up with every argument but the product
			// left null and then projected, so a null lookup result gives a null TaxCategory.
			result.TaxCategory = CreateFrom(Services.PriceList.GetTaxCategory(source, null, null, null));
			result.OuterEconomicActivityNomenclatureCode = CreateFrom(source.OuterEconomicActivityNomenclatureCode);
			result.UseBalanceForSell = source.UseBalanceForSell;
			// Tags are cached by Id, so products sharing a tag point to the same ProductTag
			// instance, and its Group is shared the same way.
			result.ProductTags = source.ProductTags.Select(item => CreateFrom(item)).ToList();
			result.UzFiscalCode = source.UzFiscalCode;
			result.CookingPlaceType = CreateFrom(source.CookingPlaceType);
			return result;
		}
		
		/// <summary>
		/// Barcode containers are not cached: each call builds a new wrapper and a new Container
		/// inside it.
		/// </summary>
		internal ApiData.Assortment.IBarcodeContainer CreateFrom(BarcodeContainer source) {
			if(source == null)
				return null;
			return new Assortment.BarcodeContainer {
				Barcode = source.Barcode,
				Container = CreateFrom(source.Container)
			};
		}
		
		/// <summary>
		/// Only the name is carried over, and each call returns a new instance.
		/// </summary>
		internal ApiData.Assortment.IContainer CreateFrom(IContainer source) {
			if(source == null)
				return null;
			return new Assortment.Container {
				Name = source.Name
			};
		}

		/// <summary>
		/// Создать API-шное представление группы продуктов
		/// </summary>
		/// <param name="source">группа продуктов из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IProductGroup CreateFrom(IProductGroup source)
		{
			// Groups are cached by Id, so every product and modifier in one group shares a single
			// ProductGroup instance.
			if (source == null)
				return null;

			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProductGroup)cached;

			var result = new Assortment.ProductGroup(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			result.MenuIndex = source.Position;
			result.Number = source.Num;
			result.BackgroundColor = source.Color?.ToSystemColor();
			result.FontColor = source.FontColor?.ToSystemColor();
			result.HasMenuImage = source.ImageId != null;
			result.FastCode = source.FastCode;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление категории продуктов
		/// </summary>
		/// <param name="source">категория продуктов из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IProductCategory CreateFrom(IProductCategory source)
		{
			// Same cache-first pattern as for products; only the name is copied.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProductCategory)cached;

			var result = new Assortment.ProductCategory(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление категории блюд
		/// </summary>
		/// <param name="source">категория блюд из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IProductItemCategory CreateFrom(IProductItemCategory source)
		{
			// Only the code is copied; the entity is otherwise identified by its Id.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProductItemCategory)cached;

			var result = new Assortment.ProductItemCategory(source.Id);
			cache.Add(result.Id, result);

			result.Code = source.Code;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление шкалы продуктов
		/// </summary>
		/// <param name="source">шкала продуктов из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IProductScale CreateFrom(IProductScale source)
		{
			// The scale's default size is projected through the IProductSize overload, so it is
			// the same cached instance that other references to that size get.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProductScale)cached;

			var result = new Assortment.ProductScale(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			result.DefaultSize = CreateFrom(source.DefaultSize);
			return result;
		}

		/// <summary>
		/// Создать API-шное представление единицы измерения 
		/// </summary>
		/// <param name="source">единица измерения из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IMeasuringUnit CreateFrom(IMeasuringUnit source)
		{
			// Short name, full name and code are all copied; nothing is derived.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IMeasuringUnit)cached;

			var result = new Assortment.MeasuringUnit(source.Id);
			cache.Add(result.Id, result);

			result.FullName = source.FullName;
			result.Name = source.Name;
			result.Code = source.Code;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление размерной меры
		/// </summary>
		/// <param name="source">размерная мера из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IProductSize CreateFrom(IProductSize source)
		{
			// The size's Index becomes MenuIndex, the same role Position plays for products and
			// groups.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProductSize)cached;

			var result = new Assortment.ProductSize(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			result.KitchenName = source.KitchenName;
			result.MenuIndex = source.Index;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление тэга продукта
		/// </summary>
		/// <param name="source">тэг продукта из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IProductTag CreateFrom(IProductTag source)
		{
			// The tag's Name is exposed as Value, and the owning tag group is resolved through the
			// cached group overload.
			if (source == null)
				return null;

			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProductTag)cached;

			var result = new Assortment.ProductTag(source.Id);
			cache.Add(result.Id, result);

			result.Value = source.Name;
			result.Group = CreateFrom(source.ProductTagGroup);
			return result;
		}

		/// <summary>
		/// Создать API-шное представление группы тэгов продукта
		/// </summary>
		/// <param name="source">группа тэгов продукта из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IProductTagGroup CreateFrom(IProductTagGroup source)
		{
			// Tag groups carry only a name; identity comes from the cached Id.
			if (source == null)
				return null;

			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.IProductTagGroup)cached;

			var result = new Assortment.ProductTagGroup(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление шаблона составного блюда
		/// </summary>
		/// <param name="source">шаблон составного блюда из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.ICompoundItemTemplate CreateFrom(IModifierSchema source)
		{
			// IsSplittable on the server side becomes AllowProductsCombining in the API.
			if (source == null)
				return null;

			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Assortment.ICompoundItemTemplate)cached;

			var result = new Assortment.CompoundItemTemplate(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			result.AllowProductsCombining = source.IsSplittable;
			result.Scale = CreateFrom(source.Scale);
			return result;
		}

		/// <summary>
		/// Создать API-шное представление параметров шаблона среха для составного блюда
		/// </summary>
		/// <param name="source">параметры шаблона среха для составного блюда из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.ITemplatedModifierParams CreateFrom(IModifierSchemaAddition source)
		{
			// Template parameters have no cache entry; a new object is built each time, while the
			// product and group inside it come from the cache.
			if (source == null)
				return null;

			return new Assortment.TemplatedModifierParams
			{
				Product = CreateFrom(source.Product),
				ProductGroup = CreateFrom(source.ProductGroup),
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
			};
		}

		/// <summary>
		/// Создать API-шное представление простого среха
		/// </summary>
		/// <param name="source">простой рех из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.ISimpleModifier CreateFrom(ISimpleChoiceBinding source)
		{
			// AmountIndependentOfParentAmount is read from source.Product directly, so a binding
			// with a null Product throws NullReferenceException here, although the Product
			// property itself would project to null.
			if (source == null)
				return null;

			return new Assortment.SimpleModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom(source.Product),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank
			};
		}

		/// <summary>
		/// Создать API-шное представление группового среха
		/// </summary>
		/// <param name="source">групповой рех из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IGroupModifier CreateFrom(IGroupChoiceBinding source, IClientPriceCategory priceCategory)
		{
			// Items are not stored on the binding: on every call the product service is asked for
			// the child bindings under the given price category, with its other arguments null and
			// false. Each result is projected through the matching CreateFrom overload, so this
			// walks the service each time.
			if (source == null)
				return null;

			return new Assortment.GroupModifier
			{
				ProductGroup = CreateFrom(source.ProductGroup),
				Items = Services.Products.GetChildBindings(source, null, priceCategory, null, false).Select(item => CreateFrom(item)).ToList(),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank
			};
		}

		/// <summary>
		/// Создать API-шное представление дочернего среха продукта
		/// </summary>
		/// <param name="source">дочерний рех продукта из сервера</param>
		[CanBeNull]
		internal ApiData.Assortment.IChildModifier CreateFrom(IChildChoiceBinding source)
		{
			// As with simple modifiers, the product must be non-null because its
			// AmountIndependentOfParentAmount is read before projection; HideIfDefaultAmount is
			// specific to child modifiers.
			if (source == null)
				return null;

			return new Assortment.ChildModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom(source.Product),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount
			};
		}

		/// <summary>
		/// Создать API-шное представление типа списания
		/// </summary>
		/// <param name="source">тип списания из сервера</param>
		[CanBeNull]
		internal ApiData.Orders.IRemovalType CreateFrom(Brarovo.CashServer.Services.Data.IRemovalType source)
		{
			// Removal types are cached by Id; ReasonRequired on the server maps to CommentRequired
			// in the API.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Orders.IRemovalType)cached;

			var result = new Orders.RemovalType(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			result.WriteoffType = source.WriteoffType.ToApiWriteoffType();
			result.CommentRequired = source.ReasonRequired;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление причины удаления позиции или заказа
		/// </summary>
		/// <param name="source">причина удаления позиции или заказа из сервера</param>
		[CanBeNull]
		internal ApiData.Orders.IDeletionMethod CreateFrom(IOrderDeletionMethod source)
		{
			// A deletion method is not cached even though it has an Id; only its removal type goes
			// through the cache.
			if (source == null)
				return null;

			return new Orders.DeletionMethod
			{
				Id = source.Id,
				RemovalType = CreateFrom(source.RemovalType),
				Comment = source.Comment
			};
		}

		/// <summary>
		/// Создать API-шное представление комментария к готовке блюда
		/// </summary>
		/// <param name="source">комментарий к готовке блюда из сервера</param>
		[CanBeNull]
		internal ApiData.Orders.IOrderCookingItemComment CreateFrom(IProductOrderItemComment source)
		{
			// Cooking comments are plain value copies, including their Deleted flag, so deleted
			// comments are still returned.
			if (source == null)
				return null;
			
			return new Orders.OrderCookingItemComment
			{
				Comment = source.Comment,
				Deleted = source.Deleted
			};
		}

		/// <summary>
		/// Создать API-шное представление гостя заказа
		/// </summary>
		/// <param name="source">гость заказа из сервера</param>
		[CanBeNull]
		internal ApiData.Orders.IOrderGuestItem CreateFrom(IBaseOrderGuest source)
		{
			// Guests are cached by Id, and the server's OrderRank becomes Rank.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Orders.IOrderGuestItem)cached;

			var result = new Orders.OrderGuestItem(source.Id);
			cache.Add(result.Id, result);

			result.Name = source.Name;
			result.Rank = source.OrderRank;
			return result;
		}

		/// <summary>
		/// Создать API-шное представление бизнес-ланча
		/// </summary>
		/// <param name="source">бизнес-ланч из сервера</param>
		[CanBeNull]
		internal ApiData.Orders.IOrderCombo CreateFrom(Brarovo.CashServer.Services.Data.Orders.IOrderCombo source)
		{
			// Combos are cached by Id; their size is projected through the cached IProductSize
			// overload.
			if (source == null)
				return null;
			
			ApiData.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ApiData.Orders.IOrderCombo)cached;

			var result = new Orders.OrderCombo(source.Id);
			cache.Add(result.Id, result);

			result.SourceActionId = source.SourceActionId;
			result.ProgramId = source.ProgramId;
			result.Name = source.Name;
			result.Amount = source.Amount;
			result.Price = source.Price;
			result.GuestId = source.GuestId;
			// The server dictionary is keyed by group objects and is rekeyed by each group's
			// GroupId. Two keys with the same GroupId make ToDictionary throw ArgumentException,
			// and the values are reused as they are, not projected.
			result.OrderRootItemsByGroups = source.OrderRootItemsByGroups.ToDictionary(k => k.Key.GroupId, v => v.Value);
			result.Size = CreateFrom(source.Size);
			return result;
		}

		/// <summary>
		/// Coupon info has no Id and is never cached; series, number and applied flag are copied as
		/// they are.
		/// </summary>
		[CanBeNull]
		internal ApiData.Orders.IBraratroCard51CouponInfo CreateFrom(Brarovo.CashServer.Services.Data.Orders.ICard51CouponInfo source)
		{
			if(source is null)
				return null;
			return new Orders.BraratroCard51CouponInfo{
				Series = source.Series,
				Number = source.Number,
				Applied = source.Applied,
			};
		}

		/// <summary>
		/// The coupon is projected through the overload above, so a null coupon gives a null
		/// Coupon; the other fields are copied unchanged.
		/// </summary>
		[CanBeNull]
		internal ApiData.Orders.IBraratroCard51OrderInfo CreateFrom(Brarovo.CashServer.Services.Data.Orders.ICard51OrderInfo source)
		{
			if(source is null)
				return null;
			return new Orders.BraratroCard51OrderInfo {
				Coupon = CreateFrom(source.Coupon),
				AppliedManualConditions = source.AppliedManualConditions,
				HasFixedDiscounts = source.HasFixedDiscounts,
				DynamicDiscounts = source.DynamicDiscounts,
			};
		}
	}
}
