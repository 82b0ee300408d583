/*
 * Routes the restaurant's printing requests to the static PrintManager. These cover bills, kitchen
 * service cheques, cash memos, reports, stickers, prepay and VAT invoice cheques. Most public
 * methods check their arguments, get markup or PrintItem values (a restaurant section plus an XML
 * document root) from ChequeTemplates or an injected service, and pass them to a PrintManager
 * call. They then attach PrinterHelper.ContinueWithStandardPrintContinuation to the returned task
 * and return without waiting. The service fields are assigned only in the constructor, and
 * localDevicesService supplies the default cash register info used by the bill templates. Service
 * cheques share PrintCheque, which builds the whole item batch before sending any of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Common.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;
using IxteMex.Common;
using IxteMex.Localization;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using Resources = IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services {
  public class PrintManagerCore : IPrintManagerCore, IPrintManagerBase {
    /// <summary>
    /// Shared by the static helpers PrintBill and PrintCheque, which log template and print
    /// failures here instead of throwing them to the caller.
    /// </summary>
    private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PrintManagerCore));

    private IConfigService configService;
    private ICashChequeService cashChequeService;
    private ICashRegisterService cashRegisterService;
    private ILocalDevicesService localDevicesService;
    private IReportService reportService;

    public PrintManagerCore(IConfigService configService, ICashChequeService cashChequeService,
        ICashRegisterService cashRegisterService, ILocalDevicesService localDevicesService, IReportService reportService) {
      this.configService = configService;
      this.cashChequeService = cashChequeService;
      this.cashRegisterService = cashRegisterService;
      this.localDevicesService = localDevicesService;
      this.reportService = reportService;
    }

    /// <summary>
    /// Starts the fiscal print through cashRegisterService without awaiting it, so the non-fiscal
    /// bill path begins at once. The bill factory is built on the caller's thread with the default
    /// cash register info. Running the factory and sending the print job happen on a background
    /// task.
    /// </summary>
    public void PrintBill(IBaseOrder order, IUser currentUser, bool reprintBill, bool allowTerminalOverride) {
      // Выполнения печати чека на кассовом принтере средствами ОФД(фискального драйвера)
      this.cashRegisterService.PrintBillOnCashRegisterAsync(order, currentUser, reprintBill, storno: false);

      // This value is null when no default cash register is installed, because
      // GetDefaultCashRegisterRuntimeInfo uses a null-conditional read. It is passed to the
      // template unchanged.
      ICashRegisterRuntimeInfo cashRegisterRuntimeInfo = GetDefaultCashRegisterRuntimeInfo();
      Func<PrintItem> factory = ChequeTemplates.GetBillChequePrintItemFactory(order, currentUser, cashRegisterRuntimeInfo);
      // The static overload catches every exception from the factory and the print request. A
      // failure therefore shows up as a log entry and a user message rather than a faulted task.
      // TaskScheduler.Default keeps this on the thread pool even when the caller runs under
      // another current scheduler.
      Task.Factory.StartNew(
              () => {
                PrintBill(factory, allowTerminalOverride, order);
              },
              CancellationToken.None,
              TaskCreationOptions.None,
              TaskScheduler.Default);

    }

    /// <summary>
    /// Services helper.
    /// </summary>
    public static void PrintBill(Func<PrintItem> printItemFactory, bool allowTerminalOverride, IBaseOrder order) {
      try {
        // The factory is invoked inside the try so that errors while building the document are
        // caught and reported like print errors.
        var printItem = printItemFactory();
        var data = new PrintHelperData { OrderNumber = order.Number };
        // The order number travels with the task into the standard continuation through
        // PrintHelperData.
        PrinterHelper.ContinueWithStandardPrintContinuation(
            PrintManager.PrintBill(printItem.RestaurantSection, printItem.DocumentRoot, true, allowTerminalOverride), data);
      } catch (Exception e) {
        // The user-facing error text is made from the localized pattern filled with the exception
        // message. It is added to the message list together with the fixed second argument, as
        // written.
        var documentName = string.Format(Resources.ReportLocalResources.PrintingErrorLogMessagePattern, e.Message);
        Log.Error($"Failed to print bill for order {order.Number}.", e);
        ServiceFactory.Instance.Messages.AddErrorMessage(documentName, "velvoBex");
      }
    }

    /// <summary>
    /// Returns true for a null device, for any device that is not a PrintingAgentDevice, and for
    /// any device whose driver is not a PortWriterDriver. Only port-writer devices are actually
    /// queried, and that query blocks the caller on Result until PrintManager answers.
    /// </summary>
    public bool ReadyForPrinting(IAgentDevice printer) {
      var printingAgentDevice = printer as PrintingAgentDevice;
      return printingAgentDevice == null || !(printingAgentDevice.Driver is PortWriterDriver) || PrintManager.ReadyForPrinting(printingAgentDevice).Result.Success;
    }

    /// <summary>
    /// A first print, so isRepeatPrint is false. PrintRepeatServiceCheque is the same call with
    /// true.
    /// </summary>
    public void PrintFirstServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItemBuilder> products, IUser currentUser, IPrinterCounter printerCounter) {
      PrintServiceCheque(order, products, false, currentUser, printerCounter);
    }

    /// <summary>
    /// Null order or products throws ArgumentNullException, and an empty product collection throws
    /// ArgumentException. The order is also passed on to PrintCheque, so logs and PrintHelperData
    /// carry its number.
    /// </summary>
    protected static void PrintServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItemBuilder> products, bool isRepeatPrint, IUser currentUser, IPrinterCounter printerCounter) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (products == null) {
        throw new ArgumentNullException(nameof(products));
      }
      if (products.Count == 0) {
        throw new ArgumentException("Products collection is empty.");
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetServiceChequePrintItems(order, products, isRepeatPrint, currentUser, printerCounter);
      PrintCheque(printItems, order);
    }

    /// <summary>
    /// A null deleteReason is rejected, but an empty string passes. PrintCheque gets no order, so a
    /// failure is logged with "unknown" in place of the order number.
    /// </summary>
    public void PrintProductsDeletedServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, string deleteReason, IPrinterCounter printerCounter) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (products == null) {
        throw new ArgumentNullException(nameof(products));
      }
      if (deleteReason == null) {
        throw new ArgumentNullException(nameof(deleteReason));
      }
      if (products.Count == 0) {
        throw new ArgumentException("Products collection is empty.");
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetDeleteProductsServiceChequePrintItems(order, products, deleteReason, printerCounter);
      PrintCheque(printItems);
    }

    /// <summary>
    /// This works the same way as the deleted-products cheque, but for modifier entries. An empty
    /// modifiers list throws ArgumentException.
    /// </summary>
    public void PrintModifiersDeletedServiceCheque(IBaseOrder order, IList<IChoiceBindingEntry> modifiers, string deleteReason, IPrinterCounter printerCounter) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (modifiers == null) {
        throw new ArgumentNullException(nameof(modifiers));
      }
      if (deleteReason == null) {
        throw new ArgumentNullException(nameof(deleteReason));
      }
      if (modifiers.Count == 0) {
        throw new ArgumentException("Modifiers collection is empty.");
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetDeleteModifiersServiceChequePrintItems(order, modifiers, deleteReason, printerCounter);
      PrintCheque(printItems);
    }

    /// <summary>
    /// The course must lie in the range 2 to 20 inclusive, so 1 or 21 throws
    /// ArgumentOutOfRangeException. Neither courseProducts nor printerCounter is checked here.
    /// </summary>
    public void PrintAllCourseServeCheque(IBaseOrder order, IEnumerable<ICookingOrderItem> courseProducts, int course, IUser currentUser, IPrinterCounter printerCounter) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (currentUser == null) {
        throw new ArgumentNullException(nameof(currentUser));
      }
      if (course < 2 || course > 20) {
        throw new ArgumentOutOfRangeException(nameof(course), courseProducts, "Course should be between 2 and 20.");
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetWholeCourseServeChequePrintItems(order, courseProducts, course, currentUser, printerCounter);
      PrintCheque(printItems);
    }

    /// <summary>
    /// Only a null products argument is rejected. An empty sequence goes on to the template.
    /// </summary>
    public void PrintProductsServeCheque(IBaseOrder order, IEnumerable<ICookingOrderItem> products, IPrinterCounter printerCounter) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (products == null) {
        throw new ArgumentNullException(nameof(products));
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetProductsServeChequePrintItems(order, products, printerCounter);
      PrintCheque(printItems);
    }

    /// <summary>
    /// ToArray runs the deferred template code once and up front, so one failure aborts the whole
    /// batch: it is logged and nothing is printed. Otherwise each item goes to
    /// PrintManager.PrintDish for its own section, with a standard continuation attached. The
    /// method never waits for any of those tasks.
    /// </summary>
    protected static void PrintCheque(IEnumerable<PrintItem> printItems, IBaseOrder order = null) {
      PrintItem[] allPrintItems;
      try {
        allPrintItems = printItems.ToArray();
      } catch (Exception e) {
        // With a null order the message reads "unknown", because order?.Number.ToString() yields
        // null and the ?? operator replaces it.
        Log.Error($"Failed to prepare print items for order {order?.Number.ToString() ?? "unknown"}.", e);
        return;
      }

      // Select is lazy, so the print requests are only sent when the ForEach call below walks the
      // sequence.
      allPrintItems.Select(printItem => {
            var data = new PrintHelperData { OrderNumber = order?.Number };
            return new Tuple<Task<AgentPostResult[]>, PrintHelperData>(PrintManager.PrintDish(printItem.RestaurantSection, printItem.DocumentRoot), data);
          })
          .ForEach(t => PrinterHelper.ContinueWithStandardPrintContinuation(t.Item1, t.Item2));
    }

    /// <summary>
    /// Returns the task from the standard continuation, so the caller can observe the result after
    /// that handling.
    /// </summary>
    public Task<AgentPostResult[]> PrintOnPrintingDevice(Guid printerId, XElement document) {
      return PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintOnPrintingDevice(printerId, document));
    }

    /// <summary>
    /// Prints through the bill path with the same two flag values used by PrintTablesReserveInfo
    /// and PrintBillDirect.
    /// </summary>
    public void PrintBanquetPreliminaryCheque(IReserve reserve) {
      if (reserve == null) {
        throw new ArgumentNullException(nameof(reserve));
      }

      var printItem = ChequeTemplates.GetBanquetPreliminaryChequePrintItem(reserve);
      PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintBill(
          printItem.RestaurantSection, printItem.DocumentRoot, false, true));
    }

    /// <summary>
    /// Renders the cash memo from the order and session, then prints it on the session's cash
    /// register chequesCount times, using the private overload below.
    /// </summary>
    public void PrintCashMemo(IBaseOrder baseOrder, ICafeSession cafeSession, int chequesCount) {
      if (baseOrder == null) {
        throw new ArgumentNullException(nameof(baseOrder));
      }
      if (cafeSession == null) {
        throw new ArgumentNullException(nameof(cafeSession));
      }

      XElement markup = ChequeTemplates.GetCashMemoChequeMarkup(baseOrder, cafeSession);
      PrintCashMemo(markup, cafeSession.CashRegister, chequesCount);
    }

    /// <summary>
    /// Prints one copy. When agentDevice is null, the private overload falls through to the default
    /// cash register branch.
    /// </summary>
    public void PrintCashMemo(PastOrderDto order, IAgentDevice agentDevice = null) {
      PrintCashMemo(GetCashMemoChequeMarkup(order), agentDevice, 1);
    }

    public XElement GetCashMemoChequeMarkup(PastOrderDto order) {
      return ChequeTemplates.GetCashMemoChequeMarkup(order);
    }

    /// <summary>
    /// Markup is checked before the count, so a null markup throws even when the count is zero. A
    /// negative count throws, and zero prints nothing. A cash register or a printing device gets
    /// one request per copy. Any other device, null included, gets exactly one print on the default
    /// cash register with no continuation. For example, a count of 3 with a null device prints
    /// once.
    /// </summary>
    private static void PrintCashMemo(XElement markup, IAgentDevice agentDevice, int chequesCount) {
      if (markup == null) {
        throw new ArgumentNullException(nameof(markup));
      }
      if (chequesCount < 0) {
        throw new ArgumentOutOfRangeException(nameof(chequesCount), chequesCount, "Negative value is not valid.");
      }

      if (chequesCount == 0) {
        return;
      }

      // The cash register test comes first, so a device that is both a cash register and a
      // printing device takes the cash register path.
      var cashRegister = agentDevice as ICashRegister;
      if (cashRegister != null) {
        for (var i = 0; i < chequesCount; i++) {
          PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReceiptCheque(cashRegister, markup));
        }
      } else if (agentDevice is IPrintingDevice printingDevice) {
        for (var i = 0; i < chequesCount; i++) {
          PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintOnPrintingDevice(printingDevice.Id, markup));
        }
      } else {
        PrintManager.PrintReceiptChequeForDefaultCashRegister(markup);
      }
    }

    /// <summary>
    /// Returns at once without waiting. By contrast, PrintReport below blocks until the print
    /// finishes.
    /// </summary>
    public void PrintMarkupAsReport(XElement document) {
      PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReport(document));
    }

    /// <summary>
    /// Blocks the calling thread on Result until every agent has answered. No standard continuation
    /// is attached here.
    /// </summary>
    public AgentPostResult[] PrintReport(XElement document) {
      return PrintManager.PrintReport(document).Result;
    }

    public XElement FormatDocumentOnPrintingDevice(Guid printingDeviceId, XElement documentMarkup) {
      return PrintManager.FormatDocumentOnPrintingDevice(printingDeviceId, documentMarkup);
    }

    /// <summary>
    /// Passes waitForComplete straight through and attaches no continuation. Callers such as
    /// PrintPrepayCheque add one themselves.
    /// </summary>
    public Task<AgentPostResult[]> PrintReceiptCheque(ICashRegister cashRegister, XElement chequeMarkup, bool waitForComplete = false) {
      return PrintManager.PrintReceiptCheque(cashRegister, chequeMarkup, waitForComplete);
    }

    public void PrintTablesReserveInfo(IReserve reserve) {
      if (reserve == null) {
        throw new ArgumentNullException(nameof(reserve));
      }

      var printItem = ChequeTemplates.GetTablesReservePrintItem(reserve);
      PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintBill(
          printItem.RestaurantSection, printItem.DocumentRoot, false, true));
    }

    /// <summary>
    /// Builds the same bill template that PrintBill prints and returns it as plain text instead of
    /// printing it. The normal, second and third font slots all use one font whose width is
    /// tapeWidth. The resulting lines are joined with Environment.NewLine.
    /// </summary>
    public string GetBillChequeText(IBaseOrder order, IUser currentUser, int tapeWidth) {
      ICashRegisterRuntimeInfo cashRegisterRuntimeInfo = GetDefaultCashRegisterRuntimeInfo();
      Func<PrintItem> factory = ChequeTemplates.GetBillChequePrintItemFactory(order, currentUser, cashRegisterRuntimeInfo);
      var printItem = factory();
      var font = new Font {
        Width = tapeWidth
      };
      var fontPack = new FontPack(font, font, font);
      return GetText(printItem.DocumentRoot, fontPack).Join(Environment.NewLine);
    }

    /// <summary>
    /// Returns null when no default cash register is set.
    /// </summary>
    protected ICashRegisterRuntimeInfo GetDefaultCashRegisterRuntimeInfo() {
      var installedCashRegister = localDevicesService.DefaultCashRegister;
      return installedCashRegister?.RuntimeInfo;
    }

    /// <summary>
    /// Lays the document out on a monospace tape with double-height rows turned off and the full
    /// tag set applied. Format returns an element whose children are the tape rows, and each
    /// child's Value is one line of text.
    /// </summary>
    private static IEnumerable<string> GetText(XElement documentRoot, FontPack fontPack) {
      var t = new Tape(fontPack, CharWidthProviderFactory.Monospace, tapeHasDoubleHeightRows: false);
      t.Print(documentRoot, TagSets.Full);
      return t.Format().Elements().Select(line => line.Value);
    }

    /// <summary>
    /// The Direct methods take a ready section and document, skip the templates and return the task
    /// from the standard continuation.
    /// </summary>
    public Task<AgentPostResult[]> PrintBillDirect(IRestaurantSection section, XElement document) {
      var result = PrinterHelper.ContinueWithStandardPrintContinuation(
          PrintManager.PrintBill(section, document, false, true));
      return result;
    }

    public Task<AgentPostResult[]> PrintDocumentDirect(IRestaurantSection section, XElement document) {
      var result = PrinterHelper.ContinueWithStandardPrintContinuation(
          PrintManager.PrintDocument(section, document));
      return result;
    }

    public Task<AgentPostResult[]> PrintDishDirect(IRestaurantSection section, XElement document) {
      var result = PrinterHelper.ContinueWithStandardPrintContinuation(
          PrintManager.PrintDish(section, document));
      return result;
    }

    /// <summary>
    /// A Stimulsoft report document is printed only when PrintManager says the section can print
    /// stickers. Otherwise the method throws InvalidOperationException. Any other document is sent
    /// to PrintSticker without that check, using the same arguments.
    /// </summary>
    public Task<AgentPostResult[]> PrintStickerDirect(IRestaurantSection section, XElement document) {
      if (PrintManager.DocumentIsStiReport(document)) {
        if (PrintManager.CanPrintSticker(section)) {
          return PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintSticker(section, document, false));
        }

        throw new InvalidOperationException("Can't print Stimulsoft sticker for section '" + section.Name +
                                            "': section not exists, or does not have supported barcode printer.");
      }

      return PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintSticker(section, document, false));
    }

    /// <summary>
    /// Calls PrintManager directly. No task or continuation is involved at this level.
    /// </summary>
    public void OpenCashDrawer(Guid printerId) {
      PrintManager.OpenCashDrawer(printerId);
    }

    public void OpenBillPrinterCashDrawer(IRestaurantSection section) {
      PrintManager.OpenBillPrinterCashDrawer(section);
    }

    /// <summary>
    /// The three null checks run before the configuration flag, so invalid arguments throw even
    /// when this printing is turned off. Only items marked printed and not deleted are included,
    /// and if none remain nothing is printed.
    /// </summary>
    public void PrintTableChangeCheque(IBaseOrder order, ITable tableFrom, IPrinterCounter printerCounter) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (tableFrom == null) {
        throw new ArgumentNullException(nameof(tableFrom));
      }
      if (printerCounter == null) {
        throw new ArgumentNullException(nameof(printerCounter));
      }

      if (configService.CafeSetup.Instance.ShouldPrintServiceChequeOnOrderChangeTableOrItems == false) {
        return;
      }

      var cookingItemsWhichShouldBePrinted = order.Items.OfType<ICookingOrderItemBuilder>().Where(item => item.Printed() && !item.IsDeleted()).ToList();
      if (cookingItemsWhichShouldBePrinted.IsEmpty()) {
        // Если на столе нет продуктов, требующих печатать, то выходим - печатать нечего. 
        return;
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetTableChangeServiceChequePrintItems(order, cookingItemsWhichShouldBePrinted, printerCounter, tableFrom);
      PrintCheque(printItems);
    }

    /// <summary>
    /// The new order is checked for printed, non-deleted items only to decide whether to print. The
    /// template itself gets both whole orders and the destination counter. After the move cheque,
    /// any printed items still on the source order are reprinted as a repeat service cheque. That
    /// reprint uses the source counter and the source order's waiter as the user.
    /// </summary>
    public void PrintProductsMoveCheque(IBaseOrder orderFrom, IBaseOrder orderTo, IPrinterCounter printerCounterFrom, IPrinterCounter printerCounterTo) {
      if (orderFrom == null) {
        throw new ArgumentNullException(nameof(orderFrom));
      }
      if (orderTo == null) {
        throw new ArgumentNullException(nameof(orderTo));
      }
      if (printerCounterFrom == null) {
        throw new ArgumentNullException(nameof(printerCounterFrom));
      }
      if (printerCounterTo == null) {
        throw new ArgumentNullException(nameof(printerCounterTo));
      }

      if (configService.CafeSetup.Instance.ShouldPrintServiceChequeOnOrderChangeTableOrItems == false) {
        return;
      }

      var cookingItemsWhichShouldBePrinted = orderTo.Items.OfType<ICookingOrderItemBuilder>().Where(item => item.Printed() && !item.IsDeleted()).ToList();
      if (cookingItemsWhichShouldBePrinted.IsEmpty()) {
        // Если в новом заказе не было продуктов, требующих печатать, то выходим - печатать нечего. 
        return;
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetProductsMoveServiceChequePrintItems(orderFrom, orderTo, printerCounterTo);
      PrintCheque(printItems);

      List<ICookingOrderItemBuilder> cookingOrderItems = orderFrom.Items.OfType<ICookingOrderItemBuilder>().Where(item => item.Printed() && !item.IsDeleted()).ToList();
      if (cookingOrderItems.Any()) {
        // Печатаем повторный сервисный чек по оставшимся позициям исходного заказа. 
        PrintRepeatServiceCheque(orderFrom, cookingOrderItems, orderFrom.Waiter, printerCounterFrom);
      }
    }

    /// <summary>
    /// Unlike PrintProductsMoveCheque, this does not check the configuration flag or filter items.
    /// It always builds and prints the move cheque.
    /// </summary>
    public void PrintOrderMoveCheque(IBaseOrderBuilder orderFrom, IBaseOrderBuilder orderTo, IPrinterCounter printerCounter) {
      if (orderFrom == null) {
        throw new ArgumentNullException(nameof(orderFrom));
      }
      if (orderTo == null) {
        throw new ArgumentNullException(nameof(orderTo));
      }
      if (printerCounter == null) {
        throw new ArgumentNullException(nameof(printerCounter));
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetProductsMoveServiceChequePrintItems(orderFrom, orderTo, printerCounter);
      PrintCheque(printItems);
    }

    public void PrintRepeatServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItemBuilder> products, IUser currentUser, IPrinterCounter printerCounter) {
      PrintServiceCheque(order, products, true, currentUser, printerCounter);
    }

    /// <summary>
    /// The cheque is stamped with local DateTime.Now. The prepay tuples go to the cheque service
    /// unchanged, and the markup is printed on the given cash register without waiting.
    /// </summary>
    public void PrintPrepayCheque(IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal, IPaymentType, CurrencyInfo, string)> prepays) {
      var chequeMarkup = cashChequeService.GetPrepayCheque(DateTime.Now, cashier, cashRegister, order, prepays);
      PrinterHelper.ContinueWithStandardPrintContinuation(PrintReceiptCheque(cashRegister, chequeMarkup));
    }

    /// <summary>
    /// The same flow as PrintPrepayCheque, but the markup comes from the prepay return template.
    /// </summary>
    public void PrintPrepayReturnCheque(IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal, IPaymentType, CurrencyInfo, string)> prepays) {
      var chequeMarkup = cashChequeService.GetPrepayReturnCheque(DateTime.Now, cashier, cashRegister, order, prepays);
      PrinterHelper.ContinueWithStandardPrintContinuation(PrintReceiptCheque(cashRegister, chequeMarkup));
    }

    public void PrintFirstBanquetServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, IPrinterCounter printerCounter) {
      PrintBanquetServiceCheque(order, products, false, printerCounter);
    }

    public void PrintRepeatBanquetServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, IPrinterCounter printerCounter) {
      PrintBanquetServiceCheque(order, products, true, printerCounter);
    }

    /// <summary>
    /// An empty products collection throws ArgumentException that names the parameter. PrintCheque
    /// is called without the order, so its logs show "unknown".
    /// </summary>
    private static void PrintBanquetServiceCheque(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> products, bool isRepeatPrint, IPrinterCounter printerCounter) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (products.Count == 0) {
        throw new ArgumentException("Products collection is empty", nameof(products));
      }

      IEnumerable<PrintItem> printItems = ChequeTemplates.GetBanquetServiceChequePrintItems(order, products, isRepeatPrint, printerCounter);
      PrintCheque(printItems);
    }

    public void PrintVatInvoiceCheque(
        VatInvoiceParameters vatInvoiceParameters,
        IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems,
        IReadOnlyDictionary<IPaymentType, decimal> vatPayments,
        IBaseOrder order,
        ICafeSession cafeSession) {

      // The template can return several print items. Each one is sent as a receipt cheque to the
      // session's cash register and gets its own standard continuation, and ForEach drives the
      // lazy Select.
      ChequeTemplates.GetVatInvoicePrintItem(vatInvoiceParameters, vatInvoiceItems, vatPayments, order, cafeSession)
          .Select(printItem => PrintManager.PrintReceiptCheque(cafeSession.CashRegister, printItem.DocumentRoot))
          .ForEach(t => PrinterHelper.ContinueWithStandardPrintContinuation(t));
    }

    public void PrintCookingCompletedCheque(IKitchenOrder kitchenOrder, IReadOnlyCollection<KitchenDelayedPrintingItem> cookingItems) {
      if (kitchenOrder == null) {
        throw new ArgumentNullException(nameof(kitchenOrder));
      }
      if (cookingItems == null) {
        throw new ArgumentNullException(nameof(cookingItems));
      }

      // The single print item is wrapped in a one-element sequence so it goes through
      // PrintCheque's shared error handling and dish-printer routing. An empty cookingItems
      // collection is allowed.
      IEnumerable<PrintItem> printItems = ChequeTemplates.GetCookingCompleteChequePrintItem(kitchenOrder, cookingItems).AsSequence();
      PrintCheque(printItems);
    }

    /// <summary>
    /// Static, so it needs no instance. The cheque object builds its own print item, whose document
    /// is sent to the given cash register.
    /// </summary>
    public static void PrintHotelCheque(ICashRegister cashRegister, CustomBillChequeBase cheque) {
      PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReceiptCheque(cashRegister, cheque.GetPrintItem().DocumentRoot));
    }

    /// <summary>
    /// Calculate must run before GetMarkup so that the markup reflects the computed report. The
    /// result is printed without waiting.
    /// </summary>
    public void PrintCashDrawersReport(ICafeSession cafeSession) {
      if (cafeSession == null) {
        throw new ArgumentNullException(nameof(cafeSession));
      }

      var report = reportService.GetCashDrawersReportMarkup(cafeSession);
      report.Calculate();
      var document = report.GetMarkup();
      PrintMarkupAsReport(document);
    }

    /// <summary>
    /// Two continuations are attached independently to the same print task: the standard one and
    /// the caller's. Nothing here orders them relative to each other.
    /// </summary>
    public void PrintMarkupAsReportWithContinuation(XElement document, Action<Task<AgentPostResult[]>> continuation) {
      var printReportTask = PrintManager.PrintReport(document);

      PrinterHelper.ContinueWithStandardPrintContinuation(printReportTask);

      printReportTask.ContinueWith(continuation);
    }

    public bool IsReportPrinterSet() {
      return PrintManager.IsReportPrinterSet();
    }

    /// <summary>
    /// Returns true only when the customer has a linked counteragent, and the order has exactly one
    /// payment item. That item's base type must also be a credit payment type that is used in
    /// delivery for counteragents and does not generate a sales document. For example, an order
    /// split across two payment items returns false.
    /// </summary>
    protected static bool NeedToPrintContragentInvoiceDocuments(IDeliveryOrder order, ICustomer customer) {
      if (order == null) {
        throw new ArgumentNullException(nameof(order));
      }
      if (customer == null) {
        throw new ArgumentNullException(nameof(customer));
      }
      if (customer.LinkedCounteragent == null) {
        return false;
      }

      var paymentItems = order.GetPaymentItems().ToList();
      if (paymentItems.Count != 1) {
        return false;
      }
      var paymentType = paymentItems[0].BaseType as ICreditPaymentType;
      return paymentType != null && paymentType.UseInDeliveryForCounteragents && !paymentType.IsGenerateSalesDocument;
    }
  }
}
