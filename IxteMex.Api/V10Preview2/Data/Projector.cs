/*
 * Projects cash-server domain objects (orders and their items, users, roles, tables, sections,
 * terminal groups, terminals, restaurant and delivery settings, currencies, conceptions and points
 * of sale) into API data objects. Order projections read from a chain of per-instance lazy caches.
 * A builder becomes a base order entity, prices are computed for it, discounts are applied to
 * those prices, and taxes and payment discounts build on both. Organization entities share one
 * identity cache keyed by Id, so repeated calls for the same Id return the same API instance. Each
 * of those objects is registered before it is filled, so reference loops between tables, sections
 * and terminal groups end at the object already registered.
 */
extern alias IxteMexApiV10;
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
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data.Assortment;
using IxteMex.Api.V10Preview2.Data.Organization;
using IxteMex.Api.V10Preview2.Data.Organization.Sections;
using IxteMex.Api.V10Preview2.Data.Security;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Framework.Common;
using IUser = IxteMexApiV10::IxteMex.Api.Data.Security.IUser;
using IRole = IxteMexApiV10::IxteMex.Api.Data.Security.IRole;
using ITable = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable;
using IRestaurantSection = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITerminal = IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal;
using IDeliverySettings = IxteMexApiV10::IxteMex.Api.Data.Organization.IDeliverySettings;
using IAutoAdditionSettings = IxteMexApiV10::IxteMex.Api.Data.Organization.IAutoAdditionSettings;
using IConception = IxteMexApiV10::IxteMex.Api.Data.Organization.IConception;
using IPointOfSale = IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale;
using IReserve = IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve;
using IDeliveryOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using BarcodeContainer = IxteMex.Api.V10Preview2.Data.Assortment.BarcodeContainer;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class Projector
    {
        #region Properties

        /// <summary>
        /// Resolved from the static ServiceFactory singleton on every access, so the projector
        /// holds no service reference of its own.
        /// </summary>
        private static IServiceFactory Services { get { return ServiceFactory.Instance; } }

        private Cache<IBaseOrderBuilder, IBaseOrderEntity> ordersCache;
        /// <summary>
        /// Created on first access. It turns an order builder into its base order entity, which
        /// lets the item overloads reach the entity-keyed price, discount and tax caches from a
        /// builder.
        /// </summary>
        internal Cache<IBaseOrderBuilder, IBaseOrderEntity> Orders => ordersCache ?? (ordersCache = new Cache<IBaseOrderBuilder, IBaseOrderEntity>(o => o.ToBaseOrder()));

        private Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;
        /// <summary>
        /// Root of the order calculation chain. Prices depend only on the order, and the discount,
        /// tax and payment discount caches all read them.
        /// </summary>
        internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices => ordersPricesCache ?? (ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>(o => Services.PriceList.CalculateOrGetFixedPriceInfos(o)));

        /// <summary>
        /// Taxes come last in the chain. Reading OrdersTaxes for an entity first reads OrdersPrices
        /// and OrdersDiscounts for that same entity.
        /// </summary>
        private Cache<IBaseOrderEntity, IOrderTaxes> ordersTaxesCache;
        // NOTE: здесь и ниже обязательно есть параметр OrdersDiscounts, т.к. скидки - часть расчета налогов,
        // в случае, если мы пробуем рассчитать налоги без закешированных скидок, то будут проблемы с кешем для текущего блюда или частично случившийся пока заказ еще не сохранен в БД
        internal Cache<IBaseOrderEntity, IOrderTaxes> OrdersTaxes => ordersTaxesCache ?? (ordersTaxesCache = new Cache<IBaseOrderEntity, IOrderTaxes>(o => Services.PriceList.CalculateOrGetFixedTaxInfos(o, OrdersPrices[o], OrdersDiscounts[o])));

        /// <summary>
        /// The applied discounts are materialized with ToArray, so readers of the stored collection
        /// enumerate a fixed array instead of re-running the discount service.
        /// </summary>
        private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersDiscountsCache;
        // NOTE: здесь и ниже обязательно есть параметр OrdersPrices, т.к. это gross сумма, на которую распространяются скидки, в случае,
        // если мы пробуем рассчитать скидки с неправильной gross суммой, будут проблемы с кешем для текущего блюда или частично случившейся пока заказ еще не сохранен в БД
        // а также могут быть расхождения с тем, как рассчитывается сумма
        internal Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersDiscounts => ordersDiscountsCache ?? (ordersDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => Services.Discounts.ApplyOrGetFixedDiscounts(o, OrdersPrices[o]).ToArray()));

        private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersPaymentDiscountsCache;
        /// <summary>
        /// Keeps only payment types for which IsDiscount holds, and builds them from the discounts
        /// and prices already stored for the order. It is private because only the order overloads
        /// in this class read it.
        /// </summary>
        private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersPaymentDiscounts => ordersPaymentDiscountsCache ?? (ordersPaymentDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>(o => o.GetPaymentDiscountsForOrder(p => p.IsDiscount(), OrdersDiscounts[o], OrdersPrices[o], true).ToArray()));

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for a null order, whereas the five-argument overload throws. Arguments are
        /// evaluated left to right, so prices are read first, then taxes (which also pull
        /// discounts), then discounts and payment discounts.
        /// </summary>
        internal IOrder CreateFrom(IBaseOrderEntity order)
        {
            return order == null
                ? null
                : CreateFrom(order, OrdersPrices[order], OrdersTaxes[order], OrdersDiscounts[order], OrdersPaymentDiscounts[order]);
        }

        /// <summary>
        /// Takes precomputed values, so a caller that already holds prices, taxes and discounts
        /// skips the caches. It only adds the customer and passes everything to the six-argument
        /// overload, which receives discounts before taxes.
        /// </summary>
        internal IOrder CreateFrom(IBaseOrderEntity order, IOrderPrices prices, IOrderTaxes taxes, IReadOnlyCollection<IAppliedDiscountItem> discounts, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // For a non-delivery order the cast yields null, and so does the customer. For a
            // delivery order the customer comes from TryGetCustomer on its delivery.
            ICustomerEntity customer = (order as IDeliveryOrderEntity)?.Delivery.TryGetCustomer();
            return CreateFrom(order, prices, discounts, taxes, paymentDiscounts, customer);
        }

        /// <summary>
        /// This shape is shared by the item overloads. A null item projects to null, but a null
        /// order is an error, because the item's prices, discounts and taxes can only be read
        /// through its order.
        /// </summary>
        internal IOrderCookingItem CreateFrom(ICookingOrderItem item, IBaseOrderBuilder order)
        {
            if (item == null)
                return null;

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // The builder is converted once, and the resulting entity is the key for all three
            // lookups, so they hit the cache entries of the same entity.
            var entity = Orders[order];
            return CreateFrom(item, entity, OrdersPrices[entity], OrdersDiscounts[entity], OrdersTaxes[entity]);
        }

        /// <summary>
        /// Same flow as the cooking item overload. The product size is passed on unchanged
        /// alongside the order's cached values.
        /// </summary>
        internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent component, IProductSize size, IBaseOrderBuilder order)
        {
            if (component == null)
                return null;

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var entity = Orders[order];
            return CreateFrom(component, size, entity, OrdersPrices[entity], OrdersDiscounts[entity], OrdersTaxes[entity]);
        }

        /// <summary>
        /// Same flow as the component overload, with the modifier's size passed on unchanged.
        /// </summary>
        internal IOrderModifierItem CreateFrom(IChoiceBindingEntry modifier, IProductSize size, IBaseOrderBuilder order)
        {
            if (modifier == null)
                return null;

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var entity = Orders[order];
            return CreateFrom(modifier, size, entity, OrdersPrices[entity], OrdersDiscounts[entity], OrdersTaxes[entity]);
        }

        /// <summary>
        /// Same flow as the cooking item overload, for time-paid service items.
        /// </summary>
        internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem serviceItem, IBaseOrderBuilder order)
        {
            if (serviceItem == null)
                return null;

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var entity = Orders[order];
            return CreateFrom(serviceItem, entity, OrdersPrices[entity], OrdersDiscounts[entity], OrdersTaxes[entity]);
        }

        /// <summary>
        /// A caller that already knows the customer can pass it in. When the Maybe holds no value,
        /// the customer is looked up from the order's delivery instead. Payment discounts are
        /// included, as in the base order overload.
        /// </summary>
        internal IDeliveryOrder CreateFrom(IDeliveryOrderEntity order, Maybe<ICustomerEntity> customer = default(Maybe<ICustomerEntity>))
        {
            return order == null
                ? null
                : CreateFrom(order, OrdersPrices[order], OrdersDiscounts[order], OrdersTaxes[order], OrdersPaymentDiscounts[order], customer.GetValueOrDefault(() => order.Delivery.TryGetCustomer()));
        }

        internal IReserve CreateFrom(IReserveEntity reserve)
        {
            // The customer is fetched by the reserve's CustomerId through the common entity
            // service at projection time. What that lookup yields for an unknown Id is up to the
            // service.
            return reserve == null
                ? null
                : CreateFrom(reserve, Services.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId));
        }

        #endregion

        /// <summary>
        /// Because the method is static, it creates a throwaway Projector. The container is
        /// therefore projected with fresh, empty caches and shares no instances with any other
        /// projector.
        /// </summary>
        internal static BarcodeContainer CreateFrom(Pair<string, IContainer> source)
        {
            return new BarcodeContainer
            {
                Barcode = source.First,
                Container = new Projector().CreateFrom(source.Second)
            };
        }

        #region CreateFrom

        /// <summary>
        /// Follows the identity-cached pattern used by the user, role, table, section, terminal
        /// group, terminal, conception and point-of-sale overloads: look up the Id, otherwise
        /// create the API object, register it, then fill its properties.
        /// </summary>
        internal IUser CreateFrom(Brarovo.CashServer.Services.Data.IUser source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            // One cache serves every entity type and is keyed only by Id, so a hit is cast to the
            // type this overload returns.
            if (cache.TryGetValue(source.Id, out get))
            {
                return (IUser) get;
            }

            Brarovo.CashServer.Services.Data.IUser local = source;
            var result = new User(local.Id);
            // Stored before the fields are filled, the same order every cached overload keeps.
            // This matters most for the table, section and group overloads, which recurse.
            cache.Add(result.Id, result);

            result.Name = local.Name;
            result.Type = local.Type.ToApiUserType();
            // Session state is read from the user service when the user is first projected. Later
            // calls for the same Id return the cached object with that earlier value.
            result.IsSessionOpen = Services.Users.HasPersonalSession(local);
            result.CellPhone = local.CellPhone;
            result.Card = local.Card;
            result.Code = local.Code;
            result.TaxpayerId = local.TaxpayerIdNumber;
            result.InsuranceNumber = local.Snils;
            result.AccountingReasonCode = local.AccountingReasonCode;
            result.AssignedToCurrentDepartment = local.AssignedToCurrentDepartment;
            result.PublicExternalData = local.PublicExternalData;

            return result;
        }

        internal IRole CreateFrom(Brarovo.CashServer.Services.Data.IRole source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            if (cache.TryGetValue(source.Id, out get))
            {
                return (IRole) get;
            }

            Brarovo.CashServer.Services.Data.IRole local = source;
            var result = new Role(local.Id);
            cache.Add(result.Id, result);

            result.Name = local.Name;

            return result;
        }

        internal ITable CreateFrom(Brarovo.CashServer.Services.Data.ITable source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            if (cache.TryGetValue(source.Id, out get))
            {
                return (ITable) get;
            }

            Brarovo.CashServer.Services.Data.ITable local = source;
            var result = new Data.Organization.Sections.Table(local.Id);
            // Added before RestaurantSection is resolved. The section leads to its terminal group,
            // whose DefaultTable can lead back to a table. If that table is this one, the lookup
            // above returns this instance and the recursion stops.
            cache.Add(result.Id, result);

            result.Number = local.Num;
            result.Name = local.Name;
            result.SeatingCapacity = local.SeatingCapacity;
            // A deleted source table projects as inactive, and any other table as active.
            result.IsActive = !local.Deleted;
            // TryGetSection may give null, and the section overload maps null to null.
            result.RestaurantSection = CreateFrom(local.TryGetSection());

            return result;
        }

        internal IRestaurantSection CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantSection source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            if (cache.TryGetValue(source.Id, out get))
            {
                return (IRestaurantSection) get;
            }

            Brarovo.CashServer.Services.Data.IRestaurantSection local = source;
            var result = new RestaurantSection(local.Id);
            // Registered first, because the terminal group resolved below can reach this section
            // again through its default table.
            cache.Add(result.Id, result);

            result.Name = local.Name;
            result.TerminalsGroup = CreateFrom(local.Group);
            // A missing kitchen color stays null instead of being converted.
            result.KitchenColor = local.KitchenColor?.ToApiColor();
            result.OrderItemCommentsEnabled = local.OrderItemCommentEnabled;
            result.OrderItemsGroupingEnabled = local.MixEnabled;
            result.KitchenCoursesEnabled = local.ShowCourses;
            result.FiscalChequeBeforePaymentEnabled = local.FiscalChequeBeforePayment;
            result.PrintBillWithFiscalChequeBeforePaymentEnabled = local.PrintBillWithFiscalChequeBeforePayment;
            result.DefaultOrderType = CreateFrom(local.DefaultOrderType);
            result.DefaultPriceCategory = CreateFrom(local.DefaultPriceCategory);

            return result;
        }

        /// <summary>
        /// Schemas are not identity-cached, so each call builds a new object. Table elements are
        /// converted with this projector, so their tables go through the same identity cache as
        /// everything else.
        /// </summary>
        internal ISectionSchema CreateFrom(IRestaurantSectionSchema source)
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

        internal ITerminalsGroup CreateFrom(IGroup source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            if (cache.TryGetValue(source.Id, out get))
            {
                return (ITerminalsGroup) get;
            }

            IGroup local = source;
            var result = new TerminalsGroup(local.Id);
            // Registered before DefaultTable and the terminals are resolved, since the default
            // table's section points back to this group.
            cache.Add(result.Id, result);

            // Re-keys the fiscal section map by the Id of each source key. ToDictionary throws if
            // two keys share an Id.
            result.FiscalSectionMap = local.FiscalSectionMap.ToDictionary(pair => pair.Key.Id, pair => pair.Value);
            result.Name = local.Name;
            result.ServicePrintOvaldeNexit = local.ServicePrintOvaldeNexit;
            result.AskCashierForMultiCashRegisterPayment = local.AskCashierForMultiCashRegisterPayment;
            // Taken from the default table's section. The null-conditional chain passes null when
            // the group has no default table or that table has no section.
            result.PriceCategory = CreateFrom(local.DefaultTable?.TryGetSection()?.DefaultPriceCategory);
            result.MaxCourseNumber = local.MaxCourseNumber;
            result.ServiceMode = local.ServiceMode.ToApiServiceMode();
            result.IsTabMode = local.IsTabMode;
            result.DefaultTable = CreateFrom(local.DefaultTable);
            result.MainTerminal = CreateFrom(local.MainTerminal);
            // Each standby terminal goes through the cached terminal overload, and ToList
            // materializes the list immediately.
            result.StandbyTerminals = local.StandbyTerminals.Select(CreateFrom).ToList();

            return result;
        }

        /// <summary>
        /// Only the friendly name is carried over besides the Id.
        /// </summary>
        internal ITerminal CreateFrom(Brarovo.CashServer.Services.Data.ITerminal source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            if (cache.TryGetValue(source.Id, out get))
            {
                return (ITerminal) get;
            }

            Brarovo.CashServer.Services.Data.ITerminal local = source;
            var result = new Data.Organization.Terminal(local.Id);
            cache.Add(result.Id, result);

            result.Name = local.FriendlyName;

            return result;
        }

        /// <summary>
        /// Not cached, so each call builds a new object. It mixes fields of the source with salary
        /// settings, license data and global configuration, all read at call time.
        /// </summary>
        internal IRestaurant CreateFrom(IFrontCorporatedProperties source)
        {
            if (source == null)
            {
                return null;
            }

            return new Data.Organization.Restaurant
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
                PackedStatusOnCookingEnabled = Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled,
            };
        }

        /// <summary>
        /// DefaultDeliveryDuration and DeliveryPaymentTimeOption come from global configuration,
        /// not from the source. They are therefore the same whichever settings object is passed in.
        /// </summary>
        internal IDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IDeliverySettings source)
        {
            if (source == null)
            {
                return null;
            }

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
        /// ToList copies the product ids into a new list, so the result does not follow later
        /// changes to the source sequence.
        /// </summary>
        internal IAutoAdditionSettings CreateFrom(Brarovo.CashServer.Services.Data.IAutoAdditionSettings source)
        {
            if (source == null)
            {
                return null;
            }

            return new AutoAdditionSettings
            {
                AutoAdditionProductIds = source.AutoAdditionProductIds.ToList()
            };
        }

        /// <summary>
        /// Built fresh on every call. The fractional part length is computed by CurrencyHelper from
        /// the currency rather than read from one of its properties.
        /// </summary>
        internal ICurrencySettings CreateFrom(Brarovo.Framework.Common.Currency.ICurrency source)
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
                FractionalPartLength = Brarovo.Framework.Common.Currency.CurrencyHelper.FractionalPartLength(source),
                IsoName = source.IsoName,
                ShortNameForGui = source.ShortNameForGui,
                ShortName = source.ShortName,
                CentName = source.CentName,
                Code = source.Code
            };
        }

        /// <summary>
        /// Cached by Id like the other organization entities. Only the name and code are copied.
        /// </summary>
        internal IConception CreateFrom(Brarovo.CashServer.Services.Data.IConception source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            if (cache.TryGetValue(source.Id, out get))
            {
                return (IConception) get;
            }

            Brarovo.CashServer.Services.Data.IConception local = source;
            var result = new Data.Organization.Conception(local.Id);
            cache.Add(result.Id, result);

            result.Name = local.Name;
            result.Code = local.Code;

            return result;
        }

        /// <summary>
        /// The conception and cash register are resolved through their own overloads. Because
        /// conceptions are identity-cached, several points of sale sharing one conception map to a
        /// single API instance.
        /// </summary>
        internal IPointOfSale CreateFrom(Brarovo.CashServer.Services.Data.IPointOfSale source)
        {
            if (source == null)
            {
                return null;
            }

            Entity get;
            if (cache.TryGetValue(source.Id, out get))
            {
                return (IPointOfSale) get;
            }

            Brarovo.CashServer.Services.Data.IPointOfSale local = source;
            var result = new PointOfSale(local.Id);
            cache.Add(result.Id, result);

            result.Name = local.Name;
            result.Conception = CreateFrom(local.Conception);
            result.CashRegister = CreateFrom(local.CashRegister);
            result.IsDefault = local.IsDefault;

            return result;
        }

        #endregion
    }
}
