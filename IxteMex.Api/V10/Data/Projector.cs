/*
 * Converts cash-server domain objects (orders, users, roles, tables, sections, terminals,
 * settings) into the API's own data objects. Order projections derive prices first, then
 * discounts, taxes and payment discounts, each through a lazily created cache keyed by the order
 * entity; item-level overloads first turn an order builder into a base order entity through the
 * Orders cache. Entity projections with an Id look the Id up in the shared cache before building a
 * new object and register the new object before filling its properties. Settings-like projections
 * (restaurant, delivery, currency, schema) are rebuilt on every call and partly read live values
 * from the service factory.
 */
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
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data.Assortment;
using IxteMex.Api.V10.Data.Brd;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Data.Organization;
using IxteMex.Api.V10.Data.Organization.Sections;
using IxteMex.Api.V10.Data.Payments;
using IxteMex.Api.V10.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using IReserve = IxteMex.Api.Data.Brd.IReserve;
using IUser = IxteMex.Api.Data.Security.IUser;
using IRole = IxteMex.Api.Data.Security.IRole;
using ITable = IxteMex.Api.Data.Organization.Sections.ITable;
using IRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITerminal = IxteMex.Api.Data.Organization.ITerminal;
using IRestaurant = IxteMex.Api.Data.Organization.IRestaurant;
using IDeliverySettings = IxteMex.Api.Data.Organization.IDeliverySettings;
using IAutoAdditionSettings = IxteMex.Api.Data.Organization.IAutoAdditionSettings;
using IConception = IxteMex.Api.Data.Organization.IConception;
using IPointOfSale = IxteMex.Api.Data.Organization.IPointOfSale;
using IContainer = Brarovo.CashServer.Services.Data.IContainer;
using ICurrency = Brarovo.Framework.Common.Currency.ICurrency;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using BarcodeContainer = IxteMex.Api.V10.Data.Assortment.BarcodeContainer;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V10.Data
{
	sealed partial class Projector
	{
		/// <summary>
		/// Each backing field stays null until its property is first read; the properties below
		/// create the cache on demand with the `??` assignment.
		/// </summary>
		Cache<IBaseOrderBuilder, IBaseOrderEntity> ordersCache;
		Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;
		Cache<IBaseOrderEntity, IOrderTaxes> ordersTaxesCache;
		Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersDiscountsCache;
		Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersPaymentDiscountsCache;

		/// <summary>
		/// Every service lookup in this class goes through the shared ServiceFactory instance, so
		/// projections reflect whatever services it currently holds.
		/// </summary>
		static IServiceFactory Services { get { return ServiceFactory.Instance; } }

		internal Cache<IBaseOrderBuilder, IBaseOrderEntity> Orders { get { return ordersCache ?? (ordersCache = new Cache<IBaseOrderBuilder, IBaseOrderEntity>(o => o.ToBaseOrder())); } }
		/// <summary>
		/// Prices are the root of the derived order data: the discount, tax and payment-discount
		/// factories all read OrdersPrices for the same order.
		/// </summary>
		internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices { get { return ordersPricesCache ?? (ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>(o => Services.PriceList.CalculateOrGetFixedPriceInfos(o))); } }
		/// <summary>
		/// Taxes depend on both prices and discounts, so reading OrdersTaxes for an order also
		/// pulls OrdersPrices and OrdersDiscounts for it.
		/// </summary>
		internal Cache<IBaseOrderEntity, IOrderTaxes> OrdersTaxes { get { return ordersTaxesCache ?? (ordersTaxesCache = new Cache<IBaseOrderEntity, IOrderTaxes>(o => Services.PriceList.CalculateOrGetFixedTaxInfos(o, OrdersPrices[o], OrdersDiscounts[o]))); } }
		/// <summary>
		/// ToArray materializes the applied discounts so later readers get a fixed collection
		/// rather than a deferred sequence.
		/// </summary>
		internal Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersDiscounts { get { return ordersDiscountsCache ?? (ordersDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => Services.Discounts.ApplyOrGetFixedDiscounts(o, OrdersPrices[o]).ToArray())); } }
		/// <summary>
		/// Only payments that pass IsDiscount are considered, and they are evaluated against the
		/// order's already computed discounts and prices.
		/// </summary>
		Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersPaymentDiscounts { get { return ordersPaymentDiscountsCache ?? (ordersPaymentDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => o.GetPaymentDiscountsForOrder(p => p.IsDiscount(), OrdersDiscounts[o], OrdersPrices[o], true).ToArray())); } }

		internal IOrder CreateFrom(IBaseOrderEntity order)
		{
			// Returns null for a null order; otherwise gathers prices, taxes, discounts and
			// payment discounts from the caches. Taxes come before discounts here, matching the
			// five-argument overload's parameter order.
			return order == null ? null : CreateFrom(order, OrdersPrices[order], OrdersTaxes[order], OrdersDiscounts[order], OrdersPaymentDiscounts[order]);
		}

		/// <summary>
		/// Throws on a null order, unlike the single-argument overload. Note that it forwards
		/// arguments to the six-argument overload in the order prices, discounts, taxes, which
		/// differs from its own parameter order.
		/// </summary>
		internal IOrder CreateFrom(IBaseOrderEntity order, IOrderPrices prices, IOrderTaxes taxes, IReadOnlyCollection<IAppliedDiscountItem> discounts, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			ICustomerEntity customer;
            // Only delivery orders carry a customer; for any other order type the cast yields null
            // and the customer stays null.
            customer = (order as IDeliveryOrderEntity)?.Delivery.TryGetCustomer();

			return CreateFrom(order, prices, discounts, taxes, paymentDiscounts, customer);
		}

		/// <summary>
		/// Returns null for a null item but throws for a null order builder. The builder is turned
		/// into a base order entity through Orders, and that entity is the key for the price,
		/// discount and tax caches.
		/// </summary>
		internal IOrderCookingItem CreateFrom(ICookingOrderItem item, IBaseOrderBuilder order)
		{
			if (item == null)
				return null;

			if (order == null)
				throw new ArgumentNullException("order");

			var baseOrder = Orders[order];

			return CreateFrom(item, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder], OrdersTaxes[baseOrder]);
		}

		/// <summary>
		/// Same pattern as the cooking item overload: null component gives null, null builder
		/// throws, and the size is passed through unchanged.
		/// </summary>
		internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent component, IProductSize size, IBaseOrderBuilder order)
		{
			if (component == null)
				return null;

			if (order == null)
				throw new ArgumentNullException("order");

			var baseOrder = Orders[order];

			return CreateFrom(component, size, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder], OrdersTaxes[baseOrder]);
		}

		/// <summary>
		/// Same pattern for modifiers: the base order entity derived from the builder keys all
		/// derived order data.
		/// </summary>
		internal IOrderModifierItem CreateFrom(IChoiceBindingEntry modifier, IProductSize size, IBaseOrderBuilder order)
		{
			if (modifier == null)
				return null;

			if (order == null)
				throw new ArgumentNullException("order");

			var baseOrder = Orders[order];

			return CreateFrom(modifier, size, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder], OrdersTaxes[baseOrder]);
		}

		/// <summary>
		/// Same pattern for time-paid service items.
		/// </summary>
		internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem serviceItem, IBaseOrderBuilder order)
		{
			if (serviceItem == null)
				return null;

			if (order == null)
				throw new ArgumentNullException("order");

			var baseOrder = Orders[order];

			return CreateFrom(serviceItem, baseOrder, OrdersPrices[baseOrder], OrdersDiscounts[baseOrder], OrdersTaxes[baseOrder]);
		}

		/// <summary>
		/// The default Maybe carries no customer, so GetValueOrDefault falls back to the delivery's
		/// own customer; a caller that already holds the customer can pass it to avoid that lookup.
		/// </summary>
		internal IDeliveryOrder CreateFrom(IDeliveryOrderEntity order, Maybe<ICustomerEntity> customer = new Maybe<ICustomerEntity>())
		{
			return order == null ? null : CreateFrom(order, OrdersPrices[order], OrdersDiscounts[order], OrdersTaxes[order], OrdersPaymentDiscounts[order]
					, customer.GetValueOrDefault(() => order.Delivery.TryGetCustomer()));
		}

		/// <summary>
		/// Returns null for a null reserve; otherwise the customer is loaded by the reserve's
		/// CustomerId from the common entities service.
		/// </summary>
		internal IReserve CreateFrom(IReserveEntity reserve)
		{
			return reserve == null ? null
				: CreateFrom(reserve, Services.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId));
		}

		/// <summary>
		/// Static, so it builds the container with a fresh Projector; objects projected there do
		/// not share this instance's cache.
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
		/// The cache is checked by Id first, so a user projected twice yields the same object. The
		/// new user is added before its properties are set, so any nested projection that reaches
		/// this Id again gets this instance.
		/// </summary>
		internal IUser CreateFrom(Brarovo.CashServer.Services.Data.IUser source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (IUser)cached;

			var src = source;
			var user = new User(src.Id);
			cache.Add(user.Id, user);

			user.Name = src.Name;
			user.Type = src.Type.ToApiUserType();
			// Session state is asked of the users service at projection time rather than read from
			// the source object.
			user.IsSessionOpen = Services.Users.HasPersonalSession(src);
			user.CellPhone = src.CellPhone;
			user.Card = src.Card;
			user.Code = src.Code;
			user.TaxpayerId = src.TaxpayerIdNumber;
			user.InsuranceNumber = src.Snils;
			user.AccountingReasonCode = src.AccountingReasonCode;
			user.AssignedToCurrentDepartment = src.AssignedToCurrentDepartment;
			user.PublicExternalData = src.PublicExternalData;

			return user;
		}

		/// <summary>
		/// Roles follow the same cache-first pattern as users; only the name is copied.
		/// </summary>
		internal IRole CreateFrom(Brarovo.CashServer.Services.Data.IRole source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (IRole)cached;

			var src = source;
			var role = new Role(src.Id);
			cache.Add(role.Id, role);

			role.Name = src.Name;

			return role;
		}

		/// <summary>
		/// Tables are cached by Id and registered before filling, which matters because the section
		/// projection below can lead back to this same table through the terminals group's default
		/// table.
		/// </summary>
		internal ITable CreateFrom(Brarovo.CashServer.Services.Data.ITable source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ITable)cached;

			var src = source;
			var table = new Table(src.Id);
			cache.Add(table.Id, table);

			table.Number = src.Num;
			table.Name = src.Name;
			table.SeatingCapacity = src.SeatingCapacity;
			// The API flag is the inverse of the source's Deleted flag: a deleted table projects
			// as inactive.
			table.IsActive = !src.Deleted;
			// Returns null when the table has no section, since the section overload maps null to
			// null.
			table.RestaurantSection = CreateFrom(src.TryGetSection());

			return table;
		}

		internal IRestaurantSection CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantSection source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (IRestaurantSection)cached;

			var src = source;
			// Registered before the terminals group is projected, because the group reaches
			// sections again through its default table.
			var section = new RestaurantSection(src.Id);
			cache.Add(section.Id, section);

			section.Name = src.Name;
			section.TerminalsGroup = CreateFrom(src.Group);
			// The null-conditional keeps KitchenColor null when the section defines no color.
			section.KitchenColor = src.KitchenColor?.ToApiColor();
			section.OrderItemCommentsEnabled = src.OrderItemCommentEnabled;
			section.OrderItemsGroupingEnabled = src.MixEnabled;
			section.KitchenCoursesEnabled = src.ShowCourses;
			section.FiscalChequeBeforePaymentEnabled = src.FiscalChequeBeforePayment;
			section.PrintBillWithFiscalChequeBeforePaymentEnabled = src.PrintBillWithFiscalChequeBeforePayment;
			section.DefaultOrderType = CreateFrom(src.DefaultOrderType);
			section.DefaultPriceCategory = CreateFrom(src.DefaultPriceCategory);

			return section;
		}

		/// <summary>
		/// Not cached: each call builds a new schema. Only table elements get this projector, so
		/// tables inside the schema resolve through the shared cache.
		/// </summary>
		internal ISectionSchema CreateFrom(IRestaurantSectionSchema source)
		{
			if (source == null)
				return null;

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
		/// Groups are cached by Id and registered before the nested table and terminal projections
		/// run.
		/// </summary>
		internal ITerminalsGroup CreateFrom(IGroup source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ITerminalsGroup)cached;

			var src = source;
			var group = new TerminalsGroup(src.Id);
			cache.Add(group.Id, group);

			// The map is rekeyed by the Id of each source key, so the API dictionary holds Ids
			// instead of section objects.
			group.FiscalSectionMap = src.FiscalSectionMap.ToDictionary(pair => pair.Key.Id, pair => pair.Value);
			group.Name = src.Name;
			group.ServicePrintOvaldeNexit = src.ServicePrintOvaldeNexit;
			group.AskCashierForMultiCashRegisterPayment = src.AskCashierForMultiCashRegisterPayment;
			// The price category is read from the default table's section; if the group has no
			// default table or that table has no section, the chain yields null and the category
			// is null.
			group.PriceCategory = CreateFrom(src.DefaultTable?.TryGetSection()?.DefaultPriceCategory);
			group.MaxCourseNumber = src.MaxCourseNumber;
			group.ServiceMode = src.ServiceMode.ToApiServiceMode();
			group.IsTabMode = src.IsTabMode;
			group.DefaultTable = CreateFrom(src.DefaultTable);
			group.MainTerminal = CreateFrom(src.MainTerminal);
			// The method group resolves to the terminal overload, so each standby terminal also
			// goes through the cache.
			group.StandbyTerminals = src.StandbyTerminals.Select(CreateFrom).ToList();

			return group;
		}

		/// <summary>
		/// Only the friendly name is copied; terminals are cached by Id like the other entities.
		/// </summary>
		internal ITerminal CreateFrom(Brarovo.CashServer.Services.Data.ITerminal source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (ITerminal)cached;

			var src = source;
			var terminal = new Terminal(src.Id);
			cache.Add(terminal.Id, terminal);

			terminal.Name = src.FriendlyName;

			return terminal;
		}

		/// <summary>
		/// Not cached: a new restaurant object is built on each call, mixing source properties with
		/// values read live from salary settings, license and configuration services.
		/// </summary>
		internal IRestaurant CreateFrom(IFrontCorporatedProperties source)
		{
			if (source == null)
				return null;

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
		/// Delivery duration and payment time option come from configuration, while the other
		/// values come from the source settings.
		/// </summary>
		internal IDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IDeliverySettings source)
		{
			if (source == null)
				return null;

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
		/// ToList gives the API object its own list of product Ids.
		/// </summary>
		internal IAutoAdditionSettings CreateFrom(Brarovo.CashServer.Services.Data.IAutoAdditionSettings source)
		{
			if (source == null)
				return null;

			return new AutoAdditionSettings()
			{
				AutoAdditionProductIds = source.AutoAdditionProductIds.ToList()
			};
		}

		/// <summary>
		/// The fractional part length is computed by CurrencyHelper from the whole currency rather
		/// than read from a single property.
		/// </summary>
		internal ICurrencySettings CreateFrom(ICurrency source)
		{
			if (source == null)
				return null;

			return new CurrencySettings
			{
				FormatInfo = source.ToNumberFormatInfo(),
				MinimumDenomination = source.GetMinimumDenomination(),
				ShowFractionalPart = source.ShowFractionalPart,
				FractionalPartLength = CurrencyHelper.FractionalPartLength(source),
				IsoName = source.IsoName,
				ShortNameForGui = source.ShortNameForGui,
				ShortName = source.ShortName,
				CentName = source.CentName,
				Code = source.Code,
			};
		}

		/// <summary>
		/// Conceptions use the cache-first pattern and copy only name and code.
		/// </summary>
		internal IConception CreateFrom(Brarovo.CashServer.Services.Data.IConception source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (IConception)cached;

			var src = source;
			var concept = new Conception(src.Id);
			cache.Add(concept.Id, concept);

			concept.Name = src.Name;
			concept.Code = src.Code;

			return concept;
		}

		/// <summary>
		/// Registered before the conception and cash register are projected, so nested projections
		/// that reach this Id again get this instance.
		/// </summary>
		internal IPointOfSale CreateFrom(Brarovo.CashServer.Services.Data.IPointOfSale source)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (IPointOfSale)cached;

			var src = source;
			var pointOfSale = new PointOfSale(src.Id);
			cache.Add(pointOfSale.Id, pointOfSale);

			pointOfSale.Name = src.Name;
			pointOfSale.Conception = CreateFrom(src.Conception);
			pointOfSale.CashRegister = CreateFrom(src.CashRegister);
			pointOfSale.IsDefault = src.IsDefault;

			return pointOfSale;
		}
	}
}
