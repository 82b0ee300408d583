/*
 * Converts cash-server assortment and order objects into V7 API data objects. Entities with an Id
 * go through a cache shared by the overloads: products, groups, categories, scales, sizes,
 * templates, removal types, guests and combos. Each is looked up first and stored right after
 * construction, before its fields are filled, so repeated or circular references to one Id yield
 * one instance. Barcodes, containers, modifiers, modifier parameters, deletion methods, comments
 * and card info are built new on every call. Every overload returns null for null input, and the
 * product overload pulls in most of the others through its category, scale, template and barcodes.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.V7.Data.Assortment;
using IxteMex.Api.V7.Data.Orders;
using IxteMex.Api.V7.Extensions;
using CashServices = Brarovo.CashServer.Services;

namespace IxteMex.Api.V7.Data
{
	internal sealed partial class Projector
	{
		internal IProduct CreateFrom(CashServices.Data.IProduct source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity product;
			// A cached entry is returned as is; the cast relies on each Id in the cache belonging
			// to an entity of the requested type.
			if(cache.TryGetValue(source.Id, out product))
			{
				return (IProduct)product;
			}
			var dest = new Product(source.Id);
			// Registering before filling fields lets a nested projection that leads back to this
			// Id get this same, still incomplete instance instead of recursing again. The lookup
			// above keeps an Id from being added twice.
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			dest.FullName = source.FullName;
			dest.Description = source.Description;
			dest.ForeignName = source.FullNameEnglish;
			dest.DescriptionForeign = source.DescriptionEnglish;
			dest.KitchenName = source.KitchenName;
			dest.FoodValueFat = source.DefaultFoodValue.GetFat();
			dest.FoodValueProtein = source.DefaultFoodValue.GetProtein();
			dest.FoodValueCarbohydrate = source.DefaultFoodValue.GetCarbohydrate();
			dest.FoodValueCaloricity = source.DefaultFoodValue.Caloricity;
			dest.Price = Services.PriceList.GetPrice(source, null, null);
			dest.CanSetOpenPrice = source.CalculateCanSetOpenPrice();
			// A null course falls back to OrderItemCourse.Default; a set value is cast straight
			// across, so the two enums must share numeric values.
			dest.DefaultCourse = (OrderItemCourse?)source.DefaultCourse ?? OrderItemCourse.Default;
			dest.Type = source.Type.ToApiProductType(source);
			dest.Category = CreateFrom(source.Category);
			dest.IsActive = !source.Deleted;
			dest.MenuIndex = source.Position;
			dest.Number = source.Num;
			// A zero span means no expiration and becomes null; for example 00:30 stays 00:30,
			// while 00:00 gives null.
			dest.ExpirationTime = source.ExpirationTime != TimeSpan.Zero
				? source.ExpirationTime
				: null;
			dest.Scale = CreateFrom(source.Scale);
			dest.Template = CreateFrom(source.ModifierSchema);
			// TaxPercent is null when the price list returns no tax category.
			dest.TaxPercent = Services.PriceList.GetTaxCategory(source, null, null, null)?.VatPercent;
			// A product without a measuring unit gets an empty name, not null.
			dest.MeasuringUnitName = source.MeasuringUnit == null
				? string.Empty
				: source.MeasuringUnit.Name;
			dest.RateSchedule = source.RateSchedule.ToApi(this);
			dest.BackgroundColor = source.Color?.ToSystemColor();
			dest.FastCode = source.FastCode;
			dest.FontColor = source.FontColor?.ToSystemColor();
			// Only records whether an image Id is present; the image itself is not loaded here.
			dest.HasMenuImage = source.ImageId != null;
			dest.ImmediateCookingStart = source.PrintOnAdd;
			// Each barcode goes through the uncached BarcodeContainer overload, so every product
			// projection builds new barcode objects.
			dest.BarcodeContainers = source.Barcodes.Select(item => CreateFrom(item)).ToList();
			return dest;
		}

		internal IBarcodeContainer CreateFrom(CashServices.Data.BarcodeContainer source)
		{
			if (source == null)
			{
				return null;
			}
			// Not cached: each call yields a new object even for the same source.
			return new BarcodeContainer
			{
				Barcode = source.Barcode,
				Container = CreateFrom(source.Container)
			};
		}

		internal IContainer CreateFrom(CashServices.Data.IContainer source)
		{
			if (source == null)
			{
				return null;
			}
			// Only the name is carried over; a new Container is built on every call.
			return new Container
			{
				Name = source.Name
			};
		}

		internal IProductGroup CreateFrom(CashServices.Data.IProductGroup source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity productGroup;
			if(cache.TryGetValue(source.Id, out productGroup))
			{
				return (IProductGroup)productGroup;
			}
			// Groups use the same register-then-fill order as products, so a group reached from
			// several modifiers resolves to one instance.
			var dest = new ProductGroup(source.Id);
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			dest.MenuIndex = source.Position;
			dest.Number = source.Num;
			dest.BackgroundColor = source.Color?.ToSystemColor();
			dest.FontColor = source.FontColor?.ToSystemColor();
			dest.HasMenuImage = source.ImageId != null;
			return dest;
		}

		internal IProductCategory CreateFrom(CashServices.Data.IProductCategory source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity productCategory;
			if(cache.TryGetValue(source.Id, out productCategory))
			{
				return (IProductCategory)productCategory;
			}
			// Categories reached from many products share one instance through the cache.
			var dest = new ProductCategory(source.Id);
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			return dest;
		}

		internal IProductScale CreateFrom(CashServices.Data.IProductScale source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity productScale;
			if(cache.TryGetValue(source.Id, out productScale))
				return (IProductScale)productScale;
			// The scale is registered before its default size is projected, so a path from the
			// size back to this scale finds it in the cache.
			var dest = new ProductScale(source.Id);
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			dest.DefaultSize = CreateFrom(source.DefaultSize);

			return dest;
		}

		internal IProductSize CreateFrom(CashServices.Data.IProductSize source)
		{
			if (source == null)
			{
				return null;
			}
			Api.Data.Entity productSize;
			if (cache.TryGetValue(source.Id, out productSize))
			{
				return (IProductSize) productSize;
			}
			// MenuIndex comes from the size's Index rather than a Position field.
			var dest = new ProductSize(source.Id);
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			dest.KitchenName = source.KitchenName;
			dest.MenuIndex = source.Index;

			return dest;
		}

		internal ICompoundItemTemplate CreateFrom(CashServices.Data.IModifierSchema source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity compoundItemTemplate;
			if(cache.TryGetValue(source.Id, out compoundItemTemplate))
			{
				return (ICompoundItemTemplate)compoundItemTemplate;
			}
			// The template's scale goes through the cached scale overload, so a product and its
			// template share one scale instance when they point at the same Id.
			var dest = new CompoundItemTemplate(source.Id);
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			dest.AllowProductsCombining = source.IsSplittable;
			dest.Scale = CreateFrom(source.Scale);
			return dest;
		}

		internal ITemplatedModifierParams CreateFrom(CashServices.Data.IModifierSchemaAddition source)
		{
			if(source == null)
			{
				return null;
			}
			// Product and group go through the cached overloads; the four amounts are copied
			// unchanged.
			return new TemplatedModifierParams
			{
				Product = CreateFrom(source.Product),
				ProductGroup = CreateFrom(source.ProductGroup),
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount
			};
		}

		internal ISimpleModifier CreateFrom(CashServices.Data.ISimpleChoiceBinding source)
		{
			if(source == null)
			{
				return null;
			}
			// AmountIndependentOfParentAmount is read straight from source.Product, so a binding
			// whose product is null throws a NullReferenceException here rather than returning a
			// modifier with no product.
			return new SimpleModifier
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

		internal IGroupModifier CreateFrom(CashServices.Data.IGroupChoiceBinding source, CashServices.Data.IClientPriceCategory priceCategory)
		{
			if(source == null)
			{
				return null;
			}
			// Child bindings are fetched from the products service with only the given price
			// category set, and each is projected through the CreateFrom overload matching its
			// type. The group modifier itself is not cached, so the list is rebuilt on every call.
			return new GroupModifier
			{
				ProductGroup = CreateFrom(source.ProductGroup),
				Items = Services.Products.GetChildBindings(source, null, priceCategory, null, false).Select(item => CreateFrom(item)).ToList(),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank
			};
		}

		internal IChildModifier CreateFrom(CashServices.Data.IChildChoiceBinding source)
		{
			if(source == null)
			{
				return null;
			}
			// As with simple modifiers, source.Product must be non-null before the initializer
			// runs.
			return new ChildModifier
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

		internal IRemovalType CreateFrom(CashServices.Data.IRemovalType source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity removalType;
			if(cache.TryGetValue(source.Id, out removalType))
			{
				return (IRemovalType)removalType;
			}
			// Removal types are cached, so deletion methods pointing at the same type share one
			// instance.
			var dest = new RemovalType(source.Id);
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			dest.WriteoffType = source.WriteoffType.ToApiWriteoffType();
			dest.CommentRequired = source.ReasonRequired;
			return dest;
		}

		internal IDeletionMethod CreateFrom(CashServices.Data.IOrderDeletionMethod source)
		{
			if(source == null)
			{
				return null;
			}
			// The Id is copied, but the object is not cached; each call returns a new
			// DeletionMethod.
			return new DeletionMethod
			{
				Id = source.Id,
				RemovalType = CreateFrom(source.RemovalType),
				Comment = source.Comment
			};
		}

		internal IOrderCookingItemComment CreateFrom(CashServices.Data.IProductOrderItemComment source)
		{
			if(source == null)
			{
				return null;
			}
			// Deleted comments are kept and flagged rather than filtered out.
			return new OrderCookingItemComment
			{
				Comment = source.Comment,
				Deleted = source.Deleted
			};
		}

		internal IOrderGuestItem CreateFrom(CashServices.Data.IBaseOrderGuest source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity orderGuest;
			if(cache.TryGetValue(source.Id, out orderGuest))
			{
				return (IOrderGuestItem)orderGuest;
			}
			// Rank is taken from the guest's OrderRank.
			var dest = new OrderGuestItem(source.Id);
			cache.Add(dest.Id, dest);

			dest.Name = source.Name;
			dest.Rank = source.OrderRank;
			return dest;
		}

		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCombo CreateFrom(CashServices.Data.Orders.IOrderCombo source)
		{
			if(source == null)
			{
				return null;
			}
			Api.Data.Entity orderCombo;
			if(cache.TryGetValue(source.Id, out orderCombo))
			{
				return (IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCombo)orderCombo;
			}
			var dest = new OrderCombo(source.Id);
			cache.Add(dest.Id, dest);
			// Fields are filled after registration, like the other cached entities.
			dest.SourceActionId = source.SourceActionId;
			dest.ProgramId = source.ProgramId;
			dest.Name = source.Name;
			dest.Amount = source.Amount;
			dest.Price = source.Price;
			dest.GuestId = source.GuestId;
			// Keys are re-keyed by GroupId; ToDictionary throws ArgumentException if two source
			// keys share a GroupId.
			dest.OrderRootItemsByGroups = source.OrderRootItemsByGroups.ToDictionary(k => k.Key.GroupId, v => v.Value);
			return dest;
		}

		internal IBraratroCard51OrderInfo CreateFrom(CashServices.Data.Orders.ICard51OrderInfo source)
		{
			if (source == null)
			{
				return null;
			}

			// Only the first coupon's number is kept, and it is null when there are no coupons;
			// for two coupons A and B, Coupon becomes A.
			return new BraratroCard51OrderInfo
			{
				Coupon = source.Coupons.FirstOrDefault()?.Number,
				AppliedManualConditions = source.AppliedManualConditions,
				HasFixedDiscounts = source.HasFixedDiscounts,
				DynamicDiscounts = source.DynamicDiscounts,
			};
		}
	}
}
