/*
 * Keeps a restaurant section on the cash server, filled from the office server's section by
 * ConvertFrom. ConvertFrom resolves every referenced entity through the deserialization context
 * and then rebuilds the section's cooking-place maps. Getters for printers, the default price
 * category and tables hide entries marked deleted, and the raw fields keep them. Cooking-place
 * lookups fall back from this section's settings to its group's settings. ConvertTo goes the other
 * way and builds the office entity from the common persisted fields only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.ServerData;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using CashServerEntities = global::Brarovo.CashServer.Data.Entities.CashServerEntities;

namespace Brarovo.CashServer.Data
{
	[ServerRootEntity]
	public sealed partial class RestaurantSection : ServerEntity, IRmsAssignable<global::Brarovo.Data.RestaurantSection>, IRmsCompatible<global::Brarovo.Data.RestaurantSection>, Services.Data.IRestaurantSection
	{
		LocalizableString name;
		[DefaultType(typeof(Printer))]
		[CanBeNull]
		IPrintingDevice billPrinter, reportPrinter, dishPrinter, secondDishPrinter, reservePrinter, barcodePrinter;
		[DefaultType(typeof(ClientPriceCategory))]
		[CanBeNull]
		IClientPriceCategory defaultPriceCategory;

		[DefaultType(typeof(Group))]
		[NotNull]
		public IGroup Group { get; private set; }
		public string Name {
			get {
				return name.Value;
			}
		}
		/// <summary>
		/// Builds a new list on every call and leaves out deleted tables, so callers cannot change
		/// the section's table list through it.
		/// </summary>
		public IReadOnlyCollection<ITable> Tables {
			get {
				return tables.Where(t => !t.Deleted).ToList();
			}
		}
		[DefaultType(typeof(RestaurantSectionSchema))]
		[NotNull]
		public IRestaurantSectionSchema SectionSchema { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool ShowCourses { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool MixEnabled { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool OrderItemCommentEnabled { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool OrderItemCommentInCheque { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool SeparateDishesWhenPrinting { get; private set; }
		[DontSerializeIfDefaultValue]
		public IxteMex.PrintTemplates.RmsEntityWrappers.PrintKitchenBarcodeType PrintKitchenBarcodeType { get; private set; }

		public IPrintingDevice BillPrinter {
			get {
				return billPrinter.NotDeleted();
			}
		}
		public IPrintingDevice ReportPrinter {
			get {
				return reportPrinter.NotDeleted();
			}
		}
		public IPrintingDevice DishPrinter {
			get {
				return dishPrinter.NotDeleted();
			}
		}
		public IPrintingDevice SecondDishPrinter {
			get {
				return secondDishPrinter.NotDeleted();
			}
		}
		public IPrintingDevice ReservePrinter {
			get {
				return reservePrinter.NotDeleted();
			}
		}
		public IPrintingDevice BarcodePrinter {
			get {
				return barcodePrinter.NotDeleted();
			}
		}
		/// <summary>
		/// Returns the live set itself, not a copy, so any change a caller makes alters this
		/// section's terminals.
		/// </summary>
		[NotNull]
		public HashSet<ITerminal> Terminals {
			get {
				return terminals;
			}
		}
		[DefaultType(typeof(global::Brarovo.CashServer.Data.Entities.CashServerEntities.Store))]
		[NotNull]
		public IStore Store { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool PayWithoutPrechequeAllowed { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool ConfirmPrechequePrint { get; private set; }
		[DontSerializeIfDefaultValue]
		public AutoServicePrintTimeOption AutoServicePrintOnPay { get; private set; }
		[DontSerializeIfDefaultValue]
		public OrderItemsGroupingType OrderItemsGrouping { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool KeepAdditionalOrder { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool IsKitchen { get; private set; }
		/// <summary>
		/// Null when the source section has no kitchen color.
		/// </summary>
		public RgbColor? KitchenColor { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool IsCookingAutoComplete { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool SummaryServiceCheque { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool IncludeInSummaryServiceCheque { get; private set; }
		[CanBeNull]
		public IClientPriceCategory DefaultPriceCategory {
			get {
				return defaultPriceCategory.NotDeleted();
			}
		}
		public CookingPlaceSource CookingPlaceSource { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool EnterGuestCountInNewOrder { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool ShowGuestsInOrder { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool FiscalChequeBeforePayment { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool PrintBillWithFiscalChequeBeforePayment { get; private set; }
		[CanBeNull]
		public IOrderType DefaultOrderType { get; private set; }
		[DefaultType(typeof(global::Brarovo.CashServer.Data.Kitchen.ProductCookingScenario))]
		[CanBeNull]
		public Services.Data.Kitchen.IProductCookingScenario CookingScenario { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool WaiterCanOpenOthersOrders { get; private set; }
		public bool RoundTablesInSectionSchema { get; private set; }
		/// <summary>
		/// Each alert value is null when the source has no alert settings or when that alert's show
		/// flag is off, so null means the alert is disabled.
		/// </summary>
		public int? OrderAlertTimeSinceOpeningValue { get; private set; }
		public int? OrderAlertLargeTotalSumValue { get; private set; }
		public int? OrderAlertLongPrechequeValue { get; private set; }
		public int? OrderAlertCookingDelayValue { get; private set; }
		public int? OrderAlertServingDelayValue { get; private set; }
		public int? OrderAlertUnattendedTimeValue { get; private set; }
		public global::Brarovo.Data.ChequeReceiveType ChequeReceiveType { get; private set; }
		[CanBeNull]
		public string ChequeReceiveDefaultEmail { get; private set; }
		[CanBeNull]
		public IReadOnlyCollection<IRestaurantSection> AdjacentSections { get; private set; }
		public bool CommodityMarkDelayedScan { get; private set; }

		[DefaultDictionaryEntryTypes(DefaultKeyType = typeof(CookingPlaceType),
									 DefaultValueType = typeof(global::Brarovo.CashServer.Data.Entities.CashServerEntities.CookingPlaceTypeSettings))]
		[NotNull]
		Dictionary<ICookingPlaceType, ICookingPlaceTypeSettings> cookingPlaceMap = new Dictionary<ICookingPlaceType, ICookingPlaceTypeSettings>();
		[DefaultDictionaryEntryTypes(DefaultKeyType = typeof(IProduct),
									 DefaultValueType = typeof(global::Brarovo.CashServer.Data.Entities.CashServerEntities.CookingPlaceTypeSettings))]
		[NotNull]
		Dictionary<IProduct, ICookingPlaceTypeSettings> cookingPlaceOverride = new Dictionary<IProduct, ICookingPlaceTypeSettings>();
		[DefaultCollectionItemType(typeof(Table))]
		[NotNull]
		List<ITable> tables = new List<ITable>();
		[DefaultCollectionItemType(typeof(Terminal))]
		[NotNull]
		readonly HashSet<ITerminal> terminals = new HashSet<ITerminal>();

		public global::Brarovo.Data.RestaurantSection ConvertTo()
		{
			return this.CreatePersistedEntityWithCommonFields<global::Brarovo.Data.RestaurantSection>();
		}

		/// <summary>
		/// Takes the section from the office server's: references are resolved through the cache, an
		/// order alert that is not shown has no value, the cooking-place maps go through
		/// WriteCashServerSectionProfile.
		/// </summary>
		public void ConvertFrom(global::Brarovo.Data.RestaurantSection source, IDeserializationContext cache)
		{
			// Fills the common persisted fields first, before any section-specific value is set.
			ReadPersistedEntityFields(source);
			name = LocalizableString.FromLocalizableValue(source.Name);
			Group = cache.GetServerEntityFor<Group, global::Brarovo.Data.Group>(source.Group);
			// A new list replaces the old one, and tables marked deleted at the source are kept;
			// only the Tables getter filters them out.
			tables = source.Tables.Select(t => (ITable)cache.GetServerEntityFor<Table, global::Brarovo.Data.Table>(t)).ToList();
			// The set field is readonly, so it is cleared and refilled in place. Without Clear,
			// terminals removed at the source would stay attached to the section.
			terminals.Clear();
			terminals.UnionWith(source.Terminals.Select(t => (ITerminal)cache.GetServerEntityFor<Terminal, global::Brarovo.Data.Terminal>(t)));
			Store = cache.GetServerEntityFor<CashServerEntities.Store, global::Brarovo.Data.Store>(source.DefaultStore);
			billPrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.BillPrinter, cache);
			reportPrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.ReportPrinter, cache);
			dishPrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.DishPrinter, cache);
			secondDishPrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.SecondDishPrinter, cache);
			reservePrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.ReservePrinter, cache);
			barcodePrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.BarcodePrinter, cache);
			// Uses the IfNotNull variant because the price category is optional, and a missing one
			// stays null.
			defaultPriceCategory = cache.GetServerEntityForIfNotNull<ClientPriceCategory, global::Brarovo.Data.ClientPriceCategory>(source.DefaultPriceCategory);
			SectionSchema = cache.GetServerEntityFor<RestaurantSectionSchema, global::Brarovo.Data.RestaurantSectionSchema>(source.SectionSchema);
			ShowCourses = source.ShowCourses;
			MixEnabled = source.MixEnabled;
			OrderItemCommentEnabled = source.OrderItemCommentEnabled;
			OrderItemCommentInCheque = source.OrderItemCommentInCheque;
			SeparateDishesWhenPrinting = source.SeparateDishesWhenPrinting;
			PrintKitchenBarcodeType = source.PrintKitchenBarcodeType.Convert();
			PayWithoutPrechequeAllowed = source.PayWithoutPrechequeAllowed;
			ConfirmPrechequePrint = source.ConfirmPrechequePrint;
			AutoServicePrintOnPay = source.AutoServicePrintOnPay;
			OrderItemsGrouping = source.OrderItemsGrouping;
			KeepAdditionalOrder = source.KeepAdditionalOrder;
			IsKitchen = source.IsKitchen;
			KitchenColor = source.KitchenColor == null ? null : new RgbColor(source.KitchenColor);
			IsCookingAutoComplete = source.CookingAutoComplete;
			SummaryServiceCheque = source.SummaryServiceCheque;
			IncludeInSummaryServiceCheque = source.IncludeInSummaryServiceCheque;
			CookingPlaceSource = source.CookingPlaceSource;
			EnterGuestCountInNewOrder = source.EnterGuestCountInNewOrder;
			ShowGuestsInOrder = source.ShowGuestsInOrder;
			// The source's BeforeClosing flags map onto this type's BeforePayment properties.
			FiscalChequeBeforePayment = source.FiscalChequeBeforeClosing;
			PrintBillWithFiscalChequeBeforePayment = source.PrintBillWithFiscalChequeBeforeClosing;
			DefaultOrderType = cache.GetServerEntityForIfNotNull<CashServerEntities.OrderType, global::Brarovo.Data.OrderType>(source.DefaultOrderType);
			// The cooking scenario is built as a new object from the source, not resolved through
			// the cache.
			CookingScenario = source.KitchenProductCookingScenario == null ? null : new Kitchen.ProductCookingScenario(source.KitchenProductCookingScenario);
			WaiterCanOpenOthersOrders = source.WaiterCanOpenOthersOrders;
			RoundTablesInSectionSchema = source.RoundTablesInSectionSchema;
			var alerts = source.OrderAlertSettings;
			// Example: with TimeSinceOpeningShow false and a threshold of 15 the value is null;
			// with the flag true it is 15.
			OrderAlertTimeSinceOpeningValue = alerts != null && alerts.TimeSinceOpeningShow ? alerts.TimeSinceOpeningThresholdMinutes : null;
			OrderAlertLargeTotalSumValue = alerts != null && alerts.LargeTotalSumShow ? alerts.LargeTotalSumThreshold : null;
			OrderAlertLongPrechequeValue = alerts != null && alerts.LongPrechequeShow ? alerts.LongPrechequeThresholdMinutes : null;
			OrderAlertCookingDelayValue = alerts != null && alerts.CookingDelayShow ? alerts.CookingDelayThresholdMinutes : null;
			OrderAlertServingDelayValue = alerts != null && alerts.ServingDelayShow ? alerts.ServingDelayThresholdMinutes : null;
			OrderAlertUnattendedTimeValue = alerts != null && alerts.UnattendedTimeShow ? alerts.UnattendedTimeThresholdMinutes : null;
			ChequeReceiveType = source.ChequeReceiveType;
			ChequeReceiveDefaultEmail = source.ChequeReceiveDefaultEmail;
			AdjacentSections = source.AdjacentSections.Select(s => (IRestaurantSection)cache.GetServerEntityFor<RestaurantSection, global::Brarovo.Data.RestaurantSection>(s)).ToList();
			CommodityMarkDelayedScan = source.CommodityMarkDelayedScan;
			// Runs last and replaces both cooking-place dictionaries.
			WriteCashServerSectionProfile(this, cache, source);
		}

		public bool HasTable(ITable t)
		{
			// Checks the raw list, so it also returns true for a table that is marked deleted.
			return tables.Contains(t);
		}

		public ICookingPlaceTypeSettings GetCookingPlaceByTypeAndProduct(ICookingPlaceType cookingPlaceType, IProduct product)
		{
			if(cookingPlaceType == null) throw new ArgumentNullException("cookingPlaceType");
			if(product == null) throw new ArgumentNullException("product");
			// Resolves from the most specific setting to the least specific: the section's product
			// override, then the section's type map, then the group's product override, then the
			// group's default type map. Example: if the section has no entry for the product but
			// maps the type, the section's type setting wins over any group override. Returns null
			// when none of the four has an entry.
			return cookingPlaceOverride.GetOrDefault(product) ??
				cookingPlaceMap.GetOrDefault(cookingPlaceType) ??
				Group.CookingPlaceOverride.GetOrDefault(product) ??
				Group.DefaultCookingPlaceMap.GetOrDefault(cookingPlaceType);
		}

		public ICookingPlaceTypeSettings GetCookingPlaceByType(ICookingPlaceType cookingPlaceType)
		{
			if(cookingPlaceType == null) throw new ArgumentNullException("cookingPlaceType");
			// Without a product only the two type maps are checked, with the section's map taking
			// precedence over the group's.
			return cookingPlaceMap.GetOrDefault(cookingPlaceType) ??
				Group.DefaultCookingPlaceMap.GetOrDefault(cookingPlaceType);
		}

		/// <summary>
		/// запись из CashServerEntities
		/// </summary>
		static void WriteCashServerSectionProfile(RestaurantSection section, IDeserializationContext cache, global::Brarovo.Data.RestaurantSection sectionProfile)
		{
			// Entries with a null value are dropped. Keys are resolved through the cache, and
			// ToDictionary throws if two source keys resolve to the same entity.
			var newCookingPlaceMap = sectionProfile.CookingPlaceMap
				.Where(pair => pair.Value != null)
				.ToDictionary(pair => (ICookingPlaceType)cache.GetServerEntityFor<CookingPlaceType, global::Brarovo.Data.CookingPlaceType>(pair.Key), pair => (Services.Data.ICookingPlaceTypeSettings)new CashServerEntities.CookingPlaceTypeSettings(pair.Value, cache));
			section.cookingPlaceMap = newCookingPlaceMap;
			// Builds the product override map the same way, keyed by the resolved product.
			var newCookingPlaceOverride = sectionProfile.CookingPlaceOverride
				.Where(pair => pair.Value != null)
				.ToDictionary(pair => (IProduct)cache.GetServerEntityFor<Product, global::Brarovo.Data.Product>(pair.Key), pair => (Services.Data.ICookingPlaceTypeSettings)new CashServerEntities.CookingPlaceTypeSettings(pair.Value, cache));
			section.cookingPlaceOverride = newCookingPlaceOverride;
		}
	}
}
