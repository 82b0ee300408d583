/*
 * Converts cash-server data objects into version 9 API objects, with one CreateFrom overload per
 * source type, and each overload returns null for a null source. Overloads for identified entities
 * share the Projector's cache, which is keyed by source Id. They return the cached instance when
 * there is one; otherwise they construct the API object, register it, and only then fill its
 * properties. Nested calls for categories, scales, sizes, tags and removal types therefore reuse
 * one instance per Id. Value-like results such as containers, modifiers, comments and coupon data
 * are built fresh on every call. Product and group-modifier mapping also query Services for
 * prices, tax categories and child bindings.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9.Data.Assortment;
using IxteMex.Api.V9.Data.Orders;

namespace IxteMex.Api.V9.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Builds a new settings object on each call, copying only the server URI. It is not cached
		/// because it has no Id.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Organization.ITransportSettings CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ITransportSettings source)
		{
			if (source == null)
			{
				return null;
			}

			return new IxteMex.Api.V9.Data.Organization.TransportSettings
			{
				ServerUri = source.ServerUri
			};
		}

		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProduct source)
		{
			// Maps a product together with its whole graph of related objects. The cache lookup
			// returns an already projected product cast to the product interface. The cast
			// succeeds only if the entity cached under this Id is a product.
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct)entity;
			}
			// The product is added to the cache before any property is filled. Nested CreateFrom
			// calls below that reach the same product Id then get this instance back instead of
			// building it again.
			IxteMex.Api.V9.Data.Assortment.Product product = new IxteMex.Api.V9.Data.Assortment.Product(source.Id);
			cache.Add(product.Id, product);
			product.Name = source.Name;
			product.FullName = source.FullName;
			product.Description = source.Description;
			product.ForeignName = source.FullNameEnglish;
			product.DescriptionForeign = source.DescriptionEnglish;
			product.KitchenName = source.KitchenName;
			product.FoodValue = source.DefaultFoodValue.ToApiFoodValue();
			// The price is read from the price list with every optional argument null, so it is a
			// context-free price for the product alone.
			product.Price = Services.PriceList.GetPrice(source, null, null, null, null);
			product.CanSetOpenPrice = source.CalculateCanSetOpenPrice();
			int? defaultCourse = source.DefaultCourse;
			// A missing course stays empty here; otherwise the integer is cast straight to the
			// enum with no range check.
			IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse? course = defaultCourse.HasValue ? new IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse?((IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)defaultCourse.GetValueOrDefault()) : new IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse?();
			// A product without a default course gets the sentinel (OrderItemCourse)(-1). For
			// example, DefaultCourse null gives -1, while DefaultCourse 2 gives
			// (OrderItemCourse)2.
			product.DefaultCourse = course.GetValueOrDefault((IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)(-1));
			product.Type = source.Type.ToApiProductType(source);
			// Category and item category go through the cached overloads, so products that share a
			// category share one API object.
			product.Category = this.CreateFrom(source.Category);
			product.ItemCategory = this.CreateFrom(source.ItemCategory);
			product.IsActive = !source.Deleted;
			product.MenuIndex = source.Position;
			product.Number = source.Num;
			TimeSpan value = source.ExpirationTime;
			// A zero expiration time is treated as "not set" and becomes null; any non-zero span,
			// such as 30 minutes, is kept as given.
			product.ExpirationTime = ((value != TimeSpan.Zero) ? new TimeSpan?(value) : default(TimeSpan?));
			product.Scale = this.CreateFrom(source.Scale);
			product.Template = this.CreateFrom(source.ModifierSchema);
			product.MeasuringUnit = this.CreateFrom(source.MeasuringUnit);
			product.RateSchedule = source.RateSchedule.ToApi(this);
			Brarovo.CashServer.Services.Data.RgbColor? color = source.Color;
			// A missing background colour stays null; a present one is converted with ToApiColor.
			product.BackgroundColor = ((color != null) ? new IxteMexApiV9::IxteMex.Api.Data.View.Color?(color.GetValueOrDefault().ToApiColor()) : default(IxteMexApiV9::IxteMex.Api.Data.View.Color?));
			product.FastCode = source.FastCode;
			color = source.FontColor;
			product.FontColor = ((color != null) ? new IxteMexApiV9::IxteMex.Api.Data.View.Color?(color.GetValueOrDefault().ToApiColor()) : default(IxteMexApiV9::IxteMex.Api.Data.View.Color?));
			// The flag depends only on whether an image Id exists; image data is not loaded here.
			product.HasMenuImage = (source.ImageId != null);
			product.ImmediateCookingStart = source.PrintOnAdd;
			// The call goes through the type name, so each barcode is handled by a static
			// CreateFrom overload. The results are collected eagerly into a list of the concrete
			// BarcodeContainer type in source order.
			product.BarcodeContainers = (from s in source.Barcodes
			select Projector.CreateFrom(s)).ToList<BarcodeContainer>();
			// The tax category is also looked up without the optional context, then mapped by the
			// matching CreateFrom overload.
			product.TaxCategory = this.CreateFrom(Services.PriceList.GetTaxCategory(source, null, null, null));
			product.OuterEconomicActivityNomenclatureCode = this.CreateFrom(source.OuterEconomicActivityNomenclatureCode);
			product.UseBalanceForSell = source.UseBalanceForSell;
			// Tags are mapped in source order through the cached tag overload; tags with the same
			// Id yield the same instance.
			product.ProductTags = (from s in source.ProductTags
			select this.CreateFrom(s)).ToList<IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTag>();
			product.UzFiscalCode = source.UzFiscalCode;
			product.CookingPlaceType = this.CreateFrom(source.CookingPlaceType);
			// Each package container becomes a new Container value. A null element becomes a null
			// entry rather than being skipped.
			product.PackageContainers = (from s in source.Containers
			select this.CreateFrom(s)).ToList<IxteMexApiV9::IxteMex.Api.Data.Assortment.IContainer>();
			return product;
		}

		/// <summary>
		/// Barcode entries are not cached. Each call builds a new object whose container is mapped
		/// by the container overload.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IBarcodeContainer CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.BarcodeContainer source)
		{
			if (source == null)
			{
				return null;
			}
			return new BarcodeContainer
			{
				Barcode = source.Barcode,
				Container = this.CreateFrom(source.Container)
			};
		}

		/// <summary>
		/// Containers carry no Id, so each call copies the name and amount into a fresh object.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IContainer CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IContainer source)
		{
			if (source == null)
			{
				return null;
			}
			return new Container
			{
				Name = source.Name,
				Amount = source.Amount
			};
		}

		/// <summary>
		/// Product groups are cached by Id like products. Only display data is copied: position,
		/// number, colours, image presence and fast code.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductGroup source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup)entity;
			}
			IxteMex.Api.V9.Data.Assortment.ProductGroup productGroup = new IxteMex.Api.V9.Data.Assortment.ProductGroup(source.Id);
			cache.Add(productGroup.Id, productGroup);
			productGroup.Name = source.Name;
			productGroup.MenuIndex = source.Position;
			productGroup.Number = source.Num;
			Brarovo.CashServer.Services.Data.RgbColor? color = source.Color;
			productGroup.BackgroundColor = ((color != null) ? new IxteMexApiV9::IxteMex.Api.Data.View.Color?(color.GetValueOrDefault().ToApiColor()) : default(IxteMexApiV9::IxteMex.Api.Data.View.Color?));
			color = source.FontColor;
			productGroup.FontColor = ((color != null) ? new IxteMexApiV9::IxteMex.Api.Data.View.Color?(color.GetValueOrDefault().ToApiColor()) : default(IxteMexApiV9::IxteMex.Api.Data.View.Color?));
			productGroup.HasMenuImage = (source.ImageId != null);
			productGroup.FastCode = source.FastCode;
			return productGroup;
		}

		/// <summary>
		/// Cached by Id; only the name is copied.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductCategory CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductCategory source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductCategory)entity;
			}
			IxteMex.Api.V9.Data.Assortment.ProductCategory productCategory = new IxteMex.Api.V9.Data.Assortment.ProductCategory(source.Id);
			cache.Add(productCategory.Id, productCategory);
			productCategory.Name = source.Name;
			return productCategory;
		}

		/// <summary>
		/// Cached by Id; only the code is copied.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductItemCategory CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductItemCategory source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductItemCategory)entity;
			}
			IxteMex.Api.V9.Data.Assortment.ProductItemCategory productItemCategory = new IxteMex.Api.V9.Data.Assortment.ProductItemCategory(source.Id);
			cache.Add(productItemCategory.Id, productItemCategory);
			productItemCategory.Code = source.Code;
			return productItemCategory;
		}

		/// <summary>
		/// The scale is cached before its default size is mapped, so a repeated scale Id returns
		/// the same object along with its default size.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductScale CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductScale source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductScale)entity;
			}
			IxteMex.Api.V9.Data.Assortment.ProductScale productScale = new IxteMex.Api.V9.Data.Assortment.ProductScale(source.Id);
			cache.Add(productScale.Id, productScale);
			productScale.Name = source.Name;
			productScale.DefaultSize = this.CreateFrom(source.DefaultSize);
			return productScale;
		}

		/// <summary>
		/// Cached by Id; copies the full name, short name and code.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IMeasuringUnit CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IMeasuringUnit source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IMeasuringUnit)entity;
			}
			IxteMex.Api.V9.Data.Assortment.MeasuringUnit measuringUnit = new IxteMex.Api.V9.Data.Assortment.MeasuringUnit(source.Id);
			cache.Add(measuringUnit.Id, measuringUnit);
			measuringUnit.FullName = source.FullName;
			measuringUnit.Name = source.Name;
			measuringUnit.Code = source.Code;
			return measuringUnit;
		}

		/// <summary>
		/// The source Index becomes MenuIndex in the API object.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductSize source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize)entity;
			}
			IxteMex.Api.V9.Data.Assortment.ProductSize productSize = new IxteMex.Api.V9.Data.Assortment.ProductSize(source.Id);
			cache.Add(productSize.Id, productSize);
			productSize.Name = source.Name;
			productSize.KitchenName = source.KitchenName;
			productSize.MenuIndex = source.Index;
			return productSize;
		}

		/// <summary>
		/// The tag's Name is exposed as Value, and its group is mapped through the cached group
		/// overload. Tags in one group therefore point to a single group instance.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTag CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductTag source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTag)entity;
			}
			IxteMex.Api.V9.Data.Assortment.ProductTag productTag = new IxteMex.Api.V9.Data.Assortment.ProductTag(source.Id);
			cache.Add(productTag.Id, productTag);
			productTag.Value = source.Name;
			productTag.Group = this.CreateFrom(source.ProductTagGroup);
			return productTag;
		}

		/// <summary>
		/// Cached by Id; only the name is copied.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTagGroup CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductTagGroup source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTagGroup)entity;
			}
			IxteMex.Api.V9.Data.Assortment.ProductTagGroup productTagGroup = new IxteMex.Api.V9.Data.Assortment.ProductTagGroup(source.Id);
			cache.Add(productTagGroup.Id, productTagGroup);
			productTagGroup.Name = source.Name;
			return productTagGroup;
		}

		/// <summary>
		/// Modifier schemas become compound item templates. IsSplittable is exposed as
		/// AllowProductsCombining, and the scale is mapped through the cached scale overload.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.ICompoundItemTemplate CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IModifierSchema source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Assortment.ICompoundItemTemplate)entity;
			}
			IxteMex.Api.V9.Data.Assortment.CompoundItemTemplate compoundItemTemplate = new IxteMex.Api.V9.Data.Assortment.CompoundItemTemplate(source.Id);
			cache.Add(compoundItemTemplate.Id, compoundItemTemplate);
			compoundItemTemplate.Name = source.Name;
			compoundItemTemplate.AllowProductsCombining = source.IsSplittable;
			compoundItemTemplate.Scale = this.CreateFrom(source.Scale);
			return compoundItemTemplate;
		}

		/// <summary>
		/// Built fresh each time. Product and group resolve through the cached overloads, and
		/// either may come back null if absent in the source. The amount limits are copied
		/// unchanged.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.ITemplatedModifierParams CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IModifierSchemaAddition source)
		{
			if (source == null)
			{
				return null;
			}
			return new TemplatedModifierParams
			{
				Product = this.CreateFrom(source.Product),
				ProductGroup = this.CreateFrom(source.ProductGroup),
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount
			};
		}

		/// <summary>
		/// The product's AmountIndependentOfParentAmount flag is read directly from source.Product,
		/// so the binding is expected to carry a product. Rank becomes MenuIndex.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.ISimpleModifier CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ISimpleChoiceBinding source)
		{
			if (source == null)
			{
				return null;
			}
			return new SimpleModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = this.CreateFrom(source.Product),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank
			};
		}

		/// <summary>
		/// Only priceCategory is passed through to GetChildBindings; its other options are null or
		/// false. Each returned child binding is mapped by the child-modifier overload into an
		/// eagerly built list. The group itself resolves through the cached group overload.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IGroupModifier CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IGroupChoiceBinding source, [CanBeNull] Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
		{
			if (source == null)
			{
				return null;
			}
			return new GroupModifier
			{
				ProductGroup = this.CreateFrom(source.ProductGroup),
				Items = (from s in Services.Products.GetChildBindings(source, null, priceCategory, null, false)
				select this.CreateFrom(s)).ToList<IxteMexApiV9::IxteMex.Api.Data.Assortment.IChildModifier>(),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				MenuIndex = source.Rank
			};
		}

		/// <summary>
		/// The flag is read directly from source.Product, as for simple modifiers.
		/// HideIfDefaultAmount is copied here, while no MenuIndex is set.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Assortment.IChildModifier CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IChildChoiceBinding source)
		{
			if (source == null)
			{
				return null;
			}
			return new ChildModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = this.CreateFrom(source.Product),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount
			};
		}

		/// <summary>
		/// Cached by Id. The write-off type is converted with ToApiWriteoffType, and ReasonRequired
		/// is exposed as CommentRequired.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IRemovalType source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType)entity;
			}
			IxteMex.Api.V9.Data.Orders.RemovalType removalType = new IxteMex.Api.V9.Data.Orders.RemovalType(source.Id);
			cache.Add(removalType.Id, removalType);
			removalType.Name = source.Name;
			removalType.WriteoffType = source.WriteoffType.ToApiWriteoffType();
			removalType.CommentRequired = source.ReasonRequired;
			return removalType;
		}

		/// <summary>
		/// Deletion methods are not cached even though they carry an Id: the Id is copied into a
		/// new object on each call. The removal type still comes from the cached overload.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IDeletionMethod CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IOrderDeletionMethod source)
		{
			if (source == null)
			{
				return null;
			}
			return new DeletionMethod
			{
				Id = source.Id,
				RemovalType = this.CreateFrom(source.RemovalType),
				Comment = source.Comment
			};
		}

		/// <summary>
		/// Copies the comment text and its deleted flag into a new object.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItemComment CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IProductOrderItemComment source)
		{
			if (source == null)
			{
				return null;
			}
			return new OrderCookingItemComment
			{
				Comment = source.Comment,
				Deleted = source.Deleted
			};
		}

		/// <summary>
		/// Guests are cached by Id, so items that refer to the same guest share one API object.
		/// OrderRank becomes Rank.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderGuestItem CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IBaseOrderGuest source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderGuestItem)entity;
			}
			IxteMex.Api.V9.Data.Orders.OrderGuestItem orderGuestItem = new IxteMex.Api.V9.Data.Orders.OrderGuestItem(source.Id);
			cache.Add(orderGuestItem.Id, orderGuestItem);
			orderGuestItem.Name = source.Name;
			orderGuestItem.Rank = source.OrderRank;
			return orderGuestItem;
		}

		/// <summary>
		/// Combos are cached by Id. The combo's size is mapped after registration through the
		/// cached size overload.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCombo CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Orders.IOrderCombo source)
		{
			IxteMex.Api.Data.Entity entity;
			if (source == null)
			{
				return null;
			}
			if (cache.TryGetValue(source.Id, out entity))
			{
				return (IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCombo)entity;
			}
			IxteMex.Api.V9.Data.Orders.OrderCombo orderCombo = new IxteMex.Api.V9.Data.Orders.OrderCombo(source.Id);
			cache.Add(orderCombo.Id, orderCombo);
			orderCombo.SourceActionId = source.SourceActionId;
			orderCombo.ProgramId = source.ProgramId;
			orderCombo.Name = source.Name;
			orderCombo.Amount = source.Amount;
			orderCombo.Price = source.Price;
			orderCombo.GuestId = source.GuestId;
			// Each source group key is rebuilt as the API's ComboGroupIdAndName from its GroupId
			// and GroupName, and the mapped Guid stays as the value. ToDictionary throws if two
			// rebuilt keys compare equal.
			orderCombo.OrderRootItemsByGroups = source.OrderRootItemsByGroups.ToDictionary((KeyValuePair<Brarovo.CashServer.Services.Data.Orders.ComboGroupIdAndName, Guid> k) => new IxteMexApiV9::IxteMex.Api.Data.Orders.ComboGroupIdAndName(k.Key.GroupId, k.Key.GroupName), (KeyValuePair<Brarovo.CashServer.Services.Data.Orders.ComboGroupIdAndName, Guid> v) => v.Value);
			orderCombo.Size = this.CreateFrom(source.Size);
			return orderCombo;
		}

		/// <summary>
		/// Copies series, number and applied flag into a new coupon object.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IBraratroCard51CouponInfo CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Orders.ICard51CouponInfo source)
		{
			if (source == null)
			{
				return null;
			}

			return new BraratroCard51CouponInfo
			{
				Series = source.Series,
				Number = source.Number,
				Applied = source.Applied,
			};
		}

		/// <summary>
		/// The explicit type arguments on Select pick the coupon overload for the method group.
		/// Coupons become an eagerly built list; the manual conditions and dynamic discounts are
		/// assigned from the source as they are.
		/// </summary>
		[CanBeNull]
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IBraratroCard51OrderInfo CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Orders.ICard51OrderInfo source)
		{
			if (source == null)
			{
				return null;
			}

			return new BraratroCard51OrderInfo
			{
				Coupons = source.Coupons.Select<Brarovo.CashServer.Services.Data.Orders.ICard51CouponInfo, IxteMexApiV9::IxteMex.Api.Data.Orders.IBraratroCard51CouponInfo>(CreateFrom).ToList(),
				AppliedManualConditions = source.AppliedManualConditions,
				HasFixedDiscounts = source.HasFixedDiscounts,
				DynamicDiscounts = source.DynamicDiscounts
			};
		}
	}
}
