/*
 * Turns cash-server domain objects (orders and their items, reserves, users, roles, tables,
 * sections, terminals, point-of-sale and organization settings) into V7 API data objects. Order
 * conversions work from an order entity: a builder is first turned into an entity through the
 * Orders cache, then prices, discounts and taxes for that entity are looked up through three more
 * caches. Taxes need prices and discounts, and discounts need prices, so a tax lookup pulls in the
 * other two. Entity-like results are stored by Id in the projector's shared cache and registered
 * before their fields are filled, so cyclic references resolve to one instance; settings objects
 * are built fresh on each call.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Marketing;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Extensions;
using FromService = Brarovo.CashServer.Services.ServiceFactory;
using ITransportSettings = Brarovo.CashServer.Services.Data.ITransportSettings;

using ApiCurrencySettings = IxteMex.Api.V7.Data.Organization.CurrencySettings;
using ICurrencySettings = IxteMexApiV7::IxteMex.Api.Data.Organization.ICurrencySettings;
using ApiDeliverySettings = IxteMex.Api.V7.Data.Organization.DeliverySettings;
using IDeliverySettings = IxteMexApiV7::IxteMex.Api.Data.Organization.IDeliverySettings;
using ApiRestaurantSection = IxteMex.Api.V7.Data.Organization.Sections.RestaurantSection;
using ApiRestaurant = IxteMex.Api.V7.Data.Organization.Restaurant;
using IRestaurant = IxteMexApiV7::IxteMex.Api.Data.Organization.IRestaurant;
using ApiSectionSchema = IxteMex.Api.V7.Data.Organization.Sections.SectionSchema;
using ApiTerminalsGroup = IxteMex.Api.V7.Data.Organization.TerminalsGroup;
using ApiTransportSettings = IxteMex.Api.V7.Data.Organization.TransportSettings;
using ApiDeliveryOrder = IxteMex.Api.V7.Data.Orders.DeliveryOrder;
using ApiOrderCompoundItemComponent = IxteMex.Api.V7.Data.Orders.OrderCompoundItemComponent;
using ApiOrderModifierItem = IxteMex.Api.V7.Data.Orders.OrderModifierItem;
using ApiOrderServiceItem = IxteMex.Api.V7.Data.Orders.OrderServiceItem;
using ApiConception = IxteMex.Api.V7.Data.Organization.Conception;
using ApiOrderType = IxteMex.Api.V7.Data.Organization.OrderType;
using ApiPaymentType = IxteMex.Api.V7.Data.Payments.PaymentType;
using ApiPointOfSale = IxteMex.Api.V7.Data.Organization.PointOfSale;
using ApiProduct = IxteMex.Api.V7.Data.Assortment.Product;
using ApiProductGroup = IxteMex.Api.V7.Data.Assortment.ProductGroup;
using ApiProductSize = IxteMex.Api.V7.Data.Assortment.ProductSize;
using ApiReserve = IxteMex.Api.V7.Data.Brd.Reserve;
using ApiRole = IxteMex.Api.V7.Data.Security.Role;
using ApiTable = IxteMex.Api.V7.Data.Organization.Sections.Table;
using ApiTerminal = IxteMex.Api.V7.Data.Organization.Terminal;
using ApiUser = IxteMex.Api.V7.Data.Security.User;
using IReserve = IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve;
using IRestaurantSection = IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using IRole = IxteMexApiV7::IxteMex.Api.Data.Security.IRole;
using IUser = IxteMexApiV7::IxteMex.Api.Data.Security.IUser;

namespace IxteMex.Api.V7.Data
{
	internal sealed partial class Projector
	{
	    /// <summary>
	    /// Backing fields for the lazily created caches below; they stay null until the matching
	    /// property is first read.
	    /// </summary>
	    private Cache<IBaseOrderBuilder, IBaseOrderEntity> ordersCache;
	    private Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;
	    private Cache<IBaseOrderEntity, IOrderTaxes> ordersTaxesCache;
	    private Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> ordersDiscountsCache;

		/// <summary>
		/// Every service access in this class goes through the ServiceFactory singleton, so the
		/// projector holds no service references of its own.
		/// </summary>
		private static IServiceFactory Services { get { return FromService.Instance; } }

		/// <summary>
		/// Turns an order builder into its base order entity through ToBaseOrder; the item
		/// overloads below use this so that prices, discounts and taxes are keyed by the entity,
		/// not the builder.
		/// </summary>
		internal Cache<IBaseOrderBuilder, IBaseOrderEntity> Orders
		{
			get
			{
				return ordersCache ?? ( ordersCache = new Cache<IBaseOrderBuilder, IBaseOrderEntity>( o => o.ToBaseOrder() ) );
			}
		}

		/// <summary>
		/// Prices for an order entity come from the price list service, which either calculates
		/// them or returns prices already fixed on the order.
		/// </summary>
		internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices
		{
			get
			{
				return ordersPricesCache
					?? ( ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>( o => Services.PriceList.CalculateOrGetFixedPriceInfos( o ) ) );
			}
		}

		/// <summary>
		/// The tax factory reads OrdersPrices and OrdersDiscounts for the same entity, so a first
		/// tax lookup also triggers price and discount lookups for that order.
		/// </summary>
		internal Cache<IBaseOrderEntity, IOrderTaxes> OrdersTaxes
		{
			get
			{
				return ordersTaxesCache
					?? ( ordersTaxesCache = new Cache<IBaseOrderEntity, IOrderTaxes>( o => Services.PriceList.CalculateOrGetFixedTaxInfos( o, OrdersPrices[ o ], OrdersDiscounts[ o ] ) ) );
			}
		}

		/// <summary>
		/// Discounts are applied on top of the cached prices, and the result is copied into an
		/// array so the cache holds a read-only collection rather than a lazy sequence.
		/// </summary>
		internal Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>> OrdersDiscounts
		{
			get
			{
				return ordersDiscountsCache
					?? ( ordersDiscountsCache = new Cache<IBaseOrderEntity, IReadOnlyCollection<IAppliedDiscountItem>>( o => Services.Discounts.ApplyOrGetFixedDiscounts( o, OrdersPrices[ o ] ).ToArray() ) );
			}
		}

		/// <summary>
		/// Null-tolerant entry point: a null order yields null, otherwise all three derived values
		/// come from the caches and go to the explicit overload.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder CreateFrom( IBaseOrderEntity order )
		{
		    if ( order == null )
		    {
		        return null;
		    }
		    return this.CreateFrom( order, OrdersPrices[ order ], OrdersTaxes[ order ], OrdersDiscounts[ order ] );
		}

		/// <summary>
		/// Unlike the overload above, a null order throws here, because the caller is expected to
		/// have supplied the prices, taxes and discounts itself.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder CreateFrom( IBaseOrderEntity order, IOrderPrices prices, IOrderTaxes taxes, IReadOnlyCollection<IAppliedDiscountItem> discounts )
		{
			if ( order == null ) throw new ArgumentNullException( "order" );

			// Only delivery orders carry a customer; for any other order type the customer stays
			// null.
			var deliveryOrder = order as IDeliveryOrderEntity;
			var customer = deliveryOrder != null ? deliveryOrder.Delivery.TryGetCustomer() : null;

			// The next overload takes discounts before taxes, so the arguments are passed in a
			// different order than this method received them.
			return this.CreateFrom( order, prices, discounts, taxes, customer );
		}

		/// <summary>
		/// A null item yields null, while a null order throws: an item cannot be projected without
		/// its order's totals.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem CreateFrom( ICookingOrderItem item, IBaseOrderBuilder order )
		{
			if ( item == null ) return null;
			if ( order == null ) throw new ArgumentNullException( "order" );

			// The builder is converted once and the same entity is used as the key for all three
			// lookups, so the item sees the same prices, discounts and taxes as its order.
			var o = Orders[ order ];
			return CreateFrom( item, o, OrdersPrices[ o ], OrdersDiscounts[ o ], OrdersTaxes[ o ] );
		}

		/// <summary>
		/// Same pattern as the cooking item overload, applied to a compound item component.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent CreateFrom( ICompoundItemComponent component, IBaseOrderBuilder order )
		{
			if ( component == null ) return null;
			if ( order == null ) throw new ArgumentNullException( "order" );

			var o = Orders[ order ];
			return CreateFrom( component, o, OrdersPrices[ o ], OrdersDiscounts[ o ], OrdersTaxes[ o ] );
		}

		/// <summary>
		/// Same pattern, applied to a modifier entry; its prices, discounts and taxes come from the
		/// owning order.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem CreateFrom( IChoiceBindingEntry modifier, IBaseOrderBuilder order )
		{
			if ( modifier == null ) return null;
			if ( order == null ) throw new ArgumentNullException( "order" );

			var o = Orders[ order ];
			return CreateFrom( modifier, o, OrdersPrices[ o ], OrdersDiscounts[ o ], OrdersTaxes[ o ] );
		}

		/// <summary>
		/// Same pattern, applied to a time-paid service item.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderServiceItem CreateFrom( ITimePayServiceOrderItem serviceItem, IBaseOrderBuilder order )
		{
			if ( serviceItem == null ) return null;
			if ( order == null ) throw new ArgumentNullException( "order" );

			var o = Orders[ order ];
			return CreateFrom( serviceItem, o, OrdersPrices[ o ], OrdersDiscounts[ o ], OrdersTaxes[ o ] );
		}

		/// <summary>
		/// The customer parameter defaults to an empty Maybe, which lets a caller pass a customer
		/// it already has and skip the lookup.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder CreateFrom( IDeliveryOrderEntity order, Maybe<ICustomerEntity> customer = default( Maybe<ICustomerEntity> ) )
		{
		    if ( order == null )
		    {
		        return null;
		    }
		    // The delegate runs only when no customer was supplied, and then reads the customer
		    // from the order's delivery.
		    return this.CreateFrom( order, OrdersPrices[ order ], OrdersDiscounts[ order ], OrdersTaxes[ order ],
				customer.GetValueOrDefault( () => order.Delivery.TryGetCustomer() ) );
		}

		/// <summary>
		/// Null reserves map to null; otherwise the reserve's customer is loaded by CustomerId
		/// before projecting.
		/// </summary>
		internal IReserve CreateFrom( IReserveEntity reserve )
		{
		    if ( reserve == null )
		    {
		        return null;
		    }
		    // The customer is looked up from the common entities service, so the result depends on
		    // that store and not on the reserve object alone.
		    return CreateFrom( reserve, Services.CommonEntities.Get<ICustomerEntity>( reserve.CustomerId ) );
		}

        /// <summary>
        /// Static, so it creates its own Projector for the container; the container projection
        /// therefore does not share identity caching with any caller's projector.
        /// </summary>
        internal static IxteMex.Api.V7.Data.Assortment.BarcodeContainer CreateFrom( Pair<string, IContainer> source )
        {
            return
                new V7.Data.Assortment.BarcodeContainer()
                {
                    Barcode = source.First,
                    Container = new Projector().CreateFrom( source.Second )
                };
        }

		/// <summary>
		/// Cached by Id: a second call for the same user returns the instance built the first time,
		/// even if the source has changed since then.
		/// </summary>
		internal IUser CreateFrom( Brarovo.CashServer.Services.Data.IUser source )
		{
		    if ( source == null )
		    {
		        return null;
		    }
		    IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IUser)cached;
            }

            var destination = new ApiUser( source.Id );
            // The new object is registered before its fields are filled, so any nested projection
            // that refers back to the same Id gets this instance instead of recursing.
            cache.Add( destination.Id, destination );

            destination.Name = source.Name;
            destination.Type = source.Type.ToApiUserType();
            // The session flag is queried from the users service at projection time, not taken
            // from the source object.
            destination.IsSessionOpen = Services.Users.HasPersonalSession( source );
            destination.CellPhone = source.CellPhone;
            destination.Card = source.Card;
            destination.Code = source.Code;
            destination.TaxpayerId = source.TaxpayerIdNumber;
            // The insurance number is copied from the source's Snils property.
            destination.InsuranceNumber = source.Snils;

            return destination;
		}

		/// <summary>
		/// Same cache-first pattern as users; only the name is copied.
		/// </summary>
		internal IRole CreateFrom( Brarovo.CashServer.Services.Data.IRole source )
		{
		    if ( source == null )
		    {
		        return null;
		    }
		    IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IRole)cached;
            }

            var destination = new ApiRole( source.Id );
            cache.Add( destination.Id, destination );

            destination.Name = source.Name;

            return destination;
		}

		/// <summary>
		/// Tables and sections refer to each other. For table T in section S, T is cached first,
		/// then projecting S walks S.Tables, finds T in the cache and reuses it, so the cycle ends
		/// there.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable CreateFrom( ITable source )
		{
		    if ( source == null )
		    {
		        return null;
		    }
		    IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable)cached;
            }

            var destination = new ApiTable( source.Id );
            cache.Add( destination.Id, destination );

            destination.Number = source.Num;
            destination.Name = source.Name;
            destination.SeatingCapacity = source.SeatingCapacity;
            // The API exposes activity, so the source's Deleted flag is inverted: a deleted table
            // becomes IsActive false.
            destination.IsActive = !source.Deleted;
            destination.RestaurantSection = CreateFrom( source.TryGetSection() );

            return destination;
		}

        /// <summary>
        /// Registration before filling matters most here: the section projects its tables, each of
        /// which projects its section back, and that call returns this cached instance.
        /// </summary>
        internal IRestaurantSection CreateFrom( Brarovo.CashServer.Services.Data.IRestaurantSection source )
        {
            if ( source == null )
            {
                return null;
            }
            IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IRestaurantSection)cached;
            }

            var destination = new ApiRestaurantSection( source.Id );
            cache.Add( destination.Id, destination );

            destination.Name = source.Name;
            // The list is materialized with ToList so every table is projected now, while the
            // cache is in its current state.
            destination.Tables = source.Tables.Select( item => CreateFrom( item ) ).ToList();
            destination.TerminalsGroup = CreateFrom( source.Group );
            destination.OrderItemCommentsEnabled = source.OrderItemCommentEnabled;
            destination.OrderItemsGroupingEnabled = source.MixEnabled;
            destination.KitchenCoursesEnabled = source.ShowCourses;
            destination.DefaultOrderType = CreateFrom(source.DefaultOrderType);
            destination.DefaultPriceCategory = CreateFrom( source.DefaultPriceCategory );

            return destination;
        }

	    /// <summary>
	    /// Not cached; a new schema object is built on each call from the section's width, height,
	    /// version and drawing objects.
	    /// </summary>
	    internal IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ISectionSchema CreateFrom( IRestaurantSectionSchema source )
	    {
		    if ( source == null )
		    {
			    return null;
		    }
		    return
			    new ApiSectionSchema()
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
        /// Same cache-first pattern; the group also links to its default table and main terminal,
        /// which may bring in sections and their tables.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup CreateFrom( IGroup source )
        {
            if ( source == null )
            {
                return null;
            }
            IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup)cached;
            }

            var destination = new ApiTerminalsGroup( source.Id );
            cache.Add( destination.Id, destination );

            destination.Name = source.Name;
            destination.ServicePrintOvaldeNexit = source.ServicePrintOvaldeNexit;
            destination.AskCashierForMultiCashRegisterPayment = source.AskCashierForMultiCashRegisterPayment;
            // The price category comes from the default table's section; the null-conditional
            // chain passes null when the group has no default table or the table has no section.
            destination.PriceCategory = CreateFrom( source.DefaultTable?.TryGetSection()?.DefaultPriceCategory );
            destination.MaxCourseNumber = source.MaxCourseNumber;
            destination.IsTabMode = source.IsTabMode;
            // The default table goes through the cache, so it is the same instance reached through
            // the section's tables.
            destination.DefaultTable = CreateFrom( source.DefaultTable );
            destination.MainTerminal = CreateFrom( source.MainTerminal );

            return destination;
        }

        /// <summary>
        /// Cached by Id; only the friendly name is copied into Name.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal CreateFrom( ITerminal source )
        {
            if ( source == null )
            {
                return null;
            }
            IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal)cached;
            }

            var destination = new ApiTerminal( source.Id );
            cache.Add( destination.Id, destination );

            destination.Name = source.FriendlyName;

            return destination;
        }

        /// <summary>
        /// Not cached; each call builds a new restaurant from the source properties plus values
        /// read live from salary settings, license and configuration services.
        /// </summary>
        internal IRestaurant CreateFrom( IFrontCorporatedProperties source )
        {
            if ( source == null )
            {
                return null;
            }
            // UsePersonalRoles comes from the salary settings StrictScheduleCheck flag, and the
            // company name comes from the license, apart from the source's LegalName.
            return
                new ApiRestaurant
                    {
						DepartmentId = source.DepartmentId,
						DepartmentCode = source.DepartmentCode,
                        Name = source.CompanyName,
                        Address = source.Address,
                        Currency = CreateFrom( source.Currency ),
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
						CourseCustomNames = Services.Config.CorporatedProps.CourseCustomNames
                    };
        }

	    /// <summary>
	    /// Not cached; a null source gives null.
	    /// </summary>
	    internal IDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IDeliverySettings source)
	    {
	        if ( source == null )
	        {
	            return null;
	        }
	        // DefaultDeliveryDuration and DeliveryPaymentTimeOption come from global
	        // configuration, not from the source, so two different sources give the same values
	        // for those two.
	        return new ApiDeliverySettings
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
	    /// Not cached; the currency is turned into number formatting, a minimum denomination and a
	    /// fractional-part flag.
	    /// </summary>
	    internal ICurrencySettings CreateFrom(Brarovo.Framework.Common.Currency.ICurrency source)
	    {
		    if ( source == null)
		    {
			    return null;
		    }
		    return new ApiCurrencySettings()
		    {
			    FormatInfo = source.ToNumberFormatInfo(),
			    MinimumDenomination = source.GetMinimumDenomination(),
			    ShowFractionalPart = source.ShowFractionalPart
		    };
	    }

        /// <summary>
        /// Same cache-first pattern; the name and code are copied.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Organization.IConception CreateFrom( IConception source )
        {
            if ( source == null )
            {
                return null;
            }
            IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IxteMexApiV7::IxteMex.Api.Data.Organization.IConception)cached;
            }

            var destination = new ApiConception( source.Id );
            cache.Add( destination.Id, destination );

            destination.Name = source.Name;
            destination.Code = source.Code;

            return destination;
        }

		/// <summary>
		/// Cached before its conception and cash register are projected, so those nested calls can
		/// take part in the same identity cache.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale CreateFrom(IPointOfSale source)
		{
		    if ( source == null )
		    {
		        return null;
		    }
		    IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale)cached;
            }

            var destination = new ApiPointOfSale( source.Id );
            cache.Add( destination.Id, destination );

            destination.Name = source.Name;
            // Conceptions are cached too, so points of sale that share a conception reference one
            // API object.
            destination.Conception = CreateFrom( source.Conception );
            destination.CashRegister = CreateFrom( source.CashRegister );

		    return destination;
		}

		/// <summary>
		/// Same cache-first pattern; the service type is mapped through the API extension.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType CreateFrom(IOrderType source)
		{
		    if ( source == null )
		    {
		        return null;
		    }
		    IxteMex.Api.Data.Entity cached;
            if ( cache.TryGetValue( source.Id, out cached ) )
            {
                return (IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType)cached;
            }

            var destination = new ApiOrderType( source.Id );
            cache.Add( destination.Id, destination );

            destination.Name = source.Name;
            destination.OrderServiceType = source.OrderServiceType.ToApiOrderServiceTypes();
            destination.IsDefaultForServiceType = source.DefaultForServiceType;
            // As with tables, the Deleted flag is inverted into IsActive.
            destination.IsActive = !source.Deleted;

            return destination;
		}

		/// <summary>
		/// Not cached; only the server URI is carried over.
		/// </summary>
		internal IxteMexApiV7::IxteMex.Api.Data.Organization.ITransportSettings CreateFrom( ITransportSettings source )
		{
			if ( source == null ) return null;

			return new ApiTransportSettings { ServerUri = source.ServerUri };
		}
	}
}
