/*
 * Converts cash-server assortment and order objects into this API version's data objects, with one
 * CreateFrom overload per source type, all on the Projector class. Every overload returns null for
 * null input. Overloads for types with an Id first look in the shared cache, which is keyed by
 * that Id, and return the stored object on a hit. On a miss they create the object, register it
 * before filling its fields, and resolve nested references through the other overloads, so a
 * referenced entity maps to a single instance. The remaining overloads build a new object on every
 * call, and prices, tax categories and group children are fetched from Services.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
  using System.Linq;
	using Extensions;

	using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.Orders;
  using BrarovoModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;
  using PreBrarovoModifierSchemaAddition = Brarovo.CashServer.Services.Data.IModifierSchemaAddition;


	using Brarovo.Framework.Common;
	using OrderItemCourse = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse;
	using Entity = IxteMex.Api.Data.Entity;

	internal sealed partial class Projector {
    /// <summary>
    /// Not cached, so each call returns a new object holding only the server address.
    /// </summary>
    internal IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITransportSettings CreateFrom(Brarovo.CashServer.Services.Data.ITransportSettings source) {
      if (source == null) return null;
      return new Organization.TransportSettings {
        ServerUri = source.ServerUri,
      };
    }

		/// <summary>
		/// The cache holds every projected entity type under its Id, so Ids must be unique across
		/// those types: a hit is cast to the requested interface, and an entity of another type
		/// stored under the same Id would make that cast throw.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct CreateFrom(Brarovo.CashServer.Services.Data.IProduct source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.Product(s.Id);
			// Registering the product before its fields are filled lets a nested conversion that
			// reaches the same Id return this instance instead of recursing without end. It also
			// means that during this call, such a hit sees a partly filled product.
			cache.Add(dto.Id, dto);

			dto.Name = s.Name;
			dto.FullName = s.FullName;
			dto.Description = s.Description;
			dto.ForeignName = s.FullNameEnglish;
			dto.DescriptionForeign = s.DescriptionEnglish;
			dto.KitchenName = s.KitchenName;

			dto.FoodValue = s.DefaultFoodValue.ToApiFoodValue();
			// The price is looked up through the price list service rather than read from the
			// source.
			dto.Price = Services.PriceList.GetPrice(source, null);
			dto.CanSetOpenPrice = source.CalculateCanSetOpenPrice();
			// Both sides are nullable enums, so the cast maps by underlying value, and the two
			// enums must keep matching values. A null DefaultCourse becomes
			// OrderItemCourse.Unknown.
			dto.DefaultCourse = (OrderItemCourse?)s.DefaultCourse ?? OrderItemCourse.Unknown;
			dto.Type = s.Type.ToApiProductType(source);
			dto.Category = CreateFrom(s.Category);
			dto.ItemCategory = CreateFrom(s.ItemCategory);

			// The API exposes activity as the inverse of the source's Deleted flag.
			dto.IsActive = !s.Deleted;

			dto.MenuIndex = s.Position;
			dto.Number = s.Num;

			// A zero span means no expiration and becomes null. Any other value, such as 30
			// minutes, is passed through unchanged.
			dto.ExpirationTime = s.ExpirationTime != TimeSpan.Zero ? s.ExpirationTime : null;

			dto.Scale = CreateFrom(s.Scale);
			dto.Template = CreateFrom(s.ModifierSchema);
			dto.MeasuringUnit = CreateFrom(s.MeasuringUnit);
			dto.RateSchedule = s.RateSchedule.ToApi(this);
			// Null-conditional: a product without a color keeps a null BackgroundColor, and
			// FontColor below works the same way.
			dto.BackgroundColor = s.Color?.ToApiColor();
			dto.FastCode = s.FastCode;
			dto.FontColor = s.FontColor?.ToApiColor();

			// Only whether an image exists is exposed; the image itself is not projected.
			dto.HasMenuImage = s.ImageId != null;
			dto.ImmediateCookingStart = s.PrintOnAdd;

			// Select(CreateFrom) picks the overload that matches the element type. ToList
			// enumerates at once, so later changes to the source collection do not reach the API
			// list. Tags and package containers below are handled the same way.
			dto.BarcodeContainers = s.Barcodes.Select(CreateFrom).ToList();
			// The tax category comes from the price list service and is then converted, rather
			// than taken from a product field.
			dto.TaxCategory = CreateFrom(Services.PriceList.GetTaxCategory(s, null, null, null));

			dto.OuterEconomicActivityNomenclatureCode = CreateFrom(s.OuterEconomicActivityNomenclatureCode);
			dto.UseBalanceForSell = s.UseBalanceForSell;
			dto.ProductTags = s.ProductTags.Select(CreateFrom).ToList();
			dto.UzFiscalCode = s.UzFiscalCode;
			dto.CookingPlaceType = CreateFrom(s.CookingPlaceType);
      dto.PackageContainers = s.Containers.Select(CreateFrom).ToList();

			return dto;
		}

		/// <summary>
		/// Not cached: each call builds a new container pair, and the inner container is also new
		/// on every call.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IBarcodeContainer CreateFrom(BarcodeContainer source) {
			if (source == null) return null;
			return new Assortment.BarcodeContainer {
				Barcode = source.Barcode,
				Container = CreateFrom(source.Container),
			};
		}

		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IContainer CreateFrom(Brarovo.CashServer.Services.Data.IContainer source) {
			if (source == null) return null;
			return new Assortment.Container {
				Name = source.Name,
				Amount = source.Amount,
			};
		}

		/// <summary>
		/// Copies only display and ordering fields; the group's products are not projected here.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductGroup source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.ProductGroup(s.Id);
			cache.Add(dto.Id, dto);

			dto.Name = s.Name;

			dto.MenuIndex = s.Position;
			dto.Number = s.Num;
			dto.BackgroundColor = s.Color?.ToApiColor();
			dto.FontColor = s.FontColor?.ToApiColor();
			dto.HasMenuImage = s.ImageId != null;
			dto.FastCode = s.FastCode;

			return dto;
		}

		/// <summary>
		/// Cached by Id like products, so every product in this category shares one API category
		/// object.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductCategory source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.ProductCategory(s.Id);
			cache.Add(dto.Id, dto);

			dto.Name = s.Name;

			return dto;
		}

		/// <summary>
		/// Only the code is carried over.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductItemCategory source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.ProductItemCategory(s.Id);
			cache.Add(dto.Id, dto);

			dto.Code = s.Code;

			return dto;
		}

		/// <summary>
		/// DefaultSize goes through the cached size overload, so the scale and any order combo that
		/// use the same size share one API size object.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale CreateFrom(Brarovo.CashServer.Services.Data.IProductScale source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.ProductScale(s.Id);
			cache.Add(dto.Id, dto);

			dto.Name = s.Name;
			dto.DefaultSize = CreateFrom(s.DefaultSize);

			return dto;
		}

		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit CreateFrom(Brarovo.CashServer.Services.Data.IMeasuringUnit source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.MeasuringUnit(s.Id);
			cache.Add(dto.Id, dto);

			dto.FullName = s.FullName;
			dto.Name = s.Name;
			dto.Code = s.Code;

			return dto;
		}

		/// <summary>
		/// The source Index becomes MenuIndex.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize CreateFrom(Brarovo.CashServer.Services.Data.IProductSize source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.ProductSize(s.Id);
			cache.Add(dto.Id, dto);

			dto.Name = s.Name;
			dto.KitchenName = s.KitchenName;
			dto.MenuIndex = s.Index;

			return dto;
		}

		/// <summary>
		/// The API Value comes from the tag's Name, and the group resolves through the cache, so
		/// tags in one group point to the same group object.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag CreateFrom(Brarovo.CashServer.Services.Data.IProductTag source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.ProductTag(s.Id);
			cache.Add(dto.Id, dto);

			dto.Value = s.Name;
			dto.Group = CreateFrom(s.ProductTagGroup);

			return dto;
		}

		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductTagGroup source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.ProductTagGroup(s.Id);
			cache.Add(dto.Id, dto);

			dto.Name = s.Name;

			return dto;
		}

		/// <summary>
		/// Products and templates that reference the same scale share one cached scale object.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate CreateFrom(BrarovoModifierSchema source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate)cachedEntity;
			}

			var s = source;

			var dto = new Assortment.CompoundItemTemplate(s.Id);
			cache.Add(dto.Id, dto);

			dto.Name = s.Name;
			// The API name AllowProductsCombining holds the source's IsSplittable flag.
			dto.AllowProductsCombining = s.IsSplittable;
			dto.Scale = CreateFrom(s.Scale);

			return dto;
		}

		/// <summary>
		/// Not cached, but the product and group it references come from the cache, so they are the
		/// same objects used elsewhere.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ITemplatedModifierParams CreateFrom(PreBrarovoModifierSchemaAddition source) {
			if (source == null) return null;
			return new Assortment.TemplatedModifierParams {
				Product = CreateFrom(source.Product),
				ProductGroup = CreateFrom(source.ProductGroup),
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
			};
		}

		/// <summary>
		/// source.Product must not be null. Its AmountIndependentOfParentAmount flag is read
		/// directly, before the product overload's null check would apply.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ISimpleModifier CreateFrom(ISimpleChoiceBinding source) {
			if (source == null) return null;
			return new Assortment.SimpleModifier {
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom(source.Product),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank,
			};
		}

		/// <summary>
		/// Items are not read from the binding. They are fetched through the products service for
		/// the given price category, and each returned binding is converted through the matching
		/// CreateFrom overload. The result is materialized once, so it reflects the bindings at
		/// projection time.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IGroupModifier CreateFrom(IGroupChoiceBinding source, IClientPriceCategory priceCategory) {
			if (source == null) return null;
			return new Assortment.GroupModifier {
				ProductGroup = CreateFrom(source.ProductGroup),
				Items = Services.Products.GetChildBindings(source, null, priceCategory, null, false).Select(CreateFrom).ToList(),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank,
			};
		}

		/// <summary>
		/// As with simple modifiers, source.Product must be non-null because its flag is read
		/// directly. Unlike them, this object also carries HideIfDefaultAmount and no menu index.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IChildModifier CreateFrom(IChildChoiceBinding source) {
			if (source == null) return null;
			return new Assortment.ChildModifier {
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom(source.Product),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
			};
		}

		/// <summary>
		/// Cached, so deletion methods that use the same removal type share one object. The API
		/// CommentRequired holds the source's ReasonRequired flag.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType CreateFrom(IRemovalType source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType)cachedEntity;
			}

			var s = source;
			var dto = new Orders.RemovalType(s.Id);

			cache.Add(dto.Id, dto);

			dto.Name = s.Name;
			dto.WriteoffType = s.WriteoffType.ToApiWriteoffType();
			dto.CommentRequired = s.ReasonRequired;

			return dto;
		}

		/// <summary>
		/// Not cached even though it has an Id, so each call returns a new object; only the removal
		/// type inside it is shared through the cache.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeletionMethod CreateFrom(IOrderDeletionMethod source) {
			if (source == null) return null;
			return new Orders.DeletionMethod {
				Id = source.Id,
				RemovalType = CreateFrom(source.RemovalType),
				Comment = source.Comment,
			};
		}

		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCookingItemComment CreateFrom(IProductOrderItemComment source) {
			if (source == null) return null;
			return new Orders.OrderCookingItemComment {
				Comment = source.Comment,
				Deleted = source.Deleted,
			};
		}

		/// <summary>
		/// Guests are cached by Id, and the API Rank takes the source OrderRank.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderGuestItem CreateFrom(IBaseOrderGuest source) {
			if (source == null) return null;

			Entity cachedEntity;
			if (cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderGuestItem)cachedEntity;
			}

			var s = source;
			var dto = new Orders.OrderGuestItem(s.Id);

			cache.Add(dto.Id, dto);

			dto.Name = s.Name;
			dto.Rank = s.OrderRank;

			return dto;
		}

		/// <summary>
		/// Cached by Id, so converting several items of one combo returns the same combo object.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCombo CreateFrom(Brarovo.CashServer.Services.Data.Orders.IOrderCombo source) {
			if(source == null) {
				return null;
			}

			Entity cachedEntity;
			if(cache.TryGetValue(source.Id, out cachedEntity)) {
				return (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCombo) cachedEntity;
			}

			var s = source;
			var dto = new Orders.OrderCombo(s.Id);

			cache.Add(dto.Id, dto);

			dto.SourceActionId = s.SourceActionId;
			dto.ProgramId = s.ProgramId;

			dto.Name = s.Name;
			dto.Amount = s.Amount;
			dto.Price = s.Price;

			dto.GuestId = s.GuestId;
			// Builds a new dictionary whose keys are API ComboGroupIdAndName values made from each
			// source key's GroupId and GroupName. The values are the source values as they are,
			// with no conversion.
			dto.OrderRootItemsByGroups = s.OrderRootItemsByGroups.ToDictionary(k => new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ComboGroupIdAndName(k.Key.GroupId, k.Key.GroupName), v => v.Value);

			// The size comes from the cache and is shared with scales that default to it.
			dto.Size = CreateFrom(s.Size);

			return dto;
		}

		/// <summary>
		/// A plain value projection that is never cached.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IBraratroCard51CouponInfo CreateFrom(Brarovo.CashServer.Services.Data.Orders.ICard51CouponInfo source) {
			if(source == null) {
				return null;
			}

			return new Orders.BraratroCard51CouponInfo {
				Series = source.Series,
				Number = source.Number,
				Applied = source.Applied,
			};
		}

		/// <summary>
		/// Each coupon is converted through the coupon overload above and the list is materialized
		/// at once. The other members are assigned directly from the source.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IBraratroCard51OrderInfo CreateFrom(Brarovo.CashServer.Services.Data.Orders.ICard51OrderInfo source) {
			if(source == null) {
				return null;
			}

			return new Orders.BraratroCard51OrderInfo {
				Coupons = source.Coupons.Select(CreateFrom).ToList(),
				AppliedManualConditions = source.AppliedManualConditions,
				HasFixedDiscounts = source.HasFixedDiscounts,
				DynamicDiscounts = source.DynamicDiscounts
			};
		}
	}
}
