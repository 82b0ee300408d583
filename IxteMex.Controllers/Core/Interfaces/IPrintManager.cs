/*
 * Declares the printing operations controllers call on a print manager. It extends two core print
 * contracts with additional-service cheques, delivery bills and stickers, closed-order and
 * attendance reports, courier route lists, VAT invoices, price tickets and stop-list cheques.
 * Every member returns nothing except the attendance report, which returns XML markup for the
 * caller to use.
 */
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using BarcodeContainer = Brarovo.CashServer.Services.Data.BarcodeContainer;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using System.Collections.Generic;
using System.Xml.Linq;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers.Core.Interfaces
{
    public interface IPrintManager : IPrintManagerCore, IPrintManagerBase
    {
        void PrintAdditionalServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products,
            IUser currentUser);
        XElement GetEmployeeAttendanceReportMarkup(IOperationalDayWizardModel employeesAttendances);
        void PrintClosedOrdersReport(IEnumerable<IClosedOrderInfoModel> orders);
        void PrintDeliveryBill(IDeliveryOrder order, ICustomer customer, bool printA4Silent);
        /// <summary>
        /// Callers that omit stickersAmount pass 1.
        /// </summary>
        void PrintDeliveryStickers(IDeliveryOrder order, ICustomer customer, IReadOnlyCollection<ICookingOrderItem> productsToPrint, int stickersAmount = 1);
        void PrintDeliveryStickersForRegularOrder(IOrderModel order, IReadOnlyCollection<ICookingOrderItem> productsToPrint, int stickerNumber, int stickerCount, int amount);
        /// <summary>
        /// Callers that omit the amount pair pass null.
        /// </summary>
        void PrintCookingCompleteStickers(IKitchenOrder kitchenOrder, IKitchenOrderCookingItem item,
            IKitchenOrderModifierItem modifier, Pair<decimal, decimal>? amountsForSkipAndPrint = null);
        void PrintCourierRouteList(CourierRouteList routeList, IRestaurantSection section);
        void PrintVatInvoiceReport(VatInvoiceParameters vatInvoiceParameters,
            IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems, IReadOnlyDictionary<IPaymentType, decimal> vatPayments,
            IBaseOrder order, ICafeSession cafeSession, bool isPrintRollInvoice);
        void PrintPriceTicket(IProduct product, decimal amount);
        /// <summary>
        /// The barcode tuple is nullable, so a caller can pass null for barcodeInfo.
        /// </summary>
        void PrintPriceTicket(IProduct product, decimal amount, (IBarcode, bool)? barcodeInfo);
        void PrintPriceTicket(IProduct product, BarcodeContainer container);
        void PrintStopListCheque(IStopListEditModel stopListEditModel);
        void InitStimulsoftReports();
    }
}
