/*
 * Converts cash-server domain objects into the V6 API's remote objects through a set of CreateFrom
 * overloads. Each overload returns null for a null source. Objects that carry an Id are stored in
 * one per-instance dictionary keyed by that Id, so repeated or nested projections of the same
 * source return the same remote object. Settings-style objects have no Id and are built fresh on
 * every call. Order projections go through three lazily created caches: builder to order entity,
 * order to prices, and order to discounts, where the discounts are computed from the cached
 * prices.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Organization;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMex.Api.V6.Data.Security;
using IxteMex.Api.V6.Extensions;
using IxteMex.Common.Ui.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using IDeliveryOrder = IxteMexApiV6::IxteMex.Api.Data.Orders.IDeliveryOrder;
using Entity = IxteMex.Api.Data.Entity;
using User = IxteMex.Api.V6.Data.Security.User;
using Table = IxteMex.Api.V6.Data.Organization.Sections.Table;
using RestaurantSection = IxteMex.Api.V6.Data.Organization.Sections.RestaurantSection;
using DeliverySettings = IxteMex.Api.V6.Data.Organization.DeliverySettings;
using Conception = IxteMex.Api.V6.Data.Organization.Conception;
using PointOfSale = IxteMex.Api.V6.Data.Organization.PointOfSale;
using OrderType = IxteMex.Api.V6.Data.Organization.OrderType;
using Product = IxteMex.Api.V6.Data.Assortment.Product;
using ProductGroup = IxteMex.Api.V6.Data.Assortment.ProductGroup;
using ProductCategory = IxteMex.Api.V6.Data.Assortment.ProductCategory;
using ProductScale = IxteMex.Api.V6.Data.Assortment.ProductScale;
using ProductSize = IxteMex.Api.V6.Data.Assortment.ProductSize;

namespace IxteMex.Api.V6.Data
{
	/// <summary>
	/// Projector from server entities to remote entities.
	/// </summary>
	internal sealed partial class Projector
	{
		/// <summary>
		/// Reads ServiceFactory.Instance on every access instead of storing it, so each service
		/// call goes through whatever instance is current at that moment.
		/// </summary>
		private static IServiceFactory Services { get { return ServiceFactory.Instance; } }

		/// <summary>
		/// Кэш <see cref="IBaseOrderBuilder"/>.
		/// </summary>
		internal Cache<IBaseOrderBuilder, IBaseOrderEntity> Orders
		{
			// The cache is created on the first read of Orders. Its delegate ToBaseOrder turns a
			// builder into the order entity, which the item overloads then use as the key for the
			// price and discount caches.
			get { return ordersCache ?? (ordersCache = new Cache<IBaseOrderBuilder, IBaseOrderEntity>(o => o.ToBaseOrder())); }
		}
		private Cache<IBaseOrderBuilder, IBaseOrderEntity> ordersCache;

		/// <summary>
		/// Кэш <see cref="IBaseOrderEntity.Prices"/>.
		/// </summary>
		internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices
		{
			get
			{ 
				// Prices for an order come from the price list service. The discounts cache reads
				// this cache for the same order, so asking for an order's discounts also fills in
				// its prices.
				return ordersPricesCache ?? (ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>(
					o =>
						Services.PriceList.CalculateOrGetFixedPriceInfos(o)));
			}
		}
		private Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;

		/// <summary>
		/// Кэш <see cref="IBaseOrderEntity.Discounts"/>.
		/// </summary>
		internal Cache<IBaseOrderEntity, IAppliedDiscountItem[]> OrdersDiscounts
		{
			get
			{
				// Passing OrdersPrices[o] means discounts are computed against the same price
				// object that the prices cache hands out. ToArray stores a materialized array, so
				// later readers do not enumerate the service's sequence again.
				return ordersDiscountsCache ?? (ordersDiscountsCache =
					new Cache<IBaseOrderEntity, IAppliedDiscountItem[]>(
						o =>
							Services.Discounts.ApplyOrGetFixedDiscounts(o, OrdersPrices[o]).ToArray()));
			}
		}
		private Cache<IBaseOrderEntity, IAppliedDiscountItem[]> ordersDiscountsCache;

		/// <summary>
		/// Cache of entities.
		/// </summary>
		private readonly Dictionary<Guid, Entity> cache = new Dictionary<Guid, Entity>();

		/// <summary>
		/// Creates <see cref="IOrder"/> from <see cref="IBaseOrderEntity"/>.
		/// </summary>
		internal IOrder CreateFrom(IBaseOrderEntity order)
		{
			// A null order yields null rather than an exception, in line with the other overloads'
			// null handling.
			if (order == null)
			{
				return null;
			}
			// Forwards to the overload that takes the order together with its prices and
			// discounts. Both come from the order caches, so every projection involving this order
			// sees the same price and discount data.
			return this.CreateFrom(order, OrdersPrices[order], OrdersDiscounts[order]);
		}

		/// <summary>
		/// Creates <see cref="IOrderCookingItem"/> from <see cref="ICookingOrderItem"/>.
		/// </summary>
		internal IOrderCookingItem CreateFrom(ICookingOrderItem item, IBaseOrderBuilder order)
		{
			// The item is checked before the order. A call with both arguments null therefore
			// returns null, while a real item with a null order throws.
			if (item == null)
			{
				return null;
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// The builder is first turned into its order entity. That entity, not the builder, is
			// the key for the price and discount lookups that follow.
			var frontOrder = Orders[order];
			return this.CreateFrom(item, frontOrder, OrdersPrices[frontOrder], OrdersDiscounts[frontOrder]);
		}

		/// <summary>
		/// Creates <see cref="IOrderCompoundItemComponent"/> from <see cref="ICompoundItemComponent"/>.
		/// </summary>
		internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent component, IBaseOrderBuilder order)
		{
			if (component == null)
			{
				return null;
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// Same pattern as the cooking item overload: convert the builder through Orders, then
			// key prices and discounts on the resulting entity.
			var frontOrder = Orders[order];
			return this.CreateFrom(component, frontOrder, OrdersPrices[frontOrder], OrdersDiscounts[frontOrder]);
		}

		/// <summary>
		/// Creates <see cref="IOrderModifierItem"/> from <see cref="IChoiceBindingEntry"/>.
		/// </summary>
		internal IOrderModifierItem CreateFrom(IChoiceBindingEntry modifier, IBaseOrderBuilder order)
		{
			if (modifier == null)
			{
				return null;
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// A modifier is projected against the whole order's prices and discounts, resolved
			// through the same three caches as the other item kinds.
			var frontOrder = Orders[order];
			return this.CreateFrom(modifier, frontOrder, OrdersPrices[frontOrder], OrdersDiscounts[frontOrder]);
		}

		/// <summary>
		/// Creates <see cref="IOrderServiceItem"/> from <see cref="ITimePayServiceOrderItem"/>.
		/// </summary>
		internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem serviceItem, IBaseOrderBuilder order)
		{
			if (serviceItem == null)
			{
				return null;
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// A service item follows the same route: builder to order entity, then that entity's
			// cached prices and discounts.
			var frontOrder = Orders[order];
			return this.CreateFrom(serviceItem, frontOrder, OrdersPrices[frontOrder], OrdersDiscounts[frontOrder]);
		}

		/// <summary>
		/// Creates <see cref="IDeliveryOrder"/> from <see cref="IDeliveryOrderEntity"/>.
		/// </summary>
		internal IDeliveryOrder CreateFrom(IDeliveryOrderEntity order)
		{
			if (order == null)
			{
				return null;
			}
			// The delivery order uses the same price and discount caches as a plain order, keyed
			// on the delivery entity itself.
			return this.CreateFrom(order, OrdersPrices[order], OrdersDiscounts[order]);
		}

		/// <summary>
		/// Creates <see cref="IUser"/> from <see cref="Brarovo.CashServer.Services.Data.IUser"/>.
		/// </summary>
		internal IUser CreateFrom(Brarovo.CashServer.Services.Data.IUser source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			// All Id-bearing kinds share this dictionary, so Ids must be unique across kinds. If a
			// cached object of another type had the same Id, the cast below would throw
			// InvalidCastException.
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IUser)cachedValue;
			}
			var result = new User(source.Id);
			// The result is registered before its properties are filled. A nested projection that
			// comes back to this Id then gets this same object instead of recursing. Later calls
			// return it with the values captured on first projection.
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			// Session state is asked of the user service only when the user is first projected. A
			// later CreateFrom for the same Id returns the cached value unchanged.
			result.IsSessionOpen = Services.Users.HasPersonalSession(source);
			result.CellPhone = source.CellPhone;
			result.Card = source.Card;
			return result;
		}

		/// <summary>
		/// Creates <see cref="ITable"/> from <see cref="Brarovo.CashServer.Services.Data.ITable"/>.
		/// </summary>
		internal ITable CreateFrom(Brarovo.CashServer.Services.Data.ITable source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (ITable)cachedValue;
			}
			var result = new Table(source.Id);
			this.cache.Add(result.Id, result);
			result.Number = source.Num;
			return result;
		}

		/// <summary>
		/// Creates <see cref="IRestaurantSection"/> from <see cref="Brarovo.CashServer.Services.Data.IRestaurantSection"/>.
		/// </summary>
		internal IRestaurantSection CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantSection source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IRestaurantSection) cachedValue;
			}
			var result = new RestaurantSection(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			// Each table goes through CreateFrom(ITable), so a table reached from here is the same
			// object as one reached from a schema or directly. The list is built eagerly from
			// source.Tables.
			result.Tables = source.Tables.Select(item => this.CreateFrom(item)).ToList();
			result.OrderItemCommentsEnabled = source.OrderItemCommentEnabled;
			result.OrderItemsGroupingEnabled = source.MixEnabled;
			result.KitchenCoursesEnabled = source.ShowCourses;
			// The default order type goes through the Id cache, so sections that share an order
			// type share one remote object. A missing type stays null.
			result.DefaultOrderType = CreateFrom(source.DefaultOrderType);
			return result;
		}

		/// <summary>
		/// Creates <see cref="ISectionSchema"/> from <see cref="Brarovo.CashServer.Services.Data.IRestaurantSectionSchema"/>.
		/// </summary>
		internal ISectionSchema CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantSectionSchema source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (ISectionSchema)cachedValue;
			}
			var result = new SectionSchema(source.Id);
			this.cache.Add(result.Id, result);
			result.Width = source.Width;
			result.Height = source.Height;
			// The element lists come from extension methods on source.Objects. Only the table
			// conversion receives this projector, so tables on a schema resolve to the same Table
			// objects used by sections.
			result.MarkElements = source.Objects.MarkElementsToApiMarkElements();
			result.ImageElements = source.Objects.ImageElementsToApiImageElements();
			result.TableElements = source.Objects.TableElementsToApiTableElements(this);
			result.RectangleElements = source.Objects.ItemElementsToApiRectangleElements();
			result.EllipseElements = source.Objects.ItemElementsToApiEllipseElements();
			return result;
		}

		/// <summary>
		/// Creates <see cref="ITerminalsGroup"/> from <see cref="Brarovo.CashServer.Services.Data.IGroup"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal ITerminalsGroup CreateFrom(Brarovo.CashServer.Services.Data.IGroup source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (ITerminalsGroup)cachedValue;
			}
			var result = new TerminalsGroup(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			result.ServicePrintOvaldeNexit = source.ServicePrintOvaldeNexit;
			result.AskCashierForMultiCashRegisterPayment = source.AskCashierForMultiCashRegisterPayment;
			// The null-conditional chain turns a missing default table or a missing section into a
			// null argument for CreateFrom, instead of throwing.
			result.PriceCategory = this.CreateFrom(source.DefaultTable?.TryGetSection()?.DefaultPriceCategory);
			result.MaxCourseNumber = source.MaxCourseNumber;
			return result;
		}

		/// <summary>
		/// Creates <see cref="IRestaurant"/> from <see cref="Brarovo.CashServer.Services.Data.IFrontCorporatedProperties"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IRestaurant CreateFrom(Brarovo.CashServer.Services.Data.IFrontCorporatedProperties source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IRestaurant)cachedValue;
			}
			var result = new Restaurant(source.Id);
			this.cache.Add(result.Id, result);
			result.CompanyName = source.CompanyName;
			result.DepartmentId = source.DepartmentId;
			// Currency settings have no Id and are built new, but the restaurant itself is cached
			// by Id. The currency is therefore built once per restaurant Id for the lifetime of
			// this projector.
			result.Currency = this.CreateFrom(source.Currency);
			// The rounding flags, fill requirements and delete permission are all read through
			// extension methods on the source at first projection and are not refreshed
			// afterwards.
			result.IsRoundingDownOrderSum = source.IsRoundingDownOrderSum();
			result.IsRoundingPricePerUnit = source.IsRoundingPricePerUnit();
			result.OrderTypeFillRequirements = source.GetApiOrderTypeFillRequirements();
			result.CanDeleteOrdersOutOfCafeSession = source.GetCanDeleteOrdersOutOfSession();
			return result;
		}

		/// <summary>
		/// Creates <see cref="IDeliverySettings"/> from <see cref="Brarovo.CashServer.Services.Data.IDeliverySettings"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IDeliverySettings source)
		{
			if (source == null)
			{
				return null;
			}
			// Not stored in the Id cache, so each call returns a new object.
			// DefaultDeliveryDuration is taken from the service configuration's delivery
			// restrictions, not from the source.
			return new DeliverySettings
			{
				SmsNotificationTemplates = source.GetNotificationTemplates(),
				DefaultSelfServiceDeliveryDuration = source.DefaultSelfServiceDeliveryDuration,
				ServiceType = source.ServiceType.ToApiDeliverySettingsServiceType(),
				BeepOnDeliveriesUpdate = source.BeepOnDeliveriesUpdate,
				MarketingSourceRequired = source.MarketingSourceRequired,
				DefaultDeliveryDuration = Services.Config.DeliveryRestrictions.DefaultDeliveryDuration,
				ProcessExternalPrepayOnAddition = source.ProcessExternalPrepayOnAddition
			};
		}

		/// <summary>
		/// Creates <see cref="ICurrencySettings"/> from <see cref="ICurrency"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal ICurrencySettings CreateFrom(ICurrency source)
		{
			if (source == null)
			{
				return null;
			}
			// Not cached: every call builds new settings, with the number format derived from the
			// currency through ToNumberFormatInfo.
			return new CurrencySettings
			{
				FormatInfo = source.ToNumberFormatInfo(),
				MinimumDenomination = source.GetMinimumDenomination(),
				ShowFractionalPart = source.ShowFractionalPart
			};

		}

		/// <summary>
		/// Creates <see cref="IConception"/> from <see cref="Brarovo.CashServer.Services.Data.IConception"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IConception CreateFrom(Brarovo.CashServer.Services.Data.IConception source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IConception)cachedValue;
			}
			var result = new Conception(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			result.Code = source.Code;
			return result;
		}

		/// <summary>
		/// Creates <see cref="IPointOfSale"/> from <see cref="Brarovo.CashServer.Services.Data.IPointOfSale"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IPointOfSale CreateFrom(Brarovo.CashServer.Services.Data.IPointOfSale source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IPointOfSale)cachedValue;
			}
			var result = new PointOfSale(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			// IsMain is computed by an extension on the source. The conception goes through the Id
			// cache, so points of sale with the same conception share one Conception object.
			result.IsMain = source.IsPointOfSaleRelatesToMainTerminal();
			result.Conception = this.CreateFrom(source.Conception);
			result.CashRegister = CreateFrom(source.CashRegister);
			return result;
		}

		/// <summary>
		/// Creates <see cref="IOrderType"/> from <see cref="Brarovo.CashServer.Services.Data.IOrderType"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IOrderType CreateFrom(Brarovo.CashServer.Services.Data.IOrderType source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IOrderType)cachedValue;
			}
			var result = new OrderType(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			result.OrderServiceType = source.OrderServiceType.ToApiOrderServiceType();
			result.IsDefaultForServiceType = source.DefaultForServiceType;
			// The API exposes activity, while the server stores deletion, so the flag is inverted:
			// a deleted order type becomes IsActive false.
			result.IsActive = !source.Deleted;
			return result;
		}

		/// <summary>
		/// Создает <see cref="ITransportSettings"/> из <see cref="Brarovo.CashServer.Services.Data.ITransportSettings"/>.
		/// </summary>
		/// <param name="source">Серверный объект.</param>
		/// <returns>Удаленный объект.</returns>
		internal ITransportSettings CreateFrom(Brarovo.CashServer.Services.Data.ITransportSettings source)
		{
			if (source == null)
			{
				return null;
			}

			// Transport settings have no Id and only copy ServerUri, so a new object is returned
			// on every call.
			return new TransportSettings
			{
				ServerUri = source.ServerUri
			};
		}

		/// <summary>
		/// Creates <see cref="IProduct"/> from <see cref="Brarovo.CashServer.Services.Data.IProduct"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IProduct CreateFrom(Brarovo.CashServer.Services.Data.IProduct source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IProduct)cachedValue;
			}
			var result = new Product(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			result.FullName = source.FullName;
			result.Description = source.Description;
			result.ForeignName = source.FullNameEnglish;
			result.DescriptionForeign = source.DescriptionEnglish;
			result.KitchenName = source.KitchenName;
			result.FoodValueFat = source.DefaultFoodValue.GetFat();
			result.FoodValueProtein = source.DefaultFoodValue.GetProtein();
			result.FoodValueCarbohydrate = source.DefaultFoodValue.GetCarbohydrate();
			result.FoodValueCaloricity = source.DefaultFoodValue.Caloricity;
			// The price is looked up through the price list service rather than read off the
			// product.
			result.Price = Services.PriceList.GetPrice(source, null);
			result.CanSetOpenPrice = source.CalculateCanSetOpenPrice();
			result.Type = source.Type.ToApiProductType(source);
			result.Category = this.CreateFrom(source.Category);
			result.IsActive = !source.Deleted;
			result.MenuIndex = source.Position;
			result.Number = source.Num;
			// A zero expiration time is treated as none. For example, TimeSpan.Zero becomes null,
			// while 30 minutes stays 30 minutes.
			result.ExpirationTime = source.ExpirationTime != TimeSpan.Zero ? source.ExpirationTime : null;
			result.Scale = this.CreateFrom(source.Scale);
			result.Template = this.CreateFrom(source.ModifierSchema);
			// If GetTaxCategory returns null, the null-conditional access leaves TaxPercent null
			// instead of throwing.
			result.TaxPercent = Services.PriceList.GetTaxCategory(source, null, null, null)?.VatPercent;
			// A product without a measuring unit gets an empty string here, not null.
			result.MeasuringUnitName = source.MeasuringUnit != null ? source.MeasuringUnit.Name : string.Empty;
			// The projector is passed on, so entities referenced by the rate schedule can go
			// through this same Id cache.
			result.RateSchedule = source.RateSchedule.ToApi(this);
			// Colors are converted only when present. A missing source color leaves
			// BackgroundColor or FontColor null.
			result.BackgroundColor = source.Color?.ToSystemColor();
			result.FastCode = source.FastCode;
			result.FontColor = source.FontColor?.ToSystemColor();
			// Only whether an image id exists is reported; the image itself is not part of the
			// projection.
			result.HasMenuImage = source.ImageId.HasValue;
			return result;
		}

		/// <summary>
		/// Creates <see cref="IProductGroup"/> from <see cref="Brarovo.CashServer.Services.Data.IProductGroup"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IProductGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductGroup source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IProductGroup)cachedValue;
			}
			var result = new ProductGroup(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			result.MenuIndex = source.Position;
			result.BackgroundColor = source.Color?.ToSystemColor();
			result.FontColor = source.FontColor?.ToSystemColor();
			result.HasMenuImage = source.ImageId.HasValue;
			return result;
		}

		/// <summary>
		/// Creates <see cref="IProductCategory"/> from <see cref="Brarovo.CashServer.Services.Data.IProductCategory"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IProductCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductCategory source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IProductCategory)cachedValue;
			}
			var result = new ProductCategory(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			return result;
		}

		/// <summary>
		/// Creates <see cref="IProductScale"/> from <see cref="Brarovo.CashServer.Services.Data.IProductScale"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IProductScale CreateFrom(Brarovo.CashServer.Services.Data.IProductScale source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IProductScale)cachedValue;
			}
			var result = new ProductScale(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			// The default size goes through the Id cache, so scales that share a size share one
			// ProductSize object.
			result.DefaultSize = this.CreateFrom(source.DefaultSize);
			return result;
		}

		/// <summary>
		/// Creates <see cref="IProductSize"/> from <see cref="Brarovo.CashServer.Services.Data.IProductSize"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal IProductSize CreateFrom(Brarovo.CashServer.Services.Data.IProductSize source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (IProductSize)cachedValue;
			}
			var result = new ProductSize(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			result.KitchenName = source.KitchenName;
			// The size's Index becomes MenuIndex, which is the ordering value the API exposes.
			result.MenuIndex = source.Index;
			return result;
		}

		/// <summary>
		/// Creates <see cref="ICompoundItemTemplate"/> from <see cref="Brarovo.CashServer.Services.Data.IModifierSchema"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal ICompoundItemTemplate CreateFrom(Brarovo.CashServer.Services.Data.IModifierSchema source)
		{
			if (source == null)
			{
				return null;
			}
			Entity cachedValue;
			if (this.cache.TryGetValue(source.Id, out cachedValue))
			{
				return (ICompoundItemTemplate)cachedValue;
			}
			var result = new CompoundItemTemplate(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			// IsSplittable on the schema is exposed as AllowProductsCombining. The scale below is
			// resolved through the shared cache.
			result.AllowProductsCombining = source.IsSplittable;
			result.Scale = this.CreateFrom(source.Scale);
			return result;
		}

		/// <summary>
		/// Creates <see cref="ITemplatedModifierParams"/> from <see cref="Brarovo.CashServer.Services.Data.IModifierSchemaAddition"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal ITemplatedModifierParams CreateFrom(Brarovo.CashServer.Services.Data.IModifierSchemaAddition source)
		{
			if (source == null)
			{
				return null;
			}
			// Has no Id of its own, so it is built fresh on every call. Product and ProductGroup
			// each go through the Id cache, and either may end up null if its source is null.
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
		/// Creates <see cref="ISimpleModifier"/> from <see cref="Brarovo.CashServer.Services.Data.ISimpleChoiceBinding"/>
		/// </summary>
		/// <param name="source">Server object.</param>
		/// <returns>Remote object.</returns>
		internal ISimpleModifier CreateFrom(Brarovo.CashServer.Services.Data.ISimpleChoiceBinding source)
		{
			if (source == null)
			{
				return null;
			}
			// source.Product is read directly for AmountIndependentOfParentAmount before the
			// null-tolerant CreateFrom sees it. A binding passed here must therefore have a
			// product.
			return new SimpleModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = this.CreateFrom(source.Product),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount
			};
		}
	}
}
