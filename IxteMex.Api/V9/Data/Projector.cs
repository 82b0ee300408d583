extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Extensions;
using IUser = IxteMexApiV9::IxteMex.Api.Data.Security.IUser;
using IRole = IxteMexApiV9::IxteMex.Api.Data.Security.IRole;
using IReserve = IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve;
using ITable = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable;
using IRestaurantSection = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITerminal = IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal;
using IConception = IxteMexApiV9::IxteMex.Api.Data.Organization.IConception;
using IPointOfSale = IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale;
using IOrderType = IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType;
using IDeliverySettings = IxteMexApiV9::IxteMex.Api.Data.Organization.IDeliverySettings;
using IAutoAdditionSettings = IxteMexApiV9::IxteMex.Api.Data.Organization.IAutoAdditionSettings;

namespace IxteMex.Api.V9.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// The order caches are created lazily on first use through the properties below; each one
		/// computes a value once per key and reuses it.
		/// </summary>
		private Cache<
			IBaseOrderBuilder,
			IBaseOrderEntity> ordersCache;

		private Cache<
			IBaseOrderEntity,
			IOrderPrices> ordersPricesCache;

		private Cache<
			IBaseOrderEntity,
			IOrderTaxes> ordersTaxesCache;

		private Cache<
			IBaseOrderEntity,
			IReadOnlyCollection<IAppliedDiscountItem>> ordersDiscountsCache;

		private Cache<
			IBaseOrderEntity,
			IReadOnlyCollection<IAppliedDiscountItem>> ordersPaymentDiscountsCache;

#if REPEAT_OF_Projector_cache // a repeat: Projector.cache is built in Projector.ClientsPaymentsAndDevices.cs
		/// <summary>
		/// Shared identity map for every projected entity that carries an Id, so one Projector
		/// returns the same API object for the same source id; it is never cleared, so a
		/// Projector's results reflect source state as of first projection.
		/// </summary>
		private readonly Dictionary<Guid, IxteMex.Api.Data.Entity> cache = new Dictionary<Guid, IxteMex.Api.Data.Entity>();
#endif

		private static IServiceFactory Services => ServiceFactory.Instance;

		internal Cache<
			IBaseOrderBuilder,
			IBaseOrderEntity> Orders => ordersCache ?? (ordersCache
			                                            = new Cache<
				                                            IBaseOrderBuilder,
				                                            IBaseOrderEntity>(i => i.ToBaseOrder()));

		internal Cache<
			IBaseOrderEntity,
			IOrderPrices> OrdersPrices
			=> ordersPricesCache ?? (ordersPricesCache
			                         = new Cache<
				                         IBaseOrderEntity,
				                         IOrderPrices>(i => Services.PriceList.CalculateOrGetFixedPriceInfos(i)));

		/// <summary>
		/// Taxes depend on both prices and discounts, so reading this entry also fills OrdersPrices
		/// and OrdersDiscounts for the same order.
		/// </summary>
		internal Cache<
			IBaseOrderEntity,
			IOrderTaxes> OrdersTaxes
			=> ordersTaxesCache ?? (ordersTaxesCache
			                        = new Cache<
				                        IBaseOrderEntity,
				                        IOrderTaxes>(order => Services.PriceList.CalculateOrGetFixedTaxInfos(order, OrdersPrices[order], OrdersDiscounts[order])));

		/// <summary>
		/// Discounts are calculated from the cached prices, so price and discount results for one
		/// order always come from the same price calculation; ToArray fixes the sequence so it is
		/// evaluated once.
		/// </summary>
		internal Cache<
			IBaseOrderEntity,
			IReadOnlyCollection<IAppliedDiscountItem>> OrdersDiscounts
			=> ordersDiscountsCache ?? (ordersDiscountsCache
			                            = new Cache<
				                            IBaseOrderEntity,
				                            IReadOnlyCollection<IAppliedDiscountItem>>(order => Services.Discounts.ApplyOrGetFixedDiscounts(order, OrdersPrices[order]).ToArray()));

		/// <summary>
		/// Payment discounts need both the applied discounts and the prices; the filter keeps only
		/// payments for which IsDiscount is true.
		/// </summary>
		private Cache<
			IBaseOrderEntity,
			IReadOnlyCollection<IAppliedDiscountItem>> OrdersPaymentDiscounts
			=> ordersPaymentDiscountsCache ?? (ordersPaymentDiscountsCache
			                                   = new Cache<
				                                   IBaseOrderEntity,
				                                   IReadOnlyCollection<IAppliedDiscountItem>>(order => order.GetPaymentDiscountsForOrder(p => p.IsDiscount(),
				                                                                              OrdersDiscounts[order], OrdersPrices[order], true).ToArray()));

		/// <summary>
		/// Returns null for a null order, while the overload that takes precomputed values throws;
		/// callers holding only the entity use this one and get every derived value from the
		/// caches.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder CreateFrom(
			IBaseOrderEntity order)
		{
			if (order == null) {
				return null;
			}

			return CreateFrom(
				order,
				OrdersPrices[order],
				OrdersTaxes[order],
				OrdersDiscounts[order],
				OrdersPaymentDiscounts[order]);
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder CreateFrom(
			IBaseOrderEntity order,
			IOrderPrices prices,
			IOrderTaxes taxes,
			IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
		{
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			// Only delivery orders carry a customer; for any other order this stays null.
			var customer = (order as IDeliveryOrderEntity)?.Delivery.TryGetCustomer();

			// The argument order differs from this method's own parameters: discounts comes before
			// taxes here.
			return CreateFrom(order, prices, discounts, taxes, paymentDiscounts, customer);
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem CreateFrom(
			ICookingOrderItem item,
			IBaseOrderBuilder order)
		{
			if (item == null) {
				return null;
			}

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			// Item-level overloads take the order builder and turn it into a base order through
			// the Orders cache, so every item of one builder shares one base order and one set of
			// price, discount and tax results.
			var baseOrder = Orders[order];

			return CreateFrom(
				item,
				baseOrder,
				OrdersPrices[baseOrder],
				OrdersDiscounts[baseOrder],
				OrdersTaxes[baseOrder]);
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent CreateFrom(
			ICompoundItemComponent component,
			IProductSize size,
			IBaseOrderBuilder order)
		{
			if (component == null) {
				return null;
			}

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			var baseOrder = Orders[order];

			return CreateFrom(
				component,
				size,
				baseOrder,
				OrdersPrices[baseOrder],
				OrdersDiscounts[baseOrder],
				OrdersTaxes[baseOrder]);
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem CreateFrom(
			IChoiceBindingEntry modifier,
			IProductSize size,
			IBaseOrderBuilder order)
		{
			if (modifier == null) {
				return null;
			}

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			var baseOrder = Orders[order];

			return CreateFrom(
				modifier,
				size,
				baseOrder,
				OrdersPrices[baseOrder],
				OrdersDiscounts[baseOrder],
				OrdersTaxes[baseOrder]);
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderServiceItem CreateFrom(
			ITimePayServiceOrderItem serviceItem,
			IBaseOrderBuilder order)
		{
			if (serviceItem == null) {
				return null;
			}

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			var baseOrder = Orders[order];

			return CreateFrom(serviceItem, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder],
			                  OrdersTaxes[baseOrder]);
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder CreateFrom(
			IDeliveryOrderEntity order,
			Maybe<ICustomerEntity> customer = default)
		{
			if (order == null) {
				return null;
			}

			// A customer passed by the caller takes precedence; the lookup through the delivery
			// runs only when the Maybe holds no value.
			return CreateFrom(
				order,
				OrdersPrices[order],
				OrdersDiscounts[order],
				OrdersTaxes[order],
				OrdersPaymentDiscounts[order],
				customer.GetValueOrDefault(() => order.Delivery.TryGetCustomer()));
		}

		internal IReserve CreateFrom(
			IReserveEntity reserve)
		{
			if (reserve == null) {
				return null;
			}

			return CreateFrom(
				reserve,
				Services.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId));
		}

		/// <summary>
		/// Static, so it builds a fresh Projector whose cache is used for this single container
		/// only and shares nothing with other projections.
		/// </summary>
		internal static V9.Data.Assortment.BarcodeContainer CreateFrom(
			Pair<
				string,
				IContainer
			> source)
		{
			return new V9.Data.Assortment.BarcodeContainer {
				Barcode = source.First,
				Container = new Projector().CreateFrom(source.Second)
			};
		}

		internal IUser CreateFrom(
			Brarovo.CashServer.Services.Data.IUser source)
		{
			if (source == null) {
				return null;
			}

			// One dictionary keyed by Guid serves users, roles, tables, sections, groups,
			// terminals, conceptions, points of sale and order types; the cast assumes no two of
			// these kinds share an id, and a mismatch throws InvalidCastException.
			if (cache.TryGetValue(source.Id, out var result)) {
				return (IUser) result;
			}

			var origin = source;

			var user = new V9.Data.Security.User(origin.Id);

			// The user goes into the shared cache before its properties are filled, so a nested
			// projection that reaches the same id gets this instance back instead of recursing;
			// the cache holds partly built objects until the method returns.
			cache.Add(user.Id, user);

			user.Name = origin.Name;
			user.Type = origin.Type.ToApiUserType();
			user.IsSessionOpen = Services.Users.HasPersonalSession(origin);
			user.CellPhone = origin.CellPhone;
			user.Card = origin.Card;
			user.Code = origin.Code;
			user.TaxpayerId = origin.TaxpayerIdNumber;
			user.InsuranceNumber = origin.Snils;
			user.AccountingReasonCode = origin.AccountingReasonCode;
			user.AssignedToCurrentDepartment = origin.AssignedToCurrentDepartment;
			user.PublicExternalData = origin.PublicExternalData;

			return user;
		}

		internal IRole CreateFrom(
			Brarovo.CashServer.Services.Data.IRole source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IRole) result;
			}

			var origin = source;

			var role = new V9.Data.Security.Role(origin.Id);

			cache.Add(role.Id, role);

			role.Name = origin.Name;

			return role;
		}

		internal ITable CreateFrom(Brarovo.CashServer.Services.Data.ITable source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (ITable) result;
			}

			var origin = source;

			var table = new V9.Data.Organization.Sections.Table(origin.Id);

			// Registered before RestaurantSection is projected, because that section lists this
			// table among its Tables and would otherwise project it again.
			cache.Add(table.Id, table);

			table.Number = origin.Num;
			table.Name = origin.Name;
			table.SeatingCapacity = origin.SeatingCapacity;
			// The API exposes activity, the source exposes deletion, so the flag is inverted; the
			// same rule holds for order types.
			table.IsActive = !origin.Deleted;
			table.RestaurantSection = CreateFrom(origin.TryGetSection());

			return table;
		}

		internal IRestaurantSection CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantSection source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IRestaurantSection) result;
			}

			var origin = source;

			var section = new V9.Data.Organization.Sections.RestaurantSection(origin.Id);

			// Added to the cache before Tables and TerminalsGroup are projected, because a table
			// projects its own section and a group projects its default table; without this early
			// entry, a section, its tables and its group would call each other endlessly.
			cache.Add(section.Id, section);

			section.Name = origin.Name;
			section.Tables = origin.Tables.Select(CreateFrom).ToList();
			section.TerminalsGroup = CreateFrom(origin.Group);
			section.OrderItemCommentsEnabled = origin.OrderItemCommentEnabled;
			section.OrderItemsGroupingEnabled = origin.MixEnabled;
			section.KitchenCoursesEnabled = origin.ShowCourses;
			section.FiscalChequeBeforePaymentEnabled = origin.FiscalChequeBeforePayment;
			section.DefaultOrderType = CreateFrom(origin.DefaultOrderType);
			section.DefaultPriceCategory = CreateFrom(origin.DefaultPriceCategory);

			return section;
		}

		/// <summary>
		/// Schemas are not cached: each call builds a new object, although tables inside it still
		/// go through this Projector's cache.
		/// </summary>
		internal ISectionSchema CreateFrom(IRestaurantSectionSchema source)
		{
			if (source == null) {
				return null;
			}

			var schema = new V9.Data.Organization.Sections.SectionSchema {
				Width = source.Width,
				Height = source.Height,
				MarkElements = source.Objects.MarkElementsToApiMarkElements(),
				ImageElements = source.Objects.ImageElementsToApiImageElements(),
				TableElements = source.Objects.TableElementsToApiTableElements(this),
				RectangleElements = source.Objects.ItemElementsToApiRectangleElements(),
				EllipseElements = source.Objects.ItemElementsToApiEllipseElements(),
				Version = source.Version
			};

			return schema;
		}

		internal ITerminalsGroup CreateFrom(IGroup source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (ITerminalsGroup) result;
			}

			var origin = source;

			var group = new V9.Data.Organization.TerminalsGroup(origin.Id);

			// Registered before DefaultTable is projected, since the table leads to a section
			// whose TerminalsGroup is this group; the cycle ends here by returning this
			// still-filling instance.
			cache.Add(group.Id, group);

			// Keys are reduced to their Id so the API map does not expose source objects;
			// duplicate ids among the keys would make ToDictionary throw ArgumentException.
			group.FiscalSectionMap = origin.FiscalSectionMap.ToDictionary(
				pair => pair.Key.Id,
				pair => pair.Value);

			group.Name = origin.Name;
			group.ServicePrintOvaldeNexit = origin.ServicePrintOvaldeNexit;
			group.AskCashierForMultiCashRegisterPayment = origin.AskCashierForMultiCashRegisterPayment;
			// Any missing link in the chain from default table to section yields null and thus a
			// null price category, not an exception.
			group.PriceCategory = CreateFrom(origin.DefaultTable?.TryGetSection()?.DefaultPriceCategory);

			group.MaxCourseNumber = origin.MaxCourseNumber;
			group.ServiceMode = origin.ServiceMode.ToApiServiceMode();
			group.IsTabMode = origin.IsTabMode;
			group.DefaultTable = CreateFrom(origin.DefaultTable);

			group.MainTerminal = CreateFrom(origin.MainTerminal);
			group.StandbyTerminals = origin.StandbyTerminals.Select(CreateFrom).ToList();

			return group;
		}

		internal ITerminal CreateFrom(Brarovo.CashServer.Services.Data.ITerminal source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (ITerminal) result;
			}

			var origin = source;

			var terminal = new V9.Data.Organization.Terminal(origin.Id);

			cache.Add(terminal.Id, terminal);

			terminal.Name = origin.FriendlyName;

			return terminal;
		}

		/// <summary>
		/// Restaurant, delivery, auto-addition and currency settings are built anew on every call
		/// and mix values from the source with values read from server configuration and the
		/// license service.
		/// </summary>
		internal IRestaurant CreateFrom(IFrontCorporatedProperties source)
		{
			if (source == null) {
				return null;
			}

			return new V9.Data.Organization.Restaurant {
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
				FractionalProductAmountMode =
					Services.Config.CafeSetup.Instance.FractionalProductAmountMode.ToApiFractionalProductAmountMode(),
				AddressShowTypeSettings = source.AddressShowTypeSettings.ToApiAddressShowTypeSettings(),
				PackedStatusOnCookingEnabled = Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled
			};
		}

		internal IDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IDeliverySettings source)
		{
			if (source == null) {
				return null;
			}

			return new V9.Data.Organization.DeliverySettings {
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

		internal IAutoAdditionSettings CreateFrom(Brarovo.CashServer.Services.Data.IAutoAdditionSettings source)
		{
			if (source == null) {
				return null;
			}

			return new V9.Data.Organization.AutoAdditionSettings {
				AutoAdditionProductIds = source.AutoAdditionProductIds.ToList()
			};
		}

		internal ICurrencySettings CreateFrom(ICurrency source)
		{
			if (source == null) {
				return null;
			}

			return new V9.Data.Organization.CurrencySettings {
				FormatInfo = source.ToNumberFormatInfo(),
				MinimumDenomination = source.GetMinimumDenomination(),
				ShowFractionalPart = source.ShowFractionalPart,
				FractionalPartLength = CurrencyHelper.FractionalPartLength(source),
				IsoName = source.IsoName,
				ShortNameForGui = source.ShortNameForGui,
				ShortName = source.ShortName,
				CentName = source.CentName,
				Code = source.Code
			};
		}

		internal IConception CreateFrom(Brarovo.CashServer.Services.Data.IConception source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IConception) result;
			}

			var origin = source;

			var conception = new V9.Data.Organization.Conception(origin.Id);

			cache.Add(conception.Id, conception);

			conception.Name = origin.Name;
			conception.Code = origin.Code;

			return conception;
		}

		internal IPointOfSale CreateFrom(Brarovo.CashServer.Services.Data.IPointOfSale source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IPointOfSale) result;
			}

			var origin = source;

			var pos = new V9.Data.Organization.PointOfSale(origin.Id);

			cache.Add(pos.Id, pos);

			pos.Name = origin.Name;
			pos.Conception = CreateFrom(origin.Conception);
			pos.CashRegister = CreateFrom(origin.CashRegister);
			pos.IsDefault = origin.IsDefault;

			return pos;
		}
		
		internal IOrderType CreateFrom(Brarovo.CashServer.Services.Data.IOrderType source)
		{
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IOrderType)result;
			}

			var origin = source;

			var orderType = new V9.Data.Organization.OrderType(origin.Id);

			cache.Add(orderType.Id, orderType);

			orderType.Name = origin.Name;
			orderType.OrderServiceType = origin.OrderServiceType.ToApiOrderServiceTypes();
			orderType.IsDefaultForServiceType = origin.DefaultForServiceType;
			orderType.IsActive = !origin.Deleted;

			return orderType;
		}
	}
}
