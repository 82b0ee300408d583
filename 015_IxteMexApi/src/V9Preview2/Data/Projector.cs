/*
 * Turns server-side cash-server entities (orders, reserves, users, roles, tables, sections,
 * terminal groups, terminals, restaurant and delivery settings, currencies, conceptions, points of
 * sale, order types) into V9Preview2 API data objects. Order projection runs through per-instance
 * caches built on first use: an order builder becomes a base order, which then yields prices, then
 * discounts, then payment discounts, and each later stage reads the earlier caches. Entities that
 * have an Id are looked up in the shared `cache` dictionary first. A new object is registered
 * there before its properties are filled, so entities that point at each other resolve to the same
 * API instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.CashRegister;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Taxation;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview2.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

using ICompoundItemComponent = Brarovo.CashServer.Services.Data.Orders.ICompoundItemComponent;
using ICookingOrderItem = Brarovo.CashServer.Services.Data.Orders.ICookingOrderItem;
using IDeliverySettings = Brarovo.CashServer.Services.Data.IDeliverySettings;

namespace IxteMex.Api.V9Preview2.Data
{
	internal sealed partial class Projector
	{
		#region Services

		/// <summary>
		/// Reads `ServiceFactory.Instance` on every access, so each service call below goes through
		/// the process-wide factory.
		/// </summary>
		private static IServiceFactory Services
		{
			get { return ServiceFactory.Instance; }
		}

		#endregion

		#region Orders

		#region Orders Cache

		/// <summary>
		/// Stays null until `Orders` is first read; all builder-to-order conversions of this
		/// Projector go through it.
		/// </summary>
		private Cache<IBaseOrderBuilder, IBaseOrderEntity> ordersCache;

		internal Cache<IBaseOrderBuilder, IBaseOrderEntity> Orders
		{
			get
			{
				// The lambda handed to the cache turns a builder key into its base order with
				// `ToBaseOrder`, so the per-item overloads below work on an `IBaseOrderEntity`
				// rather than on the builder.
				return ordersCache ??
				(
					ordersCache = new Cache<IBaseOrderBuilder, IBaseOrderEntity>((o) => o.ToBaseOrder())
				);
			}
		}

		#endregion

		#region OrdersPrices

		private Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;

		internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices
		{
			get
			{
				// Prices come from `CalculateOrGetFixedPriceInfos`, and the discount caches below
				// feed on them.
				return ordersPricesCache ??
				(
					ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>((o) => Services.PriceList.CalculateOrGetFixedPriceInfos(o))
				);
			}
		}

		#endregion

		#region OrdersDiscounts

		private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersDiscountsCache;

		internal Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersDiscounts
		{
			get
			{
				// The factory reads `OrdersPrices[o]` first, so asking for discounts also fills
				// the prices cache; `ToArray` stores a materialized array rather than a lazy
				// sequence.
				return ordersDiscountsCache ??
				(
					ordersDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>((o) => Services.Discounts.ApplyOrGetFixedDiscounts(o, OrdersPrices[o]).ToArray())
				);
			}
		}

		#endregion

		#region OrdersPaymentDiscounts

		private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersPaymentDiscountsCache;

		/// <summary>
		/// Private, unlike the other caches; only the whole-order overloads in this file read it.
		/// </summary>
		private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersPaymentDiscounts
		{
			get
			{
				// Keeps only payment entries for which `IsDiscount()` is true and computes them
				// against the cached discounts and prices of the same order, so all three caches
				// hold entries for `o` afterwards.
				return ordersPaymentDiscountsCache ??
				(
					ordersPaymentDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>((o) => (o.GetPaymentDiscountsForOrder(p => p.IsDiscount(), OrdersDiscounts[o], OrdersPrices[o], true).ToArray()))
				);
			}
		}

		#endregion

		/// <summary>
		/// A null order yields null, while the four-argument overload below throws on null. Every
		/// derived value is taken from the caches, so a repeat call with the same order reuses the
		/// earlier price and discount results.
		/// </summary>
		internal Api.Data.Orders.IOrder CreateFrom(IBaseOrderEntity order)
		{
			if (order == null)
				return null;

			return CreateFrom(order, OrdersPrices[order], OrdersDiscounts[order], OrdersPaymentDiscounts[order]);
		}

		internal Api.Data.Orders.IOrder CreateFrom
		(
			IBaseOrderEntity order,
			IOrderPrices prices,
			IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts
		)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// The customer is looked up only for delivery orders; for any other order the
			// null-conditional ends the expression with null.
			var customer = (order as IDeliveryOrderEntity)?.Delivery.TryGetCustomer();
			return CreateFrom(order, prices, discounts, paymentDiscounts, customer);
		}

		/// <summary>
		/// A null item returns null before the order is checked, so (null, null) does not throw. A
		/// null order with a real item throws `ArgumentNullException`. The builder is resolved
		/// through `Orders` and the item is priced with that order's cached prices and discounts;
		/// payment discounts are not passed to items.
		/// </summary>
		internal Api.Data.Orders.IOrderCookingItem CreateFrom(ICookingOrderItem item, IBaseOrderBuilder order)
		{
			if (item == null)
				return null;

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			var baseOrder = Orders[order];
			return CreateFrom(item, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder]);
		}

		/// <summary>
		/// Same null rules and cache lookups as the cooking-item overload; `size` is passed on
		/// unchanged for the component's pricing.
		/// </summary>
		internal Api.Data.Orders.IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent component, IProductSize size, IBaseOrderBuilder order)
		{
			if (component == null)
				return null;

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			var baseOrder = Orders[order];
			return CreateFrom(component, size, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder]);
		}

		/// <summary>
		/// Modifiers follow the same pattern: null modifier gives null, null order throws, and
		/// prices and discounts come from the base order cached for this builder.
		/// </summary>
		internal Api.Data.Orders.IOrderModifierItem CreateFrom(IChoiceBindingEntry modifier, IProductSize size, IBaseOrderBuilder order)
		{
			if (modifier == null)
				return null;

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			var baseOrder = Orders[order];
			return CreateFrom(modifier, size, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder]);
		}

		/// <summary>
		/// Time-paid service items use the same builder-to-order resolution and cached prices and
		/// discounts.
		/// </summary>
		internal Api.Data.Orders.IOrderServiceItem CreateFrom(ITimePayServiceOrderItem serviceItem, IBaseOrderBuilder order)
		{
			if (serviceItem == null)
				return null;

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			var baseOrder = Orders[order];
			return CreateFrom(serviceItem, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder]);
		}

		/// <summary>
		/// When the caller passes a customer it is used as given; with the default `Maybe` the
		/// fallback lambda looks the customer up from `order.Delivery`.
		/// </summary>
		internal Api.Data.Orders.IDeliveryOrder CreateFrom
		(
			IDeliveryOrderEntity order,
			Maybe<ICustomerEntity> customer = default
		)
		{
			if (order == null)
				return null;

			return CreateFrom(
				order,
				OrdersPrices[order],
				OrdersDiscounts[order],
				OrdersPaymentDiscounts[order],
				customer.GetValueOrDefault(() => order.Delivery.TryGetCustomer()));
		}

		#endregion

		#region Reserves

		/// <summary>
		/// The customer is loaded by `reserve.CustomerId` through the common entity service and
		/// projected together with the reserve.
		/// </summary>
		internal Api.Data.Brd.IReserve CreateFrom(IReserveEntity reserve)
		{
			if (reserve == null)
				return null;

			return CreateFrom(reserve, Services.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId));
		}

		#endregion

		#region BarcodeContainers

		/// <summary>
		/// Static, so it creates a fresh Projector for the container; its caches are not shared
		/// with any other Projector instance.
		/// </summary>
		internal static Api.V9Preview2.Data.Assortment.BarcodeContainer CreateFrom(Pair<string, IContainer> source)
		{
			return new Api.V9Preview2.Data.Assortment.BarcodeContainer
			{
				Barcode = source.First,
				Container = new Projector().CreateFrom(source.Second)
			};
		}

		#endregion

		#region Security

		/// <summary>
		/// Returns the instance already cached under the same Id, so within one Projector a user is
		/// projected once. `IsSessionOpen` therefore keeps the value read on the first projection.
		/// </summary>
		internal Api.Data.Security.IUser CreateFrom(IUser source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Security.IUser)entity;

			var result = new Api.V9Preview2.Data.Security.User(source.Id);
			// Registered before its fields are filled, the same order used by every cached
			// overload here.
			cache.Add(result.Id, result);
			result.Name = source.Name;
			result.Type = source.Type.ToApiUserType();
			result.IsSessionOpen = Services.Users.HasPersonalSession(source);
			result.CellPhone = source.CellPhone;
			result.Card = source.Card;
			result.Code = source.Code;
			result.TaxpayerId = source.TaxpayerIdNumber;
			result.InsuranceNumber = source.Snils;
			result.AccountingReasonCode = source.AccountingReasonCode;
			result.AssignedToCurrentDepartment = source.AssignedToCurrentDepartment;
			result.PublicExternalData = source.PublicExternalData;

			return result;
		}

		/// <summary>
		/// Roles carry only a name, but they share the Id cache with users and the other entities.
		/// </summary>
		internal Api.Data.Security.IRole CreateFrom(IRole source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Security.IRole)entity;

			var result = new Api.V9Preview2.Data.Security.Role(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;

			return result;
		}

		#endregion

		#region Sections

		/// <summary>
		/// A table and its section refer to each other. The table is put in the cache before
		/// `CreateFrom(section)` runs, and that call builds `Tables`, which includes this table.
		/// The lookup then returns the half-built instance instead of recursing without end.
		/// </summary>
		internal Api.Data.Organization.Sections.ITable CreateFrom(ITable source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Organization.Sections.ITable)entity;

			var result = new Api.V9Preview2.Data.Organization.Sections.Table(source.Id);
			cache.Add(result.Id, result);
			result.Number = source.Num;
			result.Name = source.Name;
			result.SeatingCapacity = source.SeatingCapacity;
			result.IsActive = !source.Deleted;
			// `TryGetSection` may give null, which the section overload turns into a null
			// `RestaurantSection`.
			result.RestaurantSection = CreateFrom(source.TryGetSection());
			return result;
		}

		internal Api.Data.Organization.Sections.IRestaurantSection CreateFrom(IRestaurantSection source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Organization.Sections.IRestaurantSection)entity;

			var result = new Api.V9Preview2.Data.Organization.Sections.RestaurantSection(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			// `ToList` materializes the projected tables at once; each one finds this section
			// already cached through its own `RestaurantSection` lookup.
			result.Tables = source.Tables.Select((item) => CreateFrom(item)).ToList();
			// The group's `DefaultTable` can lead back to this section, which is resolved from the
			// cache because it was added above.
			result.TerminalsGroup = CreateFrom(source.Group);
			result.OrderItemCommentsEnabled = source.OrderItemCommentEnabled;
			result.OrderItemsGroupingEnabled = source.MixEnabled;
			result.KitchenCoursesEnabled = source.ShowCourses;
			result.DefaultOrderType = CreateFrom(source.DefaultOrderType);
			result.DefaultPriceCategory = CreateFrom(source.DefaultPriceCategory);

			return result;
		}

		internal Api.Data.Organization.Sections.ISectionSchema CreateFrom(IRestaurantSectionSchema source)
		{
			if (source == null)
				return null;

			// Schemas are not cached and are rebuilt on each call. `TableElements` receives `this`
			// so its tables share this Projector's Id cache with the rest of the projection.
			return new Api.V9Preview2.Data.Organization.Sections.SectionSchema
			{
				Width = source.Width,
				Height = source.Height,
				// NOTE: V9 API - each group of objects as separate container in schema
				MarkElements = source.Objects.MarkElementsToApiMarkElements(),
				ImageElements = source.Objects.ImageElementsToApiImageElements(),
				TableElements = source.Objects.TableElementsToApiTableElements(this),
				RectangleElements = source.Objects.ItemElementsToApiRectangleElements(),
				EllipseElements = source.Objects.ItemElementsToApiEllipseElements(),
				Version = source.Version
			};
		}

		#endregion

		#region Organization

		internal Api.Data.Organization.ITerminalsGroup CreateFrom(IGroup source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Organization.ITerminalsGroup)entity;

			var result = new Api.V9Preview2.Data.Organization.TerminalsGroup(source.Id);
			cache.Add(result.Id, result);
			// Re-keys the fiscal map by the key entity's `Id`; `ToDictionary` throws if two keys
			// share an Id.
			result.FiscalSectionMap = source.FiscalSectionMap.ToDictionary(pair => pair.Key.Id, pair => pair.Value);
			result.Name = source.Name;
			result.ServicePrintOvaldeNexit = source.ServicePrintOvaldeNexit;
			result.AskCashierForMultiCashRegisterPayment = source.AskCashierForMultiCashRegisterPayment;
			// The price category comes from the section of the default table; when there is no
			// default table or section, the null-conditionals pass null on.
			result.PriceCategory = CreateFrom(source.DefaultTable?.TryGetSection()?.DefaultPriceCategory);
			result.MaxCourseNumber = source.MaxCourseNumber;
			result.ServiceMode = source.ServiceMode.ToApiServiceMode();
			result.IsTabMode = source.IsTabMode;
			result.DefaultTable = CreateFrom(source.DefaultTable);
			result.MainTerminal = CreateFrom(source.MainTerminal);
			// Standby terminals go through the cached terminal overload, so a terminal that is
			// also `MainTerminal` becomes the same instance.
			result.StandbyTerminals = source.StandbyTerminals.Select((item) => CreateFrom(item)).ToList();
			return result;
		}

		internal Api.Data.Organization.ITerminal CreateFrom(ITerminal source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Organization.ITerminal)entity;

			var result = new Api.V9Preview2.Data.Organization.Terminal(source.Id);
			cache.Add(result.Id, result);
			// The API name is taken from `FriendlyName`, not from a `Name` property.
			result.Name = source.FriendlyName;
			return result;
		}

		internal Api.Data.Organization.IRestaurant CreateFrom(IFrontCorporatedProperties source)
		{
			if (source == null)
				return null;

			// Not cached: every call builds a new object and reads salary settings, license data
			// and cafe configuration from the services at that moment, alongside the values from
			// `source`.
			return new Api.V9Preview2.Data.Organization.Restaurant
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
				AddressShowTypeSettings = source.AddressShowTypeSettings.ToApiAddressShowTypeSettings()
			};
		}

		internal Api.Data.Organization.IDeliverySettings CreateFrom(IDeliverySettings source)
		{
			if (source == null)
				return null;

			// Mixes values from `source` with `DefaultDeliveryDuration` and
			// `DeliveryPaymentTimeOption` read from server configuration at call time.
			return new Api.V9Preview2.Data.Organization.DeliverySettings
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

		internal Api.Data.Organization.ICurrencySettings CreateFrom(ICurrency source)
		{
			if (source == null)
				return null;

			// Built fresh on each call; the format info, minimum denomination and fractional
			// length are derived from `source` by extension methods.
			return new Api.V9Preview2.Data.Organization.CurrencySettings
			{
				FormatInfo = source.ToNumberFormatInfo(),
				MinimumDenomination = source.GetMinimumDenomination(),
				ShowFractionalPart = source.ShowFractionalPart,
				FractionalPartLength = source.FractionalPartLength(),
				IsoName = source.IsoName,
				ShortNameForGui = source.ShortNameForGui,
				ShortName = source.ShortName,
				CentName = source.CentName,
				Code = source.Code
			};
		}

		internal Api.Data.Organization.IConception CreateFrom(IConception source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Organization.IConception)entity;

			// Conceptions are cached by Id, so points of sale sharing one conception reference the
			// same API object.
			var result = new Api.V9Preview2.Data.Organization.Conception(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			result.Code = source.Code;
			return result;
		}

		internal Api.Data.Organization.IPointOfSale CreateFrom(IPointOfSale source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Organization.IPointOfSale)entity;

			var result = new Api.V9Preview2.Data.Organization.PointOfSale(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			// The conception and cash register are projected through their own overloads, which
			// reuse any instances already cached.
			result.Conception = CreateFrom(source.Conception);
			result.CashRegister = CreateFrom(source.CashRegister);
			return result;
		}

		internal Api.Data.Organization.IOrderType CreateFrom(IOrderType source)
		{
			if (source == null)
				return null;

			Api.Data.Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (Api.Data.Organization.IOrderType)entity;

			var result = new Api.V9Preview2.Data.Organization.OrderType(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			result.OrderServiceType = source.OrderServiceType.ToApiOrderServiceTypes();
			result.IsDefaultForServiceType = source.DefaultForServiceType;
			// `IsActive` is the inverse of `Deleted`, as it is for tables.
			result.IsActive = !source.Deleted;

			return result;
		}

		internal Api.Data.Organization.ITransportSettings CreateFrom(ITransportSettings source)
		{
			if (source == null)
				return null;

			// Only `ServerUri` is carried over, and a new object is made on each call.
			return new Api.V9Preview2.Data.Organization.TransportSettings
			{
				ServerUri = source.ServerUri
			};
		}

		#endregion
	}
}
