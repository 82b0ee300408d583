using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders.CashRegister;
using Brarovo.CashServer.Services.EntityBuilders.Devices;
using Brarovo.CashServer.Services.EntityBuilders.Product;
using Brarovo.CashServer.Services.EntityBuilders.Restaurant;
using Brarovo.Data;
using Brarovo.Data.Attributes;
using Brarovo.Data.Roles;
using Brarovo.Framework.Data;
using AutoServicePrintOnPay = Brarovo.Data.AutoServicePrintTimeOption;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Server-side hall section: its tables, printers, terminals and per-section order, printing
	/// and alert settings. ConvertTo produces the shared Brarovo.Data form.
	/// </summary>
	public interface IRestaurantSection : IServerEntity, IRootEntity
	{
		ICookingPlaceTypeSettings GetCookingPlaceByTypeAndProduct(ICookingPlaceType cookingPlaceType, IProduct product);
		ICookingPlaceTypeSettings GetCookingPlaceByType(ICookingPlaceType cookingPlaceType);
		bool HasTable(ITable t);
		IGroup Group { get; }
		IStore Store { get; }
		string Name { get; }
		IReadOnlyCollection<ITable> Tables { get; }
		IRestaurantSectionSchema SectionSchema { get; }
		bool SeparateDishesWhenPrinting { get; }
		IxteMex.PrintTemplates.RmsEntityWrappers.PrintKitchenBarcodeType PrintKitchenBarcodeType { get; }
		IPrintingDevice BillPrinter { get; }
		IPrintingDevice ReportPrinter { get; }
		IPrintingDevice DishPrinter { get; }
		IPrintingDevice SecondDishPrinter { get; }
		IPrintingDevice ReservePrinter { get; }
		IPrintingDevice BarcodePrinter { get; }
		/// <summary>
		/// Excluded from XML serialization, so a deserialized section carries no terminals and
		/// callers must fill them separately.
		/// </summary>
		[XmlIgnore]
		HashSet<ITerminal> Terminals { get; }
		bool ShowCourses { get; }
		bool MixEnabled { get; }
		bool OrderItemCommentEnabled { get; }
		bool OrderItemCommentInCheque { get; }
		bool PayWithoutPrechequeAllowed { get; }
		bool ConfirmPrechequePrint { get; }
		/// <summary>
		/// The element name is fixed explicitly so the XML stays the same while the type is
		/// referenced through the AutoServicePrintOnPay alias.
		/// </summary>
		[XmlElement("AutoServicePrintOnPay")]
		AutoServicePrintOnPay AutoServicePrintOnPay { get; }
		OrderItemsGroupingType OrderItemsGrouping { get; }
		bool KeepAdditionalOrder { get; }
		bool IsKitchen { get; }
		RgbColor? KitchenColor { get; }
		bool IsCookingAutoComplete { get; }
		IClientPriceCategory DefaultPriceCategory { get; }
		bool SummaryServiceCheque { get; }
		bool IncludeInSummaryServiceCheque { get; }
		CookingPlaceSource CookingPlaceSource { get; }
		/// <summary>
		/// Ввод гостей при создании заказа. Несовместимо с настройкой СBackOffice::EnterGuestCountInNewOrder.
		/// </summary>
		bool EnterGuestCountInNewOrder { get; }
		bool ShowGuestsInOrder { get; }
		/// <summary>
		/// Отвечает за печать ФЗ до приёма оплаты для заказов в этом разделе (Подключаемое периферийное оборудование->Печать->Фискальные данные)
		/// </summary>
		bool FiscalChequeBeforePayment { get; }
		/// <summary>
		/// Отвечает за печать счета перед оплатой в том случае, если закончилась смена ФР и не ушел вебхук Z отчета (Подключаемое периферийное оборудование->Печать->Фискальные данные)
		/// </summary>
		bool PrintBillWithFiscalChequeBeforePayment { get; }
		/// <summary>
		/// DefaultOrderType, CookingScenario and AdjacentSections are all left out of XML, so they
		/// never round-trip through exported settings.
		/// </summary>
		[XmlIgnore]
		IOrderType DefaultOrderType { get; }
		[XmlIgnore]
		IProductCookingScenario CookingScenario { get; }
		/// <summary>
		/// Может ли официант открывать чужие заказы.
		/// </summary>
		bool WaiterCanOpenOthersOrders { get; }
		bool RoundTablesInSectionSchema { get; }
		/// <summary>
		/// Each OrderAlert value is nullable; null means that alert has no threshold set for the
		/// section.
		/// </summary>
		int? OrderAlertTimeSinceOpeningValue { get; }
		int? OrderAlertLargeTotalSumValue { get; }
		int? OrderAlertLongPrechequeValue { get; }
		int? OrderAlertCookingDelayValue { get; }
		int? OrderAlertServingDelayValue { get; }
		int? OrderAlertUnattendedTimeValue { get; }
		ChequeReceiveType ChequeReceiveType { get; }
		string ChequeReceiveDefaultEmail { get; }
		/// <summary>
		/// Adjacent sections point back at IRestaurantSection, so serializing them could recurse;
		/// this is one reason they stay out of XML.
		/// </summary>
		[XmlIgnore]
		IReadOnlyCollection<IRestaurantSection> AdjacentSections { get; }
		bool CommodityMarkDelayedScan { get; }
		Brarovo.Data.RestaurantSection ConvertTo();
	}
}
