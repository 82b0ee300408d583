/*
 * Projects cash-server domain objects (orders, users, roles, tables, sections, terminals,
 * organization settings) into the V10Preview1 API data model. Order projection draws on a chain of
 * lazily created per-projector caches: a builder is turned into an order entity, and then its
 * prices, discounts, taxes and payment discounts are computed, each later stage reading the
 * earlier ones. Most reference-type projections look up `cache` by source Id and register the new
 * API object before filling its properties, so repeated or mutually referencing sources yield one
 * shared instance. Global settings and license data come from the `ServiceFactory` singleton.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.V10Preview1.Data.Assortment;
using IxteMex.Api.V10Preview1.Data.Organization;
using IxteMex.Api.V10Preview1.Data.Organization.Sections;
using IxteMex.Api.V10Preview1.Data.Security;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Extensions;

using IV10Preview1 = IxteMexApiV10Preview1::IxteMex.Api.Data;
using Entity = IxteMex.Api.Data.Entity;
using User = IxteMex.Api.V10Preview1.Data.Security.User;
using Role = IxteMex.Api.V10Preview1.Data.Security.Role;
using RestaurantSection = IxteMex.Api.V10Preview1.Data.Organization.Sections.RestaurantSection;
using Table = IxteMex.Api.V10Preview1.Data.Organization.Sections.Table;
using BarcodeContainer = IxteMex.Api.V10Preview1.Data.Assortment.BarcodeContainer;

namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	sealed partial class Projector
	{
		/// <summary>
		/// Every call returns `ServiceFactory.Instance`, so all price, discount, user and config
		/// lookups below go through that one shared instance.
		/// </summary>
		static IServiceFactory Services { get { return ServiceFactory.Instance; } }

		/// <summary>
		/// Backing field for `Orders`, left null until the property is first read.
		/// </summary>
		Cache<IBaseOrderBuilder, IBaseOrderEntity> ordersCache;

		/// <summary>
		/// Turns an order builder into its base order entity with `ToBaseOrder`. The item overloads
		/// use it so that their price, discount and tax lookups all work from the same entity.
		/// </summary>
		internal Cache<IBaseOrderBuilder, IBaseOrderEntity> Orders
		{
			// The `??=`-style assignment creates the cache on first access only. Later reads reuse
			// the same instance.
			get { return ordersCache ?? (ordersCache = new Cache<IBaseOrderBuilder, IBaseOrderEntity>(o => o.ToBaseOrder())); }
		}

		Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;

		/// <summary>
		/// The first stage of the pricing chain: discounts, taxes and payment discounts all index
		/// into this cache, so every stage works from these price infos.
		/// </summary>
		internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices
		{
			get
			{
				return ordersPricesCache ??
				       (ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>(o => Services.PriceList.CalculateOrGetFixedPriceInfos(o)));
			}
		}

		/// <summary>
		/// Backing field for `OrdersTaxes`, created on first use.
		/// </summary>
		Cache<IBaseOrderEntity, IOrderTaxes> ordersTaxesCache;

		internal Cache<IBaseOrderEntity, IOrderTaxes> OrdersTaxes
		{
			get
			{
				// Tax calculation needs both the price infos and the applied discounts. Indexing
				// `OrdersPrices[o]` and `OrdersDiscounts[o]` inside the delegate pulls those
				// stages in on demand, whatever order callers use.
				return ordersTaxesCache ??
					   (ordersTaxesCache = new Cache<IBaseOrderEntity, IOrderTaxes>(o => Services.PriceList.CalculateOrGetFixedTaxInfos(o, OrdersPrices[o], OrdersDiscounts[o])));
			}
		}

		Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersDiscountsCache;

		internal Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersDiscounts
		{
			get
			{
				// Discounts are applied on top of the order's prices. `ToArray` snapshots the
				// result into an array, which satisfies the `IReadOnlyCollection` value type.
				return ordersDiscountsCache ??
					   (ordersDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => Services.Discounts.ApplyOrGetFixedDiscounts(o, OrdersPrices[o]).ToArray()));
			}
		}

		Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersPaymentDiscountsCache;

		/// <summary>
		/// Private, unlike the other caches: it is read only by the order and delivery projections
		/// in this class.
		/// </summary>
		Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersPaymentDiscounts
		{
			get
			{
				// Keeps only payment items for which `IsDiscount()` is true. It reuses the already
				// computed discounts and prices of the same order, and `ToArray` fixes the result
				// as a read-only collection.
				return ordersPaymentDiscountsCache ??
					   (ordersPaymentDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => o.GetPaymentDiscountsForOrder(p => p.IsDiscount(), OrdersDiscounts[o], OrdersPrices[o], true).ToArray()));
			}
		}

		/// <summary>
		/// Convenience entry point: gathers all four computed stages for the order from the caches
		/// and hands them to the five-argument overload.
		/// </summary>
		internal IV10Preview1.Orders.IOrder CreateFrom(IBaseOrderEntity order)
		{
			// A null order yields null here, while the five-argument overload throws for null.
			if(order == null) return null;
			return CreateFrom(order, OrdersPrices[order], OrdersTaxes[order], OrdersDiscounts[order], OrdersPaymentDiscounts[order]);
		}

		internal IV10Preview1.Orders.IOrder CreateFrom(
			IBaseOrderEntity order,
			IOrderPrices prices,
			IOrderTaxes taxes,
			IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
		{
			// Callers that pass precomputed prices and discounts must supply an order, so null is
			// rejected instead of being projected to null.
			if(order == null) throw new ArgumentNullException("order");


			// Only delivery orders carry a customer. For any other order type the `as` cast gives
			// null, and the `?.` chain passes a null customer on.
			var customer = (order as IDeliveryOrderEntity)?.Delivery.TryGetCustomer();

			// The six-argument overload takes discounts before taxes, so the order of the
			// arguments differs from this method's parameters.
			return CreateFrom(order, prices, discounts, taxes, paymentDiscounts, customer);
		}

		/// <summary>
		/// Item projection needs the order's computed prices, discounts and taxes. The builder is
		/// first resolved to its entity through `Orders`, and that entity keys the remaining
		/// caches.
		/// </summary>
		internal IV10Preview1.Orders.IOrderCookingItem CreateFrom(ICookingOrderItem item, IBaseOrderBuilder order)
		{
			// A null item projects to null, but a null order is an error because the item cannot
			// be priced without it.
			if(item == null) return null;
			if(order == null) throw new ArgumentNullException("order");
			var builtOrder = Orders[order];
			return CreateFrom(item, builtOrder, OrdersPrices[builtOrder], OrdersDiscounts[builtOrder], OrdersTaxes[builtOrder]);
		}

		/// <summary>
		/// Same pattern as the cooking item overload, with the product size passed through for
		/// pricing the compound component.
		/// </summary>
		internal IV10Preview1.Orders.IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent component, IProductSize size, IBaseOrderBuilder order)
		{
			if(component == null) return null;
			if(order == null) throw new ArgumentNullException("order");
			var builtOrder = Orders[order];
			return CreateFrom(component, size, builtOrder, OrdersPrices[builtOrder], OrdersDiscounts[builtOrder], OrdersTaxes[builtOrder]);
		}

		/// <summary>
		/// Same pattern as the component overload: null modifier gives null, null order throws, and
		/// the size is forwarded.
		/// </summary>
		internal IV10Preview1.Orders.IOrderModifierItem CreateFrom(IChoiceBindingEntry modifier, IProductSize size, IBaseOrderBuilder order)
		{
			if(modifier == null) return null;
			if(order == null) throw new ArgumentNullException("order");
			var builtOrder = Orders[order];
			return CreateFrom(modifier, size, builtOrder, OrdersPrices[builtOrder], OrdersDiscounts[builtOrder], OrdersTaxes[builtOrder]);
		}

		/// <summary>
		/// Same builder-to-entity resolution for a time-pay service item, so it shares cached
		/// pricing with the other items of that order.
		/// </summary>
		internal IV10Preview1.Orders.IOrderServiceItem CreateFrom(ITimePayServiceOrderItem serviceItem, IBaseOrderBuilder order)
		{
			if(serviceItem == null) return null;
			if(order == null) throw new ArgumentNullException("order");

			var builtOrder = Orders[order];
			return CreateFrom(serviceItem, builtOrder, OrdersPrices[builtOrder], OrdersDiscounts[builtOrder], OrdersTaxes[builtOrder]);
		}

		/// <summary>
		/// The optional customer lets callers that have already loaded it avoid a second lookup.
		/// </summary>
		internal IV10Preview1.Orders.IDeliveryOrder CreateFrom(IDeliveryOrderEntity order, Maybe<ICustomerEntity> customer = default(Maybe<ICustomerEntity>))
		{
			if (order == null) return null;
			// Prices, discounts, taxes and payment discounts are read from the caches in the
			// argument order used by the six-argument overload.
			return CreateFrom(
				order,
				OrdersPrices[order],
				OrdersDiscounts[order],
				OrdersTaxes[order],
				OrdersPaymentDiscounts[order],
				customer.GetValueOrDefault(() => order.Delivery.TryGetCustomer()));
		}

		/// <summary>
		/// A null reserve projects to null. Otherwise its customer is loaded by `CustomerId` from
		/// the common entities service before projection.
		/// </summary>
		internal IV10Preview1.Brd.IReserve CreateFrom(IReserveEntity reserve)
		{
			if(reserve == null) return null;

			return CreateFrom(reserve, Services.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId));
		}

		/// <summary>
		/// Being static, this method has no projector of its own, so it creates a fresh `Projector`
		/// to project the container. Its result therefore does not share cached instances with any
		/// other projector.
		/// </summary>
		internal static BarcodeContainer CreateFrom(Pair<string, IContainer> source)
		{
			return new BarcodeContainer
			{
				Barcode = source.First,
				Container = new Projector().CreateFrom(source.Second)
			};
		}

		/// <summary>
		/// Users are cached by Id. A second call with the same Id returns the first `User` instance
		/// without refreshing its properties.
		/// </summary>
		internal IV10Preview1.Security.IUser CreateFrom(IUser source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (User) entity;

			var user = source;
			var result = new User(user.Id);
			// The result is registered before its properties are filled, so any nested projection
			// that reaches the same Id gets this instance rather than starting a new one.
			cache.Add(result.Id, result);

			result.Name = user.Name;
			result.Type = user.Type.ToApiUserType();
			// Computed live from the users service at projection time, not read from the source
			// object.
			result.IsSessionOpen = Services.Users.HasPersonalSession(user);
			result.CellPhone = user.CellPhone;
			result.Card = user.Card;
			result.Code = user.Code;
			result.TaxpayerId = user.TaxpayerIdNumber;
			result.InsuranceNumber = user.Snils;
			result.AccountingReasonCode = user.AccountingReasonCode;
			result.AssignedToCurrentDepartment = user.AssignedToCurrentDepartment;
			result.PublicExternalData = user.PublicExternalData;

			return result;
		}

		/// <summary>
		/// Same cache-by-Id pattern as users. Only the name is copied.
		/// </summary>
		internal IV10Preview1.Security.IRole CreateFrom(IRole source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (Role) entity;

			var role = source;
			var result = new Role(role.Id);
			cache.Add(result.Id, result);

			result.Name = role.Name;

			return result;
		}

		/// <summary>
		/// Tables refer to their section, and a section's terminal group refers back to a default
		/// table. Registering the table before this nesting lets that cycle end in the cached
		/// instance.
		/// </summary>
		internal IV10Preview1.Organization.Sections.ITable CreateFrom(ITable source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (Table) entity;

			var table = source;
			var result = new Table(table.Id);
			cache.Add(result.Id, result);

			result.Number = table.Num;
			result.Name = table.Name;
			result.SeatingCapacity = table.SeatingCapacity;
			// The API exposes an active flag, so the source's `Deleted` flag is inverted: a
			// deleted table has `IsActive` false.
			result.IsActive = !table.Deleted;
			result.RestaurantSection = CreateFrom(table.TryGetSection());

			return result;
		}

		/// <summary>
		/// Cached by Id. Sections pull in their terminal group, default order type and default
		/// price category, each projected through this same projector.
		/// </summary>
		internal IV10Preview1.Organization.Sections.IRestaurantSection CreateFrom(IRestaurantSection source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (RestaurantSection) entity;

			var restaurantSection = source;
			var result = new RestaurantSection(restaurantSection.Id);
			cache.Add(result.Id, result);

			result.Name = restaurantSection.Name;
			result.TerminalsGroup = CreateFrom(restaurantSection.Group);
			result.OrderItemCommentsEnabled = restaurantSection.OrderItemCommentEnabled;
			result.OrderItemsGroupingEnabled = restaurantSection.MixEnabled;
			result.KitchenCoursesEnabled = restaurantSection.ShowCourses;
			result.FiscalChequeBeforePaymentEnabled = restaurantSection.FiscalChequeBeforePayment;
			result.DefaultOrderType = CreateFrom(restaurantSection.DefaultOrderType);
			result.DefaultPriceCategory = CreateFrom(restaurantSection.DefaultPriceCategory);

			return result;
		}

		/// <summary>
		/// Schemas are not cached, so each call builds a new object. `this` is passed to the table
		/// element conversion so that tables inside the schema share this projector's cache.
		/// </summary>
		internal IV10Preview1.Organization.Sections.ISectionSchema CreateFrom(IRestaurantSectionSchema source)
		{
			if(source == null) return null;
			return new SectionSchema
			{
				Width = source.Width,
				Height = source.Height,
				MarkElements = source.Objects.MarkElementsToApiMarkElements(),
				ImageElements = source.Objects.ImageElementsToApiImageElements(),
				TableElements = source.Objects.TableElementsToApiTableElements(this),
				RectangleElements = source.Objects.ItemElementsToApiRectangleElements(),
				EllipseElements = source.Objects.ItemElementsToApiEllipseElements(),
				Version = source.Version
			};
		}

		/// <summary>
		/// Terminal groups are cached by Id before their tables, terminals and price category are
		/// projected, because those can lead back to the group through a section.
		/// </summary>
		internal IV10Preview1.Organization.ITerminalsGroup CreateFrom(IGroup source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (TerminalsGroup) entity;

			var group = source;
			var result = new TerminalsGroup(group.Id);
			cache.Add(result.Id, result);

			// Re-keys the fiscal map by the key object's `Id`. `ToDictionary` throws if two keys
			// share an Id.
			result.FiscalSectionMap = group.FiscalSectionMap.ToDictionary(pair => pair.Key.Id, pair => pair.Value);
			result.Name = group.Name;
			result.ServicePrintOvaldeNexit = group.ServicePrintOvaldeNexit;
			result.AskCashierForMultiCashRegisterPayment = group.AskCashierForMultiCashRegisterPayment;
			// The group's price category is the default price category of its default table's
			// section. The null-conditional chain passes null when the group has no default table
			// or the table has no section.
			result.PriceCategory = CreateFrom(group.DefaultTable?.TryGetSection()?.DefaultPriceCategory);
			result.MaxCourseNumber = group.MaxCourseNumber;
			result.ServiceMode = group.ServiceMode.ToApiServiceMode();
			result.IsTabMode = group.IsTabMode;
			result.DefaultTable = CreateFrom(group.DefaultTable);
			result.MainTerminal = CreateFrom(group.MainTerminal);
			// Each standby terminal goes through the `ITerminal` overload, so a terminal seen
			// before comes back as the same cached instance.
			result.StandbyTerminals = group.StandbyTerminals.Select(CreateFrom).ToList();

			return result;
		}

		/// <summary>
		/// Cached by Id. The API name is taken from `FriendlyName`.
		/// </summary>
		internal IV10Preview1.Organization.ITerminal CreateFrom(ITerminal source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (Terminal) entity;

			var terminal = source;
			var result = new Terminal(terminal.Id);
			cache.Add(result.Id, result);

			result.Name = terminal.FriendlyName;

			return result;
		}

		/// <summary>
		/// Not cached: each call builds a new `Restaurant`. It combines the source's own properties
		/// with values read at call time from the license, salary settings and cafe setup config.
		/// </summary>
		internal IV10Preview1.Organization.IRestaurant CreateFrom(IFrontCorporatedProperties source)
		{
			if(source == null) return null;

			return new Restaurant
			{
				DepartmentId = source.DepartmentId,
				DepartmentCode = source.DepartmentCode,
				Name = source.CompanyName,
				Address = source.Address,
				Currency = CreateFrom(source.Currency),
				IsRoundingDownOrderSum = source.IsRoundingDownOrderSum(),
				IsRoundingPricePerUnit = source.IsRoundingPricePerUnit(),
				OrderTypeFillRequirements = source.GetApiOrderTypeFillRequirements(),
				CanDeleteOrdersOutOfCafeSession = source.GetCanDeleteOrdersOutOfSession(),
				UsePersonalRoles = Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck,
				CrmId = Services.License.GetCrmOrganizationId(),
				BraratroUid = Services.License.GetSerialNumber(),
				CompanyName = Services.License.GetCompanyName(),
				LegalName = source.LegalName,
				LegalAddress = source.LegalAddress,
				LegalAddressDetailed = source.GetLegalAddressDetailed(),
				TaxId = source.TaxId,
				AccountingReasonCode = source.AccountingReasonCode,
				RegistrationNumber = source.RegistrationNumber,
				DisplayRelativeNumberOfModifiers = Services.Config.CafeSetup.Instance.DisplayRelativeNumberOfModifiers,
				CourseCustomNames = Services.Config.CorporatedProps.CourseCustomNames,
				FractionalProductAmountMode = Services.Config.CafeSetup.Instance.FractionalProductAmountMode.ToApiFractionalProductAmountMode(),
				AddressShowTypeSettings = source.AddressShowTypeSettings.ToApiAddressShowTypeSettings(),
				PackedStatusOnCookingEnabled = Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
			};
		}
		/// <summary>
		/// Mostly copied from the source, but `DefaultDeliveryDuration` and
		/// `DeliveryPaymentTimeOption` come from global config rather than from the source object.
		/// </summary>
		internal IV10Preview1.Organization.IDeliverySettings CreateFrom(IDeliverySettings source)
		{
			if(source == null) return null;

			return new DeliverySettings
			{
				SmsNotificationTemplates = source.GetNotificationTemplates(),
				DefaultSelfServiceDeliveryDuration = source.DefaultSelfServiceDeliveryDuration,
				ServiceType = source.ServiceType.ToApiDeliverySettingsServiceType(),
				BeepOnDeliveriesUpdate = source.BeepOnDeliveriesUpdate,
				MarketingSourceRequired = source.MarketingSourceRequired,
				DefaultDeliveryDuration = Services.Config.DeliveryRestrictions.DefaultDeliveryDuration,
				ProcessExternalPrepayOnAddition = source.ProcessExternalPrepayOnAddition,
				DeliveryPaymentTimeOption = Services.Config.DeliveryPaymentTimeOption.ToApi(),
				DeliveryBillPrintTimeOption = source.DeliveryBillPrintTimeOption.ToApi()
			};
		}

		/// <summary>
		/// `ToList` copies the product Ids into a list held by the returned settings.
		/// </summary>
		internal IV10Preview1.Organization.IAutoAdditionSettings CreateFrom(IAutoAdditionSettings source)
		{
			if(source == null) return null;

			return new AutoAdditionSettings
			{
				AutoAdditionProductIds = source.AutoAdditionProductIds.ToList()
			};
		}
		/// <summary>
		/// Not cached. The fractional part length is computed by `CurrencyHelper` from the source
		/// currency.
		/// </summary>
		internal IV10Preview1.Organization.ICurrencySettings CreateFrom(ICurrency source)
		{
			if(source == null) return null;

			return new CurrencySettings
			{
				FormatInfo = source.ToNumberFormatInfo(),
				MinimumDenomination = source.GetMinimumDenomination(),
				ShowFractionalPart = source.ShowFractionalPart,
				FractionalPartLength = Brarovo.Framework.Common.Currency.CurrencyHelper.FractionalPartLength(source),
				IsoName = source.IsoName,
				ShortNameForGui = source.ShortNameForGui,
				ShortName = source.ShortName,
				CentName = source.CentName,
				Code = source.Code
			};
		}

		/// <summary>
		/// Cached by Id, copying only name and code.
		/// </summary>
		internal IV10Preview1.Organization.IConception CreateFrom(IConception source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (Conception) entity;

			var conception = source;
			var result = new Conception(conception.Id);
			cache.Add(result.Id, result);

			result.Name = conception.Name;
			result.Code = conception.Code;

			return result;
		}

		/// <summary>
		/// Cached by Id before the conception and cash register are projected, so those nested
		/// projections can return this same instance if they reach its Id.
		/// </summary>
		internal IV10Preview1.Organization.IPointOfSale CreateFrom(IPointOfSale source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (PointOfSale) entity;

			var posBase = source;
			var result = new PointOfSale(posBase.Id);
			cache.Add(result.Id, result);

			result.Name = posBase.Name;
			result.Conception = CreateFrom(posBase.Conception);
			result.CashRegister = CreateFrom(posBase.CashRegister);
			result.IsDefault = posBase.IsDefault;

			return result;
		}

		/// <summary>
		/// Cached by Id. As with tables, `IsActive` is the inverse of the source's `Deleted` flag.
		/// </summary>
		internal IV10Preview1.Organization.IOrderType CreateFrom(IOrderType source)
		{
			if(source == null) return null;

			Entity entity;
			if(cache.TryGetValue(source.Id, out entity)) return (OrderType) entity;

			var orderType = source;
			var result = new OrderType(orderType.Id);
			cache.Add(result.Id, result);

			result.Name = orderType.Name;
			result.OrderServiceType = orderType.OrderServiceType.ToApiOrderServiceTypes();
			result.IsDefaultForServiceType = orderType.DefaultForServiceType;
			result.IsActive = !orderType.Deleted;

			return result;
		}
	}
}
