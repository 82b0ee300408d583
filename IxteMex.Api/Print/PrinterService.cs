/*
 * Gives plugins opaque printer handles and routes print, format and cash-drawer requests to
 * PrintManager. Each TryGet method resolves a section, falling back to the current group's default
 * table section, and optionally checks that the matching device is configured. It then registers
 * or reuses a Printer keyed by type and section and returns its Guid inside a PrinterInfo. Print
 * later looks the handle up, reloads the section by id and dispatches by printer type, repeating
 * the configuration check when the handle asked for it. The handle list only grows and is guarded
 * by a lock, and print calls block on the returned tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Print
{
    sealed class PrinterService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<PrinterService>();

        /// <summary>
        /// Registry of handles. Entries are never removed, so a handle stays valid for the
        /// service's lifetime. At most one entry exists per type and section id, because
        /// GetOrAddPrinter searches and adds under the same lock.
        /// </summary>
        private readonly IList<Printer> printers = new List<Printer>();
        private readonly object sync = new object();

        private static IServiceFactory Services => ServiceFactory.Instance;

        private Printer GetOrAddPrinter(PrinterType type, IRestaurantSection? section)
        {
            lock (sync)
            {
                // Section-less printers (ReceiptCheque, Report) use Guid.Empty as their section
                // id, so each of them has a single shared handle.
                var sectionId = section?.Id ?? Guid.Empty;
                var printer = printers.SingleOrDefault(p => p.Type == type && p.SectionId == sectionId);
                if (printer == null)
                {
                    printer = new()
                              {
                                  Id = Guid.NewGuid(),
                                  Type = type,
                                  SectionId = sectionId
                              };
                    printers.Add(printer);
                }

                return printer;
            }
        }

        private Printer? TryGetPrinter(Guid printerId)
        {
            lock (sync)
            {
                return printers.SingleOrDefault(p => p.Id == printerId);
            }
        }

        #region Printing API

        public PrinterInfo? TryGetDocumentPrinter(IRestaurantSection? section, bool checkIsConfigured)
        {
            // A null section means the default table's section; if that cannot be resolved either,
            // no handle is issued.
            section ??= Services.Config.Group.Current.DefaultTable.TryGetSection();
            if (section is null)
            {
                return null;
            }

            // This check only decides whether to issue a handle. PrintCore repeats it when the
            // handle is used, because the configuration can change in between.
            if (checkIsConfigured && section.ReportPrinter is null)
            {
                return null;
            }

            var printer = GetOrAddPrinter(PrinterType.Document, section);
            return new(printer.Id, checkIsConfigured);
        }

        public PrinterInfo? TryGetStickerPrinter(IRestaurantSection? section, bool checkIsConfigured)
        {
            section ??= Services.Config.Group.Current.DefaultTable.TryGetSection();
            if (section is null)
            {
                return null;
            }

            if (checkIsConfigured && section.BarcodePrinter is null)
            {
                return null;
            }

            var printer = GetOrAddPrinter(PrinterType.Sticker, section);
            return new(printer.Id, checkIsConfigured);
        }

        public PrinterInfo? TryGetBillPrinter(IRestaurantSection? section, bool checkIsConfigured)
        {
            section ??= Services.Config.Group.Current.DefaultTable.TryGetSection();
            if (section is null)
            {
                return null;
            }

            if (checkIsConfigured && !IsBillPrinterConfigured(section))
            {
                return null;
            }

            var printer = GetOrAddPrinter(PrinterType.Bill, section);
            return new(printer.Id, checkIsConfigured);
        }

        /// <summary>
        /// No section is involved here: configured means that a point of sale with the default cash
        /// register has a receipt printer.
        /// </summary>
        public PrinterInfo? TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            if (checkIsConfigured && !IsReceiptChequePrinterConfigured())
            {
                return null;
            }

            var printer = GetOrAddPrinter(PrinterType.ReceiptCheque, null);
            return new(printer.Id, checkIsConfigured);
        }

        /// <summary>
        /// Report printing needs no section or configured device, so this is the only getter that
        /// always returns a handle and never asks for a check.
        /// </summary>
        public PrinterInfo GetReportPrinter()
        {
            var printer = GetOrAddPrinter(PrinterType.Report, null);
            return new(printer.Id, false);
        }

        public PrinterInfo? TryGetDishPrinter(IRestaurantSection? section, bool checkIsConfigured)
        {
            section ??= Services.Config.Group.Current.DefaultTable.TryGetSection();
            if (section is null)
            {
                return null;
            }

            if (checkIsConfigured && section.DishPrinter is null)
            {
                return null;
            }

            var printer = GetOrAddPrinter(PrinterType.Dish, section);
            return new(printer.Id, checkIsConfigured);
        }

        /// <summary>
        /// PrintCore returns null for every skipped case (missing section, cash register or
        /// configured device), which becomes false here. An empty result array yields true, because
        /// All holds for no items.
        /// </summary>
        public bool Print(PrinterInfo printer, XElement markup, bool checkIsCompeted = false)
        {
            var results = PrintCore(printer.Id, printer.CheckIsConfigured, checkIsCompeted, markup);
            return results != null && results.All(p => p.Success);
        }

        /// <summary>
        /// Prints straight to a device id, bypassing the handle registry and the configuration
        /// checks; Value is used only in the log message.
        /// </summary>
        public bool PrintOnPrintingDevice(KeyValuePair<Guid, string> printer, XElement markup)
        {
            if (markup is null)
            {
                throw new ArgumentNullException(nameof(markup));
            }

            Log.DebugFormat("Printing document on {0} printer. Id: {1}.", printer.Value, printer.Key);

            // .Result blocks the calling thread until the print task completes.
            var results = PrintManager.Instance
                               .PrintOnPrintingDevice(printer.Key, markup)
                               .Result;
            return results != null && results.All(p => p.Success);
        }

        private AgentPostResult[]? PrintCore(
            Guid printerId,
            bool checkIsConfigured,
            bool checkIsCompleted,
            XElement markup)
        {
            if (markup is null)
            {
                throw new ArgumentNullException(nameof(markup));
            }

            // Handles come only from this instance's registry, so a PrinterInfo from another
            // PrinterService instance is rejected here.
            var printer = TryGetPrinter(printerId) ?? throw new ArgumentException("Unknown printer");

            Log.DebugFormat("Printing document on {0} printer. SectionId: {1}.", printer.Type, printer.SectionId);

            // Report and ReceiptCheque are handled before the section lookup, because their
            // handles carry Guid.Empty as the section id.
            if (printer.Type == PrinterType.Report)
            {
                return PrintManager.Instance.PrintReport(markup);
            }

            if (printer.Type == PrinterType.ReceiptCheque)
            {
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister is null)
                {
                    return null;
                }

                // checkIsCompleted here asks whether the configured receipt printer reports ready,
                // and it is also passed on to PrintReceiptCheque.
                if (checkIsCompleted && !IsReceiptChequePrinterReady())
                {
                    return null;
                }

                return PrintManager.Instance
                                   .PrintReceiptCheque(cashRegister, markup, checkIsCompleted)
                                   .Result;
            }

            // The section is reloaded by id at print time, so a section deleted after the handle
            // was issued makes printing return null.
            var section = Services.ServerEntities.TryGet<IRestaurantSection>(printer.SectionId);
            if (section is null)
            {
                return null;
            }

            switch (printer.Type)
            {
                case PrinterType.Bill:
                    if (checkIsConfigured && !IsBillPrinterConfigured(section))
                    {
                        return null;
                    }

                    return PrintManager.Instance
                                       .PrintBillDirect(section, markup)
                                       .Result;

                case PrinterType.Document:
                    if (checkIsConfigured && section.ReportPrinter is null)
                    {
                        return null;
                    }

                    return PrintManager.Instance
                                       .PrintDocumentDirect(section, markup)
                                       .Result;

                case PrinterType.Sticker:
                    if (checkIsConfigured && section.BarcodePrinter is null)
                    {
                        return null;
                    }

                    return PrintManager.Instance
                                       .PrintStickerDirect(section, markup)
                                       .Result;
                case PrinterType.Dish:
                    if (checkIsConfigured && section.DishPrinter is null)
                    {
                        return null;
                    }

                    return PrintManager.Instance
                                       .PrintDishDirect(section, markup)
                                       .Result;
                // Only reached for a PrinterType value not listed above.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        #region Formatting API

        public XElement FormatDocumentOnPrintingDevice(Guid printingDeviceId, XElement documentMarkup)
        {
            return PrintManager.Instance.FormatDocumentOnPrintingDevice(printingDeviceId, documentMarkup);
        }

        /// <summary>
        /// A null device is sent as Guid.Empty.
        /// </summary>
        public XElement FormatDocumentOnPrintingDevice(IPrintingDevice printingDevice, XElement documentMarkup)
        {
            return PrintManager.Instance
                               .FormatDocumentOnPrintingDevice(printingDevice?.Id ?? Guid.Empty, documentMarkup);
        }

        #endregion

        #region Helper methods

        private static IReadOnlyDictionary<ITerminal, IPrintingDevice> BillPrintersBindings =>
            Services.Config.CafeSetup.Instance.TerminalSettings.BillPrintersBindings;

        /// <summary>
        /// &amp;&amp; binds tighter than ||. So this is true when the section has its own bill
        /// printer, or when the local terminal has a non-null binding in the terminal bill printer
        /// table.
        /// </summary>
        private static bool IsBillPrinterConfigured(IRestaurantSection section)
        {
            return section.BillPrinter is not null
                || BillPrintersBindings.TryGetValue(Services.LocalDevices.LocalTerminal, out var billPrinter)
                && billPrinter is not null;
        }

        /// <summary>
        /// Picks the receipt printer of the first point of sale in the current group whose cash
        /// register is the local default one; with several such points, the order of PointsOfSale
        /// decides. Returns null when there is no default cash register or no matching point.
        /// </summary>
        private static IPrintingDevice? GetReceiptChequePrinter()
        {
            var currentCashRegister = Services.LocalDevices.DefaultCashRegister;
            if (currentCashRegister is null)
            {
                return null;
            }

            var receiptChequePrinterConfiguredPos = Services.Config.Group.Current.PointsOfSale
                                                            .Where(p => p.CashRegister is not null
                                                                     && p.CashRegister.Id == currentCashRegister.Id
                                                                     && p.ReceiptPrinter is not null);

            return receiptChequePrinterConfiguredPos
                .Select(p => p.ReceiptPrinter)
                .FirstOrDefault();
        }

        private static bool IsReceiptChequePrinterConfigured()
        {
            return GetReceiptChequePrinter() is not null;
        }

        private static bool IsReceiptChequePrinterReady()
        {
            var printer = GetReceiptChequePrinter();
            // Ready means a receipt printer is configured and PrintManager reports that it can
            // print.
            return printer is not null && PrintManager.Instance.ReadyForPrinting(printer);
        }

        #endregion

        #region Cash drawer API

        /// <summary>
        /// Only receipt and bill handles can open a drawer. The receipt printer device is resolved
        /// at call time rather than taken from the handle, and a missing one is logged as an error
        /// before throwing.
        /// </summary>
        public void OpenCashDrawer(PrinterInfo printer)
        {
            var printerInfo = TryGetPrinter(printer.Id);
            if (printerInfo == null)
            {
                throw new ArgumentException("Unknown printer");
            }

            if (printerInfo.Type == PrinterType.ReceiptCheque)
            {
                var printerId = GetReceiptChequePrinter()?.Id;
                if (printerId is null)
                {
                    Log.Error("Cannot find printer to open drawer.");
                    throw new ArgumentException("Unknown printer");
                }

                PrintManager.Instance.OpenCashDrawer(printerId.Value);
            }
            else if (printerInfo.Type == PrinterType.Bill)
            {
                var section = Services.ServerEntities.TryGet<IRestaurantSection>(printerInfo.SectionId);
                if (section is null)
                {
                    throw new ArgumentException("Unknown section");
                }

                PrintManager.Instance.OpenBillPrinterCashDrawer(section);
            }
            else
            {
                throw new NotSupportedException("Only receipt and bill printers.");
            }
        }

        #endregion

        /// <summary>
        /// Init-only properties keep a registered handle's identity fixed once it is added to the
        /// list.
        /// </summary>
        private sealed class Printer
        {
            public Guid Id { get; init; }

            public PrinterType Type { get; init; }

            public Guid SectionId { get; init; }
        }
    }
}
