using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Reports;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Common.Core;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.PrintTemplates;
using BarcodeContainer = Brarovo.CashServer.Services.Data.BarcodeContainer;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers.Core
{
    /// <summary>
    /// The front's print manager: the cash server's <see cref="PrintManagerCore"/> with the front's own
    /// documents (delivery bills and stickers, price tickets, route lists, stop list, reports).
    /// </summary>
    public class PrintManager : PrintManagerCore, IPrintManager
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PrintManager));

        public PrintManager(IConfigService configService, ICashChequeService cashChequeService,
            ICashRegisterService cashRegisterService, ILocalDevicesService localDevicesService, IReportService reportService)
            : base(configService, cashChequeService, cashRegisterService, localDevicesService, reportService)
        {
        }

        /// <summary>
        /// The additional cheque is the bill carrying the items just sent to the kitchen.
        /// </summary>
        public void PrintAdditionalServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, IUser currentUser)
        {
            PrintBill(ChequeTemplates.GetBillChequePrintItemFactory(order, currentUser, GetDefaultCashRegisterRuntimeInfo(), products), true, order);
        }

        /// <summary>
        /// The wizard's model is already filled, so the report only formats it.
        /// </summary>
        public XElement GetEmployeeAttendanceReportMarkup(IOperationalDayWizardModel employeesAttendances)
        {
            var report = new EmployeeAttendanceReport(employeesAttendances);
            report.Calculate();
            return report.GetMarkup();
        }

        /// <summary>
        /// No template of its own: one line per order (close time and cashier, then its fiscal cheque numbers).
        /// </summary>
        public void PrintClosedOrdersReport(IEnumerable<IClosedOrderInfoModel> orders)
        {
            var doc = new Doc();
            foreach (var order in orders)
            {
                doc.Add(new Pair(PrintUtils.FormatLongDateTime(order.CloseTime), order.CashierName));
                doc.Add(new Left(order.FiscalChequeNumbersString));
            }
            PrintMarkupAsReport(doc);
        }

        /// <summary>
        /// A counteragent's delivery also takes the A4 invoice documents (Stimulsoft), whose templates no file holds.
        /// </summary>
        public void PrintDeliveryBill(IDeliveryOrder order, ICustomer customer, bool printA4Silent)
        {
            foreach (var printItem in ChequeTemplates.GetDeliveryBillChequePrintItem(order))
            {
                PrintBillDirect(printItem.RestaurantSection, printItem.DocumentRoot);
            }
            if (customer != null && NeedToPrintContragentInvoiceDocuments(order, customer))
            {
                Log.Warn($"Counteragent invoice documents of delivery {order.Number} are not printed: no report template for them.");
            }
        }

        public void PrintDeliveryStickers(IDeliveryOrder order, ICustomer customer, IReadOnlyCollection<ICookingOrderItem> productsToPrint, int stickersAmount = 1)
        {
            PrintStickers(ChequeTemplates.GetDeliveryStickerPrintItems(order, productsToPrint, GetSeparateModifiers(productsToPrint)), stickersAmount);
        }

        public void PrintDeliveryStickersForRegularOrder(IOrderModel order, IReadOnlyCollection<ICookingOrderItem> productsToPrint, int stickerNumber, int stickerCount, int amount)
        {
            PrintStickers(ChequeTemplates.GetDeliveryStickerForRegularOrderPrintItems(order.Builder, productsToPrint,
                GetSeparateModifiers(productsToPrint), stickerNumber, stickerCount), amount);
        }

        /// <summary>
        /// Of the amounts to skip and print, the print amount sets the copies.
        /// </summary>
        public void PrintCookingCompleteStickers(IKitchenOrder kitchenOrder, IKitchenOrderCookingItem item,
            IKitchenOrderModifierItem modifier, Pair<decimal, decimal>? amountsForSkipAndPrint = null)
        {
            PrintStickers(ChequeTemplates.GetCookingCompleteStickerPrintItems(kitchenOrder, item, modifier, amountsForSkipAndPrint?.Second), 1);
        }

        public void PrintCourierRouteList(CourierRouteList routeList, IRestaurantSection section)
        {
            var printItem = ChequeTemplates.GetCourierRouteListItem(routeList, section);
            PrintDocumentDirect(printItem.RestaurantSection, printItem.DocumentRoot);
        }

        /// <summary>
        /// A roll invoice goes to the session's cash register; otherwise the same invoice goes to the report printer.
        /// </summary>
        public void PrintVatInvoiceReport(VatInvoiceParameters vatInvoiceParameters,
            IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems, IReadOnlyDictionary<IPaymentType, decimal> vatPayments,
            IBaseOrder order, ICafeSession cafeSession, bool isPrintRollInvoice)
        {
            if (isPrintRollInvoice)
            {
                PrintVatInvoiceCheque(vatInvoiceParameters, vatInvoiceItems, vatPayments, order, cafeSession);
                return;
            }
            ChequeTemplates.GetVatInvoicePrintItem(vatInvoiceParameters, vatInvoiceItems, vatPayments, order, cafeSession)
                .ForEach(printItem => PrintMarkupAsReport(printItem.DocumentRoot));
        }

        /// <summary>
        /// The ticket carries the product's own weight or piece barcode when its article allows one:
        /// a Code 128 one when the restaurant uses them or the article is not an EAN-13 one, else EAN-13.
        /// </summary>
        public void PrintPriceTicket(IProduct product, decimal amount)
        {
            IBarcode barcode = null;
            if (product.IsValidForBarcode && (ServiceFactory.Instance.Config.CafeSetup.Instance.UseEan128 || !BarcodeEan13.IsValidProductArticle(product.Num)))
            {
                barcode = product.UseBalanceForSell
                    ? product.Num.CreateWeightProductBarcodeEan128(amount)
                    : product.Num.CreatePieceProductBarcodeEan128((int)amount);
            }
            else if (product.IsValidForBarcode)
            {
                barcode = product.UseBalanceForSell
                    ? product.Num.CreateWeightProductBarcodeEan13(amount)
                    : product.Num.CreatePieceProductBarcodeEan13((int)amount);
            }
            PrintPriceTicket(product, amount, barcode == null ? null : (barcode, true));
        }

        public void PrintPriceTicket(IProduct product, decimal amount, (IBarcode, bool)? barcodeInfo)
        {
            PrintStickerDirect(ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection(),
                ChequeTemplates.GetPriceTicketMarkup(product, amount, barcodeInfo));
        }

        public void PrintPriceTicket(IProduct product, BarcodeContainer container)
        {
            PrintPriceTicket(product, container.Container.Amount, (new BarcodeEan13(container.Barcode), false));
        }

        public void PrintStopListCheque(IStopListEditModel stopListEditModel)
        {
            PrintMarkupAsReport(new IxteMex.Views.Cheques.StopListReport(stopListEditModel).GetMarkup());
        }

        /// <summary>
        /// Removes the stale default report templates; the report data dictionaries it would write
        /// are resources no file holds.
        /// </summary>
        public void InitStimulsoftReports()
        {
            if (System.IO.Directory.Exists(HomePathHelper.ReportDefaultTemplatesPath))
            {
                System.IO.Directory.Delete(HomePathHelper.ReportDefaultTemplatesPath, true);
            }
        }

        /// <summary>
        /// The not deleted modifiers of the items that are cooked apart from their dish get stickers of their own.
        /// </summary>
        private static IReadOnlyCollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> GetSeparateModifiers(IEnumerable<ICookingOrderItem> items)
        {
            return items.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                    .Where(modifier => !modifier.IsDeleted() && !modifier.GetCookWithMainDish())
                    .Select(modifier => new Pair<ICookingOrderItem, IChoiceBindingEntry>(item, modifier)))
                .ToList();
        }

        private void PrintStickers(IEnumerable<PrintItem> printItems, int amount)
        {
            foreach (var printItem in printItems.ToList())
            {
                for (var i = 0; i < amount; i++)
                {
                    PrintStickerDirect(printItem.RestaurantSection, printItem.DocumentRoot);
                }
            }
        }
    }
}
