using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using log4net;
using PrinterOpenDrawerTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PrinterOpenDrawerTask;
using GetPrinterStateTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.GetPrinterStateTask;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// The cash server's own printing on its devices (IxteMex.Api.PrintManager is the plug-ins'
    /// entry, whose instance calls this one). A document goes to the print queue of the device
    /// that prints it; a document for a device that cannot print is written to the log instead.
    /// </summary>
    public static class PrintManager
    {
        private static readonly FilePrintQueue FileQueue = new FilePrintQueue();

        private static readonly ConcurrentDictionary<Guid, PrintQueue> Queues = new ConcurrentDictionary<Guid, PrintQueue>();

        /// <summary>
        /// The root of a document rendered by the report engine (StiReport.SaveDocumentToString, as
        /// the Stimulsoft.Report stand-in in stubs/ writes it).
        /// </summary>
        private const string StiDocumentName = "StiDocument";

        private static readonly LogWrapper LogWrapper = new LogWrapper(typeof(PrintManager));

        private static ILog Log => LogWrapper.Log;

        private static IReadOnlyDictionary<Guid, PrintingAgentDevice> PrintingDevices = new Dictionary<Guid, PrintingAgentDevice>();

        /// <summary>
        /// A device keeps its print queue while its entity stays as it is: a changed or deleted
        /// device gets a new queue, on its new driver and settings, for its next document.
        /// Disposing the result ends the watch.
        /// </summary>
        public static IDisposable SubscribeForObjectChangedEvents()
        {
            return ServiceFactory.Instance.ServerEntities.GetObserverableFor<IAgentDevice>()
                .Subscribe(e => Queues.TryRemove(e.Entity.Id, out _));
        }

        /// <summary>
        /// Waits for the device to print; the result is the device's answer.
        /// </summary>
        public static Task<AgentPostResult> PrintDocument(IPrintingDevice printingDevice, XElement document)
        {
            if (printingDevice == null)
            {
                throw new ArgumentNullException(nameof(printingDevice));
            }

            return Print(printingDevice, document, true);
        }

        /// <summary>
        /// A register of the cash server's own driver has no printer of its own: its receipts go
        /// to the printing device it is bound to.
        /// </summary>
        public static Task<AgentPostResult[]> PrintReceiptCheque(ICashRegister cashRegister, XElement chequeMarkup, bool waitForCompletion = false)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            IAgentDevice device = cashRegister.Driver is CashServerDriverSub serverDriver ? serverDriver.PrintingDevice : cashRegister;
            return Print(device, chequeMarkup, waitForCompletion)
                .ContinueWith(t => new[] { t.Result }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// The local agent's printing devices, as the local devices service last read them (each
        /// driver set up with its device's settings); their queues are renewed with the list.
        /// </summary>
        public static void SetNewPrintingDeviceList(IDictionary<Guid, PrintingAgentDevice> printingDevices)
        {
            PrintingDevices = new Dictionary<Guid, PrintingAgentDevice>(printingDevices ?? throw new ArgumentNullException(nameof(printingDevices)));
            Queues.Clear();
        }

        /// <summary>
        /// A bill goes to the bill printer bound to this terminal, where the terminal may override
        /// the section's, else to the section's bill printer.
        /// </summary>
        public static Task<AgentPostResult[]> PrintBill(IRestaurantSection section, XElement document, bool waitForCompletion, bool allowTerminalOverride)
        {
            return PrintOn(new[] { GetBillPrinter(section, allowTerminalOverride) }, document, waitForCompletion);
        }

        /// <summary>
        /// A kitchen ticket goes to the section's dish printer, and a copy to its second dish
        /// printer where one is set.
        /// </summary>
        public static Task<AgentPostResult[]> PrintDish(IRestaurantSection section, XElement document)
        {
            CheckSection(section);
            var printers = section.SecondDishPrinter == null || section.SecondDishPrinter.Id == section.DishPrinter?.Id
                ? new[] { section.DishPrinter }
                : new[] { section.DishPrinter, section.SecondDishPrinter };
            return PrintOn(printers, document, true);
        }

        /// <summary>
        /// Documents of a section print on its report printer.
        /// </summary>
        public static Task<AgentPostResult[]> PrintDocument(IRestaurantSection section, XElement document)
        {
            CheckSection(section);
            return PrintOn(new[] { section.ReportPrinter }, document, true);
        }

        public static Task<AgentPostResult[]> PrintSticker(IRestaurantSection section, XElement document, bool waitForCompletion)
        {
            CheckSection(section);
            return PrintOn(new[] { section.BarcodePrinter }, document, waitForCompletion);
        }

        /// <summary>
        /// A report prints on every report printer of this terminal's sections; with none set,
        /// it is written to the log.
        /// </summary>
        public static Task<AgentPostResult[]> PrintReport(XElement document)
        {
            var printers = GetReportPrinters();
            return PrintOn(printers.Count == 0 ? new IAgentDevice[] { null } : printers, document, true);
        }

        public static bool IsReportPrinterSet() => GetReportPrinters().Count > 0;

        public static Task<AgentPostResult[]> PrintOnPrintingDevice(Guid printingDeviceId, XElement document)
        {
            return PrintOn(new[] { GetPrintingDevice(printingDeviceId) }, document, true);
        }

        public static Task<AgentPostResult[]> PrintReceiptChequeForDefaultCashRegister(XElement chequeMarkup)
        {
            var cashRegister = ServiceFactory.Instance.LocalDevices.DefaultCashRegister;
            return cashRegister == null
                ? PrintOn(new IAgentDevice[] { null }, chequeMarkup, false)
                : PrintReceiptCheque(cashRegister, chequeMarkup);
        }

        /// <summary>
        /// Lays the markup out as the device would print it; with no such device (Guid.Empty
        /// among them), as the default printer prints it.
        /// </summary>
        public static XElement FormatDocumentOnPrintingDevice(Guid printingDeviceId, XElement documentMarkup)
        {
            var device = GetPrintingDevice(printingDeviceId);
            if (device == null)
            {
                return PrintHelper.FormatDocumentOnDefaultPrinter(documentMarkup, Log);
            }

            return PrintHelper.DeviceCanPrint(device.Driver as PrinterDriver)
                ? Queues.GetOrAdd(device.Id, _ => new PrintQueue(device)).FormatDocument(PrintHelper.GetXDocument(documentMarkup))
                : FileQueue.FormatDocument(documentMarkup);
        }

        /// <summary>
        /// Asks the printer for its state: a success means it has printed what it was given.
        /// </summary>
        public static Task<AgentPostResult> ReadyForPrinting(PrintingAgentDevice printer)
        {
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }

            return ServiceFactory.Instance.Agent.ExecuteTaskAsync(new GetPrinterStateTask(true, Guid.NewGuid(), printer.Id));
        }

        /// <summary>
        /// A rendered report template (a sticker laid out by the report engine) rather than print markup.
        /// </summary>
        public static bool DocumentIsStiReport(XElement document) => document?.Name.LocalName == StiDocumentName;

        /// <summary>
        /// A rendered report template prints as a page, so only a sticker printer on the Windows
        /// printer driver can take it.
        /// </summary>
        public static bool CanPrintSticker(IRestaurantSection section) => section?.BarcodePrinter?.Driver is WindowsPrinterDriver;

        public static void OpenCashDrawer(Guid printerId)
        {
            ServiceFactory.Instance.Agent.ExecuteTaskAsync(new PrinterOpenDrawerTask(true, Guid.NewGuid(), printerId));
        }

        public static void OpenBillPrinterCashDrawer(IRestaurantSection section)
        {
            var billPrinter = GetBillPrinter(section, true);
            if (billPrinter == null)
            {
                Log.WarnFormat("Section \"{0}\" has no bill printer, no cash drawer is opened.", section.Name);
                return;
            }

            OpenCashDrawer(billPrinter.Id);
        }

        private static IPrintingDevice GetBillPrinter(IRestaurantSection section, bool allowTerminalOverride)
        {
            CheckSection(section);
            IPrintingDevice terminalPrinter = null;
            if (allowTerminalOverride)
            {
                ServiceFactory.Instance.Config.CafeSetup.Instance.TerminalSettings.BillPrintersBindings
                    .TryGetValue(ServiceFactory.Instance.LocalDevices.LocalTerminal, out terminalPrinter);
            }

            return terminalPrinter ?? section.BillPrinter;
        }

        private static List<IAgentDevice> GetReportPrinters()
        {
            return ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal()
                .Select(section => section.ReportPrinter)
                .Where(printer => printer != null)
                .GroupBy(printer => printer.Id)
                .Select(printers => (IAgentDevice)printers.First())
                .ToList();
        }

        private static IAgentDevice GetPrintingDevice(Guid printingDeviceId)
        {
            return PrintingDevices.TryGetValue(printingDeviceId, out var device)
                ? device
                : ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceId);
        }

        private static void CheckSection(IRestaurantSection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }
        }

        private static Task<AgentPostResult[]> PrintOn(IEnumerable<IAgentDevice> devices, XElement document, bool waitForCompletion)
        {
            return Task.WhenAll(devices.Select(device => Print(device, document, waitForCompletion)));
        }

        private static Task<AgentPostResult> Print(IAgentDevice device, XElement document, bool waitForCompletion)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (device == null || !PrintHelper.DeviceCanPrint(device.Driver as PrinterDriver))
            {
                var warning = device == null
                    ? "No printing device is set, the document is not printed:"
                    : $"Device \"{device.FriendlyName}\" ({device.Id}) cannot print, the document is not printed:";
                return FileQueue.PrintInvalidPrintTask(warning + Environment.NewLine, document);
            }

            return Queues.GetOrAdd(device.Id, _ => new PrintQueue(device)).AddDocument(document, waitForCompletion);
        }
    }
}
