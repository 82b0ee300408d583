/*
 * Adapts server-side Data entities to the print-template wrapper interfaces, so templates read
 * restaurant data through read-only views. WrapContext holds one lookup per entity kind: each
 * Cache is built with a factory lambda that creates the wrapper for a source object, and the
 * tables dictionary stores wrappers by source table. Wrappers that point at other entities, such
 * as Table's Section, get the context and resolve those references through it when read, not when
 * built. WrapOrGetWrapped overloads throw ArgumentNullException on null input, while
 * NullSafeWrapOrGetWrapped overloads return null for it.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates;
using Data = Brarovo.CashServer.Services.Data;
using RmsEntityWrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers {
	/// <summary>
	/// Every property reads the wrapped section when it is accessed, so a template sees the
	/// section's current values, not a snapshot. Some names differ from the source:
	/// PrintProductItemCommentInCheque reads OrderItemCommentInCheque, and DisplayGuests reads
	/// ShowGuestsInOrder.
	/// </summary>
	internal sealed class RestaurantSection : RmsEntityWrappers.IRestaurantSection {
		private readonly Data.IRestaurantSection restaurantSection;

		/// <summary>
		/// The section is required because every property dereferences it without a null check.
		/// </summary>
		internal RestaurantSection( Data.IRestaurantSection restaurantSection ) {
			if( restaurantSection == null ) {
				throw new ArgumentNullException( "restaurantSection" );
			}
			this.restaurantSection = restaurantSection;
		}

		public string Name {
			get {
				return restaurantSection.Name;
			}
		}

		public bool PrintProductItemCommentInCheque {
			get {
				return restaurantSection.OrderItemCommentInCheque;
			}
		}
		
		public bool PrintBarcodeInServiceCheque {
			get {
				// Any barcode type other than Never counts as printing a barcode. Adding a new enum
				// value that means "no barcode" would need to be excluded here too.
				return restaurantSection.PrintKitchenBarcodeType != RmsEntityWrappers.PrintKitchenBarcodeType.Never;
			}
		}

		/// <summary>
		/// Passed through unchanged; the source property already has the wrapper's enum type, which
		/// is also why the comparison in PrintBarcodeInServiceCheque needs no conversion.
		/// </summary>
		public RmsEntityWrappers.PrintKitchenBarcodeType PrintKitchenBarcodeType {
			get { return restaurantSection.PrintKitchenBarcodeType; }
		}

		public bool DisplayGuests {
			get {
				return restaurantSection.ShowGuestsInOrder;
			}
		}

		public bool PrintSummaryServiceCheque {
			get {
				// Not a stored flag: the value comes from a helper method called on the source
				// section, so its logic lives outside this wrapper.
				return restaurantSection.ShouldPrintSummaryServiceCheque();
			}
		}

	}

	/// <summary>
	/// Wraps a table together with the section it was wrapped for. The section is kept as a raw
	/// Data object and wrapped only when Section is read.
	/// </summary>
	internal sealed class Table : RmsEntityWrappers.ITable {
		private readonly Data.ITable table;
		private readonly Data.IRestaurantSection restaurantSection;
		private readonly WrapContext context;

		/// <summary>
		/// All three arguments are required: Section needs both the raw section and the context,
		/// and Number and Name need the table.
		/// </summary>
		internal Table( Data.ITable table, Data.IRestaurantSection restaurantSection, WrapContext context ) {
			if( table == null ) {
				throw new ArgumentNullException( "table" );
			}
			if( restaurantSection == null ) {
				throw new ArgumentNullException( "restaurantSection" );
			}
			if( context == null ) {
				throw new ArgumentNullException( "context" );
			}

			this.table = table;
			this.context = context;
			this.restaurantSection = restaurantSection;
		}

		public int Number {
			get {
				return table.Num;
			}
		}

		public string Name {
			get {
				return table.Name;
			}
		}

		public RmsEntityWrappers.IRestaurantSection Section {
			get {
				// Resolves through the context's section cache instead of creating a
				// RestaurantSection here, so the section wrapper comes from the same lookup as
				// every other section the context hands out.
				return context.WrapOrGetWrapped( restaurantSection );
			}
		}
	}

	/// <summary>
	/// Read-through view of a user; each property forwards to the source on every access.
	/// </summary>
	internal sealed class User : RmsEntityWrappers.IUser {
		private readonly Data.IUser user;
		internal User( Data.IUser user ) {
			if( user == null ) {
				throw new ArgumentNullException( "user" );
			}
			this.user = user;
		}

		public string Name {
			get { return user.Name; }
		}

		public string Card {
			get { return user.Card; }
		}

		public string Code {
			get { return user.Code; }
		}

		public string RoleName {
			get { 
				// The main role is read once into a local so the null check and the Name read use
				// the same object.
				var mainRole = user.MainRole;
				// A user without a main role gives a null RoleName, not an exception, so templates
				// must allow for a missing role.
				return mainRole != null ? mainRole.Name : null;
			}
		}

		public bool IsEmployee {
			get { return user.IsEmployee; }
		}

		public bool IsSystem {
			get { return user.IsSystem; }
		}

		public bool IsClient {
			get { return user.IsClient; }
		}

		public bool IsSupplier {
			get { return user.IsSupplier; }
		}

		public string FirstName {
			get { return user.FirstName; }
		}

		public string MiddleName {
			get { return user.MiddleName; }
		}

		public string LastName {
			get { return user.LastName; }
		}
	}

	/// <summary>
	/// Holds the wrapper lookups for one context. Wrappers built with this context resolve their
	/// related entities through it.
	/// </summary>
	public sealed class WrapContext {
		/// <summary>
		/// These six caches have no initializer because their factories pass this to the wrapper,
		/// and a C# field initializer cannot refer to this. They are assigned in the constructor
		/// instead.
		/// </summary>
		private readonly Cache<Data.IProduct, RmsEntityWrappers.IProduct> productsCache;
		private readonly Cache<Data.IDonationType, RmsEntityWrappers.IDonationType> donationTypesCache;
		private readonly Cache<Data.IPaymentType, RmsEntityWrappers.IPaymentType> paymentTypesCache;
		private readonly Cache<Data.IPaymentSystem, RmsEntityWrappers.IPaymentSystem> paymentSystemsCache;
		private readonly Cache<Data.IRemovalType, RmsEntityWrappers.IRemovalType> removalTypesCache;
		private readonly Cache<Data.IProductTag, RmsEntityWrappers.IProductTag> productTagsCache;

		/// <summary>
		/// Tables use a plain Dictionary, not a Cache, because a Table wrapper needs both the table
		/// and its section, while every Cache factory here takes a single source object.
		/// </summary>
		private readonly Dictionary<Data.ITable, RmsEntityWrappers.ITable> tablesCache = new Dictionary<Data.ITable, RmsEntityWrappers.ITable>();
		private readonly Cache<Data.IRestaurantSection, RmsEntityWrappers.IRestaurantSection> restaurantSectionsCache =
			new Cache<Data.IRestaurantSection, RmsEntityWrappers.IRestaurantSection>( rs => new RestaurantSection( rs ) );
		private readonly Cache<Data.IGroup, RmsEntityWrappers.IGroup> groupsCache =
			new Cache<Data.IGroup, RmsEntityWrappers.IGroup>( rs => new Group( rs ) );
		private readonly Cache<Data.IMeasuringUnit, RmsEntityWrappers.IMeasuringUnit> measuringUnitsCache =
			new Cache<Data.IMeasuringUnit, RmsEntityWrappers.IMeasuringUnit>( mu => new MeasuringUnit( mu ) );
		private readonly Cache<Data.IProductCategory, RmsEntityWrappers.IProductCategory> productCategoriesCache =
			new Cache<Data.IProductCategory, RmsEntityWrappers.IProductCategory>( pc => new ProductCategory( pc ) );
		private readonly Cache<Data.IAccountingCategory, RmsEntityWrappers.IAccountingCategory> accouningCategoriesCache =
			new Cache<Data.IAccountingCategory, RmsEntityWrappers.IAccountingCategory>( ac => new AccountingCategory( ac ) );
		private readonly Cache<Data.IProductGroup, RmsEntityWrappers.IProductGroup> productGroupsCache =
			new Cache<Data.IProductGroup, RmsEntityWrappers.IProductGroup>( pg => new ProductGroup( pg ) );
		private readonly Cache<Data.ICookingPlaceType, RmsEntityWrappers.ICookingPlaceType> cookingPlaceTypesCache =
			new Cache<Data.ICookingPlaceType, RmsEntityWrappers.ICookingPlaceType>( cpt => new CookingPlaceType( cpt ) );
		private readonly Cache<Data.IAccount, RmsEntityWrappers.IAccount> accountsCache =
			new Cache<Data.IAccount, RmsEntityWrappers.IAccount>( a => new Account( a ) );
		private readonly Cache<Data.IUser, RmsEntityWrappers.IUser> usersCache =
			new Cache<Data.IUser, RmsEntityWrappers.IUser>( u => new User( u ) );
		private readonly Cache<Data.IBaseDiscountType, RmsEntityWrappers.IDiscountType> discountTypesCache =
			new Cache<Data.IBaseDiscountType, RmsEntityWrappers.IDiscountType>( dt => new DiscountType( dt ) );
		private readonly Cache<Data.IClientPriceCategory, RmsEntityWrappers.IPriceCategory> priceCategoriesCache =
			new Cache<Data.IClientPriceCategory, RmsEntityWrappers.IPriceCategory>( pc => new PriceCategory( pc ) );
		private readonly Cache<Data.IPayInOutType, RmsEntityWrappers.IPayInOutType> payInOutTypesCache =
			new Cache<Data.IPayInOutType, RmsEntityWrappers.IPayInOutType>( piot => new PayInOutType( piot ) );
		private readonly Cache<Data.ICashRegister, RmsEntityWrappers.ICashRegister> cashRegistersCache =
			new Cache<Data.ICashRegister, RmsEntityWrappers.ICashRegister>( cr => new CashRegister( cr ) );
		private readonly Cache<Data.IOrderType, RmsEntityWrappers.IOrderType> orderTypesCache =
			new Cache<Data.IOrderType, RmsEntityWrappers.IOrderType>( ot => new OrderType( ot ) );
		private readonly Cache<Data.IProductSize, RmsEntityWrappers.IProductItemSize> productSizesCache =
			new Cache<Data.IProductSize, RmsEntityWrappers.IProductItemSize>( ot => new ProductItemSize( ot ) );
		private readonly Cache<Data.IAdditionalCurrency, RmsEntityWrappers.IAdditionalCurrency> additionalCurrenciesCache =
			new Cache<Data.IAdditionalCurrency, RmsEntityWrappers.IAdditionalCurrency>( ac => new AdditionalCurrency( ac ) );
		private readonly Cache<Data.IProductTagGroup, RmsEntityWrappers.IProductTagGroup> productTagGroupsCache =
			new Cache<Data.IProductTagGroup, RmsEntityWrappers.IProductTagGroup>( ptg => new ProductTagGroup( ptg ) );

		/// <summary>
		/// Builds the caches whose wrappers receive this context, so products, removal types,
		/// payment systems, payment types and product tags can wrap their related entities through
		/// the same lookups.
		/// </summary>
		public WrapContext() {
			productsCache = new Cache<Data.IProduct, RmsEntityWrappers.IProduct>( 
				p => new Product( p, this ) );

			removalTypesCache = new Cache<Data.IRemovalType, RmsEntityWrappers.IRemovalType>( 
				rt => new RemovalType( rt, this ) );

			paymentSystemsCache =
				new Cache<Data.IPaymentSystem, RmsEntityWrappers.IPaymentSystem>( ps => new PaymentSystem( ps, this ) );

			paymentTypesCache =
				new Cache<Data.IPaymentType, RmsEntityWrappers.IPaymentType>( pt => PaymentType.Create( pt, this ) );

			donationTypesCache =
				new Cache<Data.IDonationType, RmsEntityWrappers.IDonationType>( dt => new DonationType( dt ) );

			productTagsCache = new Cache<Data.IProductTag, RmsEntityWrappers.IProductTag>(
				pt => new ProductTag( pt, this ) );
		}

		/// <summary>
		/// Returns the stored wrapper for a table if one exists, otherwise creates and stores one.
		/// The section only matters on the first call for a table: after WrapOrGetWrapped(t, s1), a
		/// call with (t, s2) returns the wrapper built with s1, and s2 is ignored.
		/// </summary>
		public RmsEntityWrappers.ITable WrapOrGetWrapped( Data.ITable table, Data.IRestaurantSection restaurantSection ) {
			if( table == null ) {
				throw new ArgumentNullException( "table" );
			}
			if( restaurantSection == null ) {
				throw new ArgumentNullException( "restaurantSection" );
			}

			RmsEntityWrappers.ITable wrap;
			// The lookup uses the dictionary's default key comparison for Data.ITable, so whether
			// two table objects share a wrapper depends on the equality that type provides.
			if( tablesCache.TryGetValue( table, out wrap ) ) {
				return wrap;
			}
			// Created and added in two steps with no lock, so this method is not meant for
			// concurrent callers on the same context.
			wrap = new Table( table, restaurantSection, this );
			tablesCache.Add( table, wrap );
			return wrap;
		}

		/// <summary>
		/// For optional references: null input gives null output instead of the exception
		/// WrapOrGetWrapped(Data.IProduct) throws. Both use the same productsCache.
		/// </summary>
		public IxteMex.PrintTemplates.RmsEntityWrappers.IProduct NullSafeWrapOrGetWrapped( Data.IProduct product ) {
			return product != null ? productsCache[ product ] : null;
		}

		public IxteMex.PrintTemplates.RmsEntityWrappers.IProduct WrapOrGetWrapped( Data.IProduct product ) {
			if( product == null ) {
				throw new ArgumentNullException( "product" );
			}

			return productsCache[ product ];
		}

		/// <summary>
		/// Also used by Table.Section, so section wrappers handed out directly and those reached
		/// through tables come from one cache.
		/// </summary>
		public RmsEntityWrappers.IRestaurantSection WrapOrGetWrapped( Data.IRestaurantSection restaurantSection ) {
			if( restaurantSection == null ) {
				throw new ArgumentNullException( "restaurantSection" );
			}

			return restaurantSectionsCache[ restaurantSection ];
		}

		/// <summary>
		/// Internal, unlike most overloads here, so only code in this assembly can wrap measuring
		/// units directly.
		/// </summary>
		internal RmsEntityWrappers.IMeasuringUnit WrapOrGetWrapped( Data.IMeasuringUnit measuringUnit ) {
			if( measuringUnit == null ) {
				throw new ArgumentNullException( "measuringUnit" );
			}

			return measuringUnitsCache[ measuringUnit ];
		}

		public IxteMex.PrintTemplates.RmsEntityWrappers.IProductCategory NullSafeWrapOrGetWrapped( Data.IProductCategory productCategory ) {
			return productCategory != null ? productCategoriesCache[ productCategory ] : null;
		}

		public IxteMex.PrintTemplates.RmsEntityWrappers.IAccountingCategory NullSafeWrapOrGetWrapped( Data.IAccountingCategory accountingCategory ) {
			return accountingCategory != null ? accouningCategoriesCache[ accountingCategory ] : null;
		}

		public RmsEntityWrappers.IProductGroup WrapOrGetWrapped( Data.IProductGroup productGroup ) {
			if( productGroup == null ) {
				throw new ArgumentNullException( "productGroup" );
			}
			return productGroupsCache[ productGroup ];
		}

		public RmsEntityWrappers.IProductGroup NullSafeWrapOrGetWrapped( Data.IProductGroup productGroup ) {
			// Checks for null, then delegates to the throwing overload, so both variants use
			// productGroupsCache and cannot drift apart.
			return productGroup == null ? null : WrapOrGetWrapped( productGroup );
		}

		public RmsEntityWrappers.ICookingPlaceType WrapOrGetWrapped( Data.ICookingPlaceType cookingPlaceType ) {
			if( cookingPlaceType == null ) {
				throw new ArgumentNullException( "cookingPlaceType" );
			}
			return cookingPlaceTypesCache[ cookingPlaceType ];
		}

		public RmsEntityWrappers.ICookingPlaceType NullSafeWrapOrGetWrapped( Data.ICookingPlaceType cookingPlaceType ) {
			return cookingPlaceType == null ? null : WrapOrGetWrapped( cookingPlaceType );
		}

		public IxteMex.PrintTemplates.RmsEntityWrappers.IAccount NullSafeWrapOrGetWrapped( Data.IAccount account ) {
			return account != null ? accountsCache[ account ] : null;
		}

		public RmsEntityWrappers.IUser WrapOrGetWrapped( Data.IUser user ) {
			if( user == null ) {
				throw new ArgumentNullException( "user" );
			}

			return usersCache[ user ];
		}

		public RmsEntityWrappers.IUser NullSafeWrapOrGetWrapped( Data.IUser user ) {
			// Same pattern as the product group pair: null gives null, otherwise the throwing
			// overload does the lookup.
			return user == null ? null : WrapOrGetWrapped( user );
		}

		public RmsEntityWrappers.IDiscountType WrapOrGetWrapped( Data.IBaseDiscountType discountType ) {
			if( discountType == null ) {
				throw new ArgumentNullException( "discountType" );
			}

			return discountTypesCache[ discountType ];
		}

		public RmsEntityWrappers.IDiscountType NullSafeWrapOrGetWrapped( Data.IBaseDiscountType discountType ) {
			return discountType == null ? null : WrapOrGetWrapped( discountType );
		}

		public IxteMex.PrintTemplates.RmsEntityWrappers.IPriceCategory NullSafeWrapOrGetWrapped( Data.IClientPriceCategory priceCategory ) {
			return priceCategory != null ? priceCategoriesCache[ priceCategory ] : null;
		}

		/// <summary>
		/// The throwing and null-safe variants both index paymentTypesCache directly, so
		/// PaymentType.Create is the single creation path for payment type wrappers.
		/// </summary>
		public RmsEntityWrappers.IPaymentType WrapOrGetWrapped( Data.IPaymentType paymentType ) {
			if( paymentType == null ) {
				throw new ArgumentNullException( "paymentType" );
			}

			return paymentTypesCache[ paymentType ];
		}

		public RmsEntityWrappers.IPaymentType NullSafeWrapOrGetWrapped( Data.IPaymentType paymentType ) {
			return paymentType != null ? paymentTypesCache[ paymentType ] : null;
		}

		public RmsEntityWrappers.IDonationType NullSafeWrapOrGetWrapped( Data.IDonationType donationType ) {
			return donationType != null ? donationTypesCache[ donationType ] : null;
		}

		public RmsEntityWrappers.IAdditionalCurrency WrapOrGetWrapped( Data.IAdditionalCurrency additionalCurrency ) {
			if( additionalCurrency == null ) {
				throw new ArgumentNullException( "additionalCurrency" );
			}

			return additionalCurrenciesCache[ additionalCurrency ];
		}

		public RmsEntityWrappers.IPaymentSystem WrapOrGetWrapped( Data.IPaymentSystem paymentSystem ) {
			if( paymentSystem == null ) {
				throw new ArgumentNullException( "paymentSystem" );
			}

			return paymentSystemsCache[ paymentSystem ];
		}

		public RmsEntityWrappers.IPayInOutType NullSafeWrapOrGetWrapped( Data.IPayInOutType payInOutType ) {
			return payInOutType != null ? payInOutTypesCache[ payInOutType ] : null;
		}

		public RmsEntityWrappers.IGroup WrapOrGetWrapped( Data.IGroup @group ) {
			if( @group == null ) {
				throw new ArgumentNullException( "group" );
			}

			return groupsCache[ @group ];
		}

		/// <summary>
		/// Unlike the other methods, this builds a new CafeSetup on every call and stores nothing.
		/// Only cafeSetup is checked; corporatedProps is passed through as given, null included.
		/// </summary>
		public RmsEntityWrappers.ICafeSetup Wrap( Data.ICafeSetup cafeSetup, Data.IFrontCorporatedProperties corporatedProps ) {
			if( cafeSetup == null ) {
				throw new ArgumentNullException( "cafeSetup" );
			}
			return new CafeSetup( cafeSetup, corporatedProps );
		}

		/// <summary>
		/// The null-safe methods from here down have no throwing counterpart in this class.
		/// </summary>
		public RmsEntityWrappers.ICashRegister NullSafeWrapOrGetWrapped( Data.ICashRegister cashRegister ) {
			return cashRegister != null ? cashRegistersCache[ cashRegister ] : null;
		}

		public RmsEntityWrappers.IRemovalType NullSafeWrapOrGetWrapped( Data.IRemovalType removalType ) {
			return removalType != null ? removalTypesCache[ removalType ] : null;
		}

		public RmsEntityWrappers.IOrderType NullSafeWrapOrGetWrapped( Data.IOrderType orderType ) {
			return orderType != null ? orderTypesCache[ orderType ] : null;
		}

		public RmsEntityWrappers.IProductItemSize NullSafeWrapOrGetWrapped( Data.IProductSize productSize ) {
			return productSize != null ? productSizesCache[ productSize ] : null;
		}

		public RmsEntityWrappers.IProductTagGroup WrapOrGetWrapped( Data.IProductTagGroup productTagGroup ) {
			if( productTagGroup == null ) {
				throw new ArgumentNullException( "productTagGroup" );
			}

			return productTagGroupsCache[ productTagGroup ];
		}

		/// <summary>
		/// Product tag wrappers get this context from the constructor's factory, so they can reach
		/// other wrappers, such as product tag groups, through the same lookups.
		/// </summary>
		public RmsEntityWrappers.IProductTag WrapOrGetWrapped( Data.IProductTag productTag ) {
			if( productTag == null ) {
				throw new ArgumentNullException( "productTag" );
			}

			return productTagsCache[ productTag ];
		}
	}
}
