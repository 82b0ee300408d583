/*
 * Turns cash-server domain objects (orders, order items, users, roles, tables, sections, terminal
 * groups, terminals, restaurant and currency settings, conceptions, points of sale, order types)
 * into the objects of the alias IxteMexApiV8 API. Order projections draw on lazily built caches:
 * an order builder becomes a base order entity, and that entity is used to fetch prices, then
 * discounts, taxes and payment discounts, so each of these depends on values fetched before it.
 * Most identity-bearing entities are registered in the instance's `cache` under their Id before
 * their fields are filled. Repeated or cyclic references therefore resolve to one shared API
 * object. Settings-style objects are built fresh on every call.
 */
extern alias IxteMexApiV8;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data.Assortment;
using IxteMex.Api.V8.Data.Organization;
using IxteMex.Api.V8.Data.Organization.Sections;
using IxteMex.Api.V8.Data.Security;
using IxteMex.Api.V8.Extensions;
using Entity = IxteMex.Api.Data.Entity;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using OrderModel = Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V8.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Every service lookup in this class goes through this shared ServiceFactory instance, so
        /// one projector has no services of its own to configure.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        /// <summary>
        /// Created on first use of Orders; the factory turns an order builder into its base order
        /// entity with ToBaseOrder.
        /// </summary>
        private Cache<OrderModel.IBaseOrderBuilder, IBaseOrderEntity> ordersCache;
        internal Cache<OrderModel.IBaseOrderBuilder, IBaseOrderEntity> Orders
        {
            // The `??` assignment creates the cache once per projector and hands back the same
            // instance on every later read.
            get { return ordersCache ?? (ordersCache = new Cache<OrderModel.IBaseOrderBuilder, IBaseOrderEntity>(o => o.ToBaseOrder())); }
        }

        /// <summary>
        /// Holds the results of CalculateOrGetFixedPriceInfos. Discounts, taxes and payment
        /// discounts all read this cache for the same order, so it is the root of their dependency
        /// chain.
        /// </summary>
        private Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;
        internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices
        {
            // The price list service either calculates prices or returns fixed ones; the projector
            // does not decide which.
            get { return ordersPricesCache ?? (ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>(o => Services.PriceList.CalculateOrGetFixedPriceInfos(o))); }
        }

        private Cache<IBaseOrderEntity, IOrderTaxes> ordersTaxesCache;
        internal Cache<IBaseOrderEntity, IOrderTaxes> OrdersTaxes
        {
            // Taxes need both OrdersPrices and OrdersDiscounts for the same order, so asking for
            // taxes can trigger the price and discount factories first.
            get { return ordersTaxesCache ?? (ordersTaxesCache = new Cache<IBaseOrderEntity, IOrderTaxes>(o => Services.PriceList.CalculateOrGetFixedTaxInfos(o, OrdersPrices[o], OrdersDiscounts[o]))); }
        }

        private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersDiscountsCache;
        internal Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersDiscounts
        {
            // ToArray materializes the applied discounts once, so later readers of the collection
            // do not re-run the discount service.
            get { return ordersDiscountsCache ?? (ordersDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => Services.Discounts.ApplyOrGetFixedDiscounts(o, OrdersPrices[o]).ToArray())); }
        }
        
        /// <summary>
        /// Private, unlike the other order caches, because only the order projections in this class
        /// use it.
        /// </summary>
        private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersPaymentDiscountsCache;
        private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersPaymentDiscounts
        {
            // Keeps only payment discounts that satisfy IsDiscount, computed from this order's
            // cached discounts and prices; the trailing `true` is passed through unchanged to
            // GetPaymentDiscountsForOrder.
            get { return ordersPaymentDiscountsCache ?? (ordersPaymentDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => o.GetPaymentDiscountsForOrder(p => p.IsDiscount(), OrdersDiscounts[o], OrdersPrices[o], true).ToArray())); }
        }

        /// <summary>
        /// Null-tolerant entry point: a null order yields null rather than an exception, while the
        /// five-argument overload below throws on null.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder CreateFrom(IBaseOrderEntity order)
        {
            if (order == null)
                return null;
            // Pulls all four order-derived values from the caches. Taxes are taken after prices
            // but rely on discounts internally, so reading OrdersDiscounts afterwards can reuse a
            // value the tax factory already produced.
            return CreateFrom(
                order,
                OrdersPrices[order],
                OrdersTaxes[order],
                OrdersDiscounts[order],
                OrdersPaymentDiscounts[order]);
        }

        /// <summary>
        /// Lets a caller supply already computed prices, taxes and discounts instead of using the
        /// caches.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder CreateFrom(IBaseOrderEntity order, IOrderPrices prices, IOrderTaxes taxes, IReadOnlyCollection<IAppliedDiscountItem> discounts, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // Non-delivery orders fail this cast, so deliveryOrderEntity is null and the `?.`
            // leaves customerEntity null; only delivery orders carry a customer.
            var deliveryOrderEntity = order as IDeliveryOrderEntity;
            var customerEntity = deliveryOrderEntity?.Delivery.TryGetCustomer();
            // The inner overload takes discounts before taxes, so the arguments are reordered here
            // relative to this method's own parameter list.
            return CreateFrom(order, prices, discounts, taxes, paymentDiscounts, customerEntity);
        }

        /// <summary>
        /// Projects one cooking item in the context of its order builder. A null item gives null,
        /// but a null order throws, because pricing the item needs the order.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCookingItem CreateFrom(ICookingOrderItem item, OrderModel.IBaseOrderBuilder order)
        {
            if (item == null)
            {
                return null;
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // The builder is first turned into a base order entity through the Orders cache, and
            // the pricing caches are keyed by that entity rather than by the builder.
            var orderEntity = Orders[order];
            // Passes prices, discounts and taxes in that order; all three come from the same
            // cached entity, so the item is priced consistently with the rest of the order.
            return CreateFrom(item, orderEntity, OrdersPrices[orderEntity], OrdersDiscounts[orderEntity], OrdersTaxes[orderEntity]);
        }

        /// <summary>
        /// Same pattern as the cooking item overload: a null component gives null, a null order
        /// builder throws, and pricing comes from the order entity's caches.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent component, OrderModel.IBaseOrderBuilder order)
        {
            if (component == null)
            {
                return null;
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            var orderEntity = Orders[order];
            return CreateFrom(component, orderEntity, OrdersPrices[orderEntity], OrdersDiscounts[orderEntity], OrdersTaxes[orderEntity]);
        }

        /// <summary>
        /// Modifier variant of the same pattern: a null modifier returns null and a null order
        /// builder is an error.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderModifierItem CreateFrom(IChoiceBindingEntry modifier, OrderModel.IBaseOrderBuilder order)
        {
            if (modifier == null)
            {
                return null;
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            var orderEntity = Orders[order];
            return CreateFrom(modifier, orderEntity, OrdersPrices[orderEntity], OrdersDiscounts[orderEntity], OrdersTaxes[orderEntity]);
        }

        /// <summary>
        /// Time-pay service item variant: the item is priced through the order entity derived from
        /// the builder.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderServiceItem CreateFrom(ITimePayServiceOrderItem serviceItem, OrderModel.IBaseOrderBuilder order)
        {
            if (serviceItem == null)
            {
                return null;
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            var orderEntity = Orders[order];
            return CreateFrom(serviceItem, orderEntity, OrdersPrices[orderEntity], OrdersDiscounts[orderEntity], OrdersTaxes[orderEntity]);
        }

        /// <summary>
        /// The default Maybe means the caller did not supply a customer, and the delivery's own
        /// customer is used instead.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder CreateFrom(IDeliveryOrderEntity order, Maybe<ICustomerEntity> customer = default(Maybe<ICustomerEntity>))
        {
            if (order == null)
                return null;
            return CreateFrom(
                order,
                OrdersPrices[order],
                OrdersDiscounts[order],
                OrdersTaxes[order],
                OrdersPaymentDiscounts[order],
                customer.GetValueOrDefault(() => order.Delivery.TryGetCustomer()));
        }

        /// <summary>
        /// A null reserve returns null; otherwise the reserve is projected together with its
        /// customer.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Brd.IReserve CreateFrom(IReserveEntity reserve)
        {
            if (reserve == null)
                return null;
            // The customer is fetched by reserve.CustomerId from the common entity store and
            // passed to the two-argument overload.
            return CreateFrom(reserve, Services.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId));
        }

        /// <summary>
        /// Static, so it has no instance of its own and creates a new Projector for the container,
        /// which therefore shares no cached entities with any caller's projector.
        /// </summary>
        internal static Assortment.BarcodeContainer CreateFrom(Pair<string, IContainer> source)
        {
            return new Assortment.BarcodeContainer
            {
                Barcode = source.First,
                Container = new Projector().CreateFrom(source.Second)
            };
        }

        /// <summary>
        /// Users are looked up by Id in `cache`, so projecting the same user twice returns the same
        /// API object.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Security.IUser CreateFrom(IUser source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                // The cast assumes the entry stored under this Id was created as a User; an entry
                // of another type under the same Id would throw InvalidCastException.
                return (IxteMexApiV8::IxteMex.Api.Data.Security.IUser)entity;
            }
            var result = new User(source.Id);
            // The user is registered before its fields are set, so a nested projection that refers
            // back to this Id gets this object instead of recursing again.
            cache.Add(result.Id, result);
            result.Name = source.Name;
            result.Type = source.Type.ToApiUserType();
            // IsSessionOpen is a live query to the user service at projection time, not a field
            // copied from source.
            result.IsSessionOpen = Services.Users.HasPersonalSession(source);
            result.CellPhone = source.CellPhone;
            result.Card = source.Card;
            result.Code = source.Code;
            result.TaxpayerId = source.TaxpayerIdNumber;
            // The API's InsuranceNumber is filled from the source's Snils field.
            result.InsuranceNumber = source.Snils;
            result.AccountingReasonCode = source.AccountingReasonCode;
            result.AssignedToCurrentDepartment = source.AssignedToCurrentDepartment;
            result.PublicExternalData = source.PublicExternalData;
            return result;
        }

        /// <summary>
        /// Roles are cached by Id like users and carry only a Name.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Security.IRole CreateFrom(IRole source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Security.IRole)entity;
            }
            var result = new Role(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            return result;
        }

        /// <summary>
        /// Tables and sections refer to each other, and the cache is what ends the recursion
        /// between them.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable CreateFrom(Brarovo.CashServer.Services.Data.ITable source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable)entity;
            }
            var result = new Table(source.Id);
            // The table is added to `cache` before its section is projected. Example: table 5
            // projects section A; section A projects its Tables, including table 5 again; the
            // TryGetValue check finds the half-filled table 5 and returns it, so the cycle stops.
            cache.Add(result.Id, result);
            result.Number = source.Num;
            result.Name = source.Name;
            result.SeatingCapacity = source.SeatingCapacity;
            // IsActive is the inverse of the source Deleted flag, so a deleted table appears as
            // inactive rather than being left out.
            result.IsActive = !source.Deleted;
            // TryGetSection may yield null, and this method's section overload turns a null
            // section into null.
            result.RestaurantSection = CreateFrom(source.TryGetSection());
            return result;
        }

        internal IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantSection source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection)entity;
            }
            var result = new RestaurantSection(source.Id);
            // Registering before projecting Tables is what lets each table's back-reference to
            // this section hit the cache.
            cache.Add(result.Id, result);
            result.Name = source.Name;
            // ToList runs the projection at once while this projector's cache is in use, rather
            // than deferring it.
            result.Tables = source.Tables.Select(item => CreateFrom(item)).ToList();
            result.TerminalsGroup = CreateFrom(source.Group);
            result.OrderItemCommentsEnabled = source.OrderItemCommentEnabled;
            // The API's grouping flag is read from the source's MixEnabled, and
            // KitchenCoursesEnabled from ShowCourses.
            result.OrderItemsGroupingEnabled = source.MixEnabled;
            result.KitchenCoursesEnabled = source.ShowCourses;
            result.DefaultOrderType = CreateFrom(source.DefaultOrderType);
            result.DefaultPriceCategory = CreateFrom(source.DefaultPriceCategory);
            return result;
        }

        /// <summary>
        /// Schemas carry no Id and are not cached, so each call builds a new SectionSchema.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ISectionSchema CreateFrom(IRestaurantSectionSchema source)
        {
            if (source == null)
            {
                return null;
            }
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
        /// A terminal group links to its default table, its terminals and, through the table, a
        /// section, so it is registered before any of these are projected.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup CreateFrom(IGroup source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup)entity;
            }
            var result = new TerminalsGroup(source.Id);
            cache.Add(result.Id, result);
            // Keys of the fiscal section map are reduced to their Id, so the API map holds Ids
            // instead of source objects; two keys with the same Id would make ToDictionary throw.
            result.FiscalSectionMap = source.FiscalSectionMap.ToDictionary(pair => pair.Key.Id, pair => pair.Value);
            result.Name = source.Name;
            result.ServicePrintOvaldeNexit = source.ServicePrintOvaldeNexit;
            result.AskCashierForMultiCashRegisterPayment = source.AskCashierForMultiCashRegisterPayment;
            // The price category comes from the default table's section. If the group has no
            // default table or the table has no section, the `?.` chain yields null and null is
            // passed to CreateFrom.
            result.PriceCategory = CreateFrom(source.DefaultTable?.TryGetSection()?.DefaultPriceCategory);
            result.MaxCourseNumber = source.MaxCourseNumber;
            result.ServiceMode = source.ServiceMode.ToApiServiceMode();
            result.IsTabMode = source.IsTabMode;
            result.DefaultTable = CreateFrom(source.DefaultTable);
            result.MainTerminal = CreateFrom(source.MainTerminal);
            // The standby terminals go through the same terminal cache as MainTerminal, so a
            // terminal listed in both places becomes one object.
            result.StandbyTerminals = source.StandbyTerminals.Select(item => CreateFrom(item)).ToList();
            return result;
        }

        internal IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal CreateFrom(Brarovo.CashServer.Services.Data.ITerminal source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal)entity;
            }
            var result = new Terminal(source.Id);
            cache.Add(result.Id, result);
            // The API terminal's Name comes from FriendlyName, the only field copied.
            result.Name = source.FriendlyName;
            return result;
        }

        /// <summary>
        /// The restaurant is not cached; each call builds a new object that mixes source fields
        /// with global settings.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.IRestaurant CreateFrom(IFrontCorporatedProperties source)
        {
            if (source == null)
            {
                return null;
            }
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
                AddressShowTypeSettings = source.AddressShowTypeSettings.ToApiAddressShowTypeSettings()
            };
        }

        /// <summary>
        /// Delivery settings are rebuilt on each call and not cached.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.IDeliverySettings CreateFrom(IDeliverySettings source)
        {
            if (source == null)
            {
                return null;
            }
            return new IxteMex.Api.V8.Data.Organization.DeliverySettings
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
        /// Currency settings are projected without caching; the fractional part length is worked
        /// out by CurrencyHelper from the whole currency rather than copied from a field.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.ICurrencySettings CreateFrom(ICurrency source)
        {
            if (source == null)
            {
                return null;
            }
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
                Code = source.Code
            };
        }

        /// <summary>
        /// Conceptions are cached by Id, so points of sale that share a conception reference one
        /// API object.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.IConception CreateFrom(IConception source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Organization.IConception)entity;
            }
            var result = new Conception(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            result.Code = source.Code;
            return result;
        }

        internal IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale CreateFrom(IPointOfSale source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale)entity;
            }
            // Cached before its conception and cash register are projected, matching the order
            // used by the other cached entities.
            var result = new PointOfSale(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            result.Conception = CreateFrom(source.Conception);
            result.CashRegister = CreateFrom(source.CashRegister);
            return result;
        }

        /// <summary>
        /// Order types are cached by Id; sections that share a default order type get the same
        /// instance.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType CreateFrom(IOrderType source)
        {
            if (source == null)
            {
                return null;
            }
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType)entity;
            }
            var result = new OrderType(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            result.OrderServiceType = source.OrderServiceType.ToApiOrderServiceTypes();
            result.IsDefaultForServiceType = source.DefaultForServiceType;
            // As with tables, Deleted is inverted into IsActive rather than hiding deleted order
            // types.
            result.IsActive = !source.Deleted;
            return result;
        }
        
        /// <summary>
        /// Transport settings hold just the server URI and are built fresh on each call.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Organization.ITransportSettings CreateFrom(ITransportSettings source)
        {
            if (source == null)
            {
                return null;
            }
            return new TransportSettings
            {
                ServerUri = source.ServerUri
            };
        }
    }
}
