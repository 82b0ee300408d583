/*
 * Builds, fills and outputs reports for delivery invoices, route lists, invoices and stickers
 * using Stimulsoft StiReport objects. Show* methods get a template through GetReportWithTemplate,
 * which tries an admin-configured packed template, then a file on disk, then an embedded default.
 * They register named data sources and hand off to TryShowReport, which prints or previews and
 * reports failures to the message service. The Get*PrintItem(s) methods take a custom template
 * string, render it to XML wrapped in PrintItem, and return null on failure. Those failures record
 * the template in InvalidCustomTemplates so that GetCustomTemplate stops returning that template
 * text for the matching model type.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.Collections;
using IxteMex.Common.Core;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.StimulSoftReports;
using IxteMex.Stimulsoft;
using IxteMex.Views.Cheques.Reports.DataModels;
using IxteMex.Views.Cheques.Reports.ReportModels;
using IxteMex.Views.Properties;
using Stimulsoft.Report;

#endregion

namespace IxteMex.Views.Cheques.Reports {
    public static class ReportTemplates {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(ReportTemplates));
        /// <summary>
        /// Holds pairs of template text and report model type whose load or render has failed. It
        /// is filled by the sticker and price-ticket builders and read by GetCustomTemplate.
        /// Entries are never removed, so the same text stays rejected for the process lifetime.
        /// </summary>
        private static readonly HashSet<Pair<string, Type>> InvalidCustomTemplates = new HashSet<Pair<string, Type>>();
        /// <summary>
        /// Name of a property that a template may define in its compiled code. It is looked up by
        /// reflection in CancelRequested.
        /// </summary>
        private const string CancelPropertyName = "ReportCancelationRequested";
        /// <summary>
        /// Name of a template-defined property, read in CancelSaveToFileRequested, that suppresses
        /// saving the output to a file.
        /// </summary>
        private const string CancelSaveFilePropertyName = "ReportSaveCancelationRequested";

        /// <summary>
        /// Clears the default templates folder recursively, then rewrites the data dictionary files
        /// from embedded resources. File.Create does not create folders, so ReportDictionariesPath
        /// must already exist. Existing dictionary files are overwritten.
        /// </summary>
        public static void InitStimulSoftReports() {
            if (System.IO.Directory.Exists(HomePathHelper.ReportDefaultTemplatesPath)) {
                System.IO.Directory.Delete(HomePathHelper.ReportDefaultTemplatesPath, true);
            }

            WriteFileToPath(System.IO.Path.Combine(HomePathHelper.ReportDictionariesPath, Resources.DeliveryInvoiceDataSourceFileName), Resources.DeliveryInvoiceDataSource);
            WriteFileToPath(System.IO.Path.Combine(HomePathHelper.ReportDictionariesPath, Resources.CourierRouteListDataSourceFileName), Resources.CourierRouteListDataSource);
            WriteFileToPath(System.IO.Path.Combine(HomePathHelper.ReportDictionariesPath, Resources.CourierRouteListDataSourceFileName), Resources.CourierRouteListDataSource);
        }

        /// <summary>
        /// File.Create truncates any existing file, so the file ends up holding exactly the given
        /// bytes.
        /// </summary>
        private static void WriteFileToPath(string pathToFile, byte[] dataDictionary) {
            using (var stream = System.IO.File.Create(pathToFile)) {
                stream.Write(dataDictionary, 0, dataDictionary.Length);
            }
        }

        /// <summary>
        /// Prints silently by default, using the configured bill count as the number of copies.
        /// Pass printSilent false to open the viewer instead.
        /// </summary>
        public static void ShowDeliveryInvoiceReport(IDeliveryOrder order, ICustomer customer, bool printSilent = true) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            var report = GetReportWithTemplate(StiReportType.DELIVERY_INVOICE);

            // Обновим настройки
            report.PrinterSettings.Copies = ServiceFactory.Instance.Config.DeliverySettings.DeliveryBillCount;

            // The RegData names below must match the data source names in the template. A renamed
            // source leaves that band empty or makes rendering fail inside TryShowReport.
            var invoiceData = new DeliveryBillChequeData(order, customer);

            report.RegData("DeliveryInfo", invoiceData.DeliveryInfo);
            report.RegData("Address", invoiceData.Address);
            report.RegData("DeliveryGuest", invoiceData.OrderInfo.EntriesByGuests);
            // Flattens every guest's delivery items into one list. A template can then bind items
            // without going through the guest grouping.
            report.RegData("DeliveryOrderItemInfo", invoiceData.OrderInfo.EntriesByGuests.SelectMany(g => g.DeliveryItems).ToList());
            // Flattens one level deeper, to the discounts of each item of each guest. This differs
            // from DiscountInfo, which holds order-level discounts.
            report.RegData("CategorizedDiscountInfo", invoiceData.OrderInfo.EntriesByGuests.SelectMany(g => g.DeliveryItems).SelectMany(li => li.Discounts).ToList());
            report.RegData("DiscountInfo", invoiceData.OrderInfo.Discounts);

            report.RegData("TotalSumsInfo", invoiceData.OrderInfo.TotalSumsInfo);
            report.RegData("PaymentInfo", invoiceData.OrderInfo.Payments);
            report.RegData("VatInfo", invoiceData.OrderInfo.Vats);
            report.RegData("IncludedVatInfo", invoiceData.OrderInfo.IncludedVats);
            report.RegData("BillFooter", invoiceData.BillFooter);
            report.RegData("FiscalChequeNumbers", invoiceData.OrderInfo.FiscalChequeNumbers);

            // Errors here are not thrown to the caller. TryShowReport logs them and posts a user
            // message.
            TryShowReport(report, StiReportType.DELIVERY_INVOICE, printSilent: printSilent);
        }

        /// <summary>
        /// Builds the Torg12 form from the order, the invoice parameters and the corporate
        /// properties. It prints silently unless printSilent is false.
        /// </summary>
        public static void ShowTorg12Report(IDeliveryOrder order, VatInvoiceParameters vatInvoiceParameters, IFrontCorporatedProperties corporatedProps, bool printSilent = true) {
            var report = GetReportWithTemplate(StiReportType.TORG_12);
            var torg12Data = new Torg12Data(order, vatInvoiceParameters, corporatedProps);
            report.RegData("Torg12TemplateItem", torg12Data.Torg12TemplateItems);
            report.RegData("Torg12TemplateProperties", torg12Data.Torg12TemplateProperties);
            TryShowReport(report, StiReportType.TORG_12, printSilent: printSilent);
        }

        /// <summary>
        /// Always opens the viewer, because printSilent is forced to false.
        /// </summary>
        public static void ShowInvoiceBillReport(IBaseOrder order, VatInvoiceParameters vatInvoiceParameters, IFrontCorporatedProperties corporatedProps) {
            var report = GetReportWithTemplate(StiReportType.INVOICE_BILL);
            var invoiceBillData = new InvoiceBillData(order, vatInvoiceParameters, corporatedProps);
            report.RegData("InvoiceBillTemplateItem", invoiceBillData.InvoiceBillTemplateItems);
            report.RegData("InvoiceBillTemplateProperties", invoiceBillData.InvoiceBillTemplateProperties);
            TryShowReport(report, StiReportType.INVOICE_BILL, printSilent: false);
        }

        /// <summary>
        /// Route lists take the TryShowReport default, so they are printed without a viewer.
        /// </summary>
        public static void ShowCourierRouteListReport(Brarovo.CashServer.Services.Data.CourierRouteList routeList) {
            if (routeList == null) {
                throw new ArgumentNullException(nameof(routeList));
            }

            var report = GetReportWithTemplate(StiReportType.COURIER_ROUTE_LIST);
            var routeListData = new ReportModels.CourierRouteList(routeList);

            report.RegData("DeliveryInRouteListInfo", routeListData.DeliveriesInfo);

            TryShowReport(report, StiReportType.COURIER_ROUTE_LIST);
        }

        /// <summary>
        /// Returns one rendered sticker for a kitchen item, or for one of its modifiers when
        /// modifier is not null. Null kitchenOrder or item throws before the try blocks. Any later
        /// failure is logged and yields null. A null result also means the template asked to cancel
        /// output.
        /// </summary>
        public static PrintItem GetCookingCompleteStickerPrintItems(IKitchenOrder kitchenOrder, IKitchenOrderCookingItem item, IKitchenOrderModifierItem modifier,
                                                                    string customTemplate, int stickerNumber, int stickersCount, int numberOfCopy) {
            if (kitchenOrder == null) {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            if (item == null) {
                throw new ArgumentNullException(nameof(item));
            }

            // A non-null modifier takes the place of the item. This data is used only to pick the
            // CookingPlace of the resulting PrintItem.
            var cookingTemplateData = new CookingCompleteStickerData(modifier ?? (IKitchenOrderItem)item);

            using (var report = new StiReport()) {
                try {
                    // Inner try: a failure in loading, data binding, compiling or rendering marks
                    // this template as invalid for CookingCompleteSticker, then rethrows. The
                    // outer catch then turns it into a null result.
                    try {
                        report.LoadPackedReportFromString(customTemplate);

                        var sticker = new ReportModels.CookingCompleteSticker(kitchenOrder, modifier, item, stickerNumber, stickersCount, numberOfCopy);

                        report.RegData("CookingCompleteStickerPrimaryItem", sticker.CookingCompleteStickerPrimaryItem);
                        report.RegData("CookingCompleteStickerSecondaryItem", sticker.CookingCompleteStickerSecondaryItem);
                        report.RegData("CookingCompleteStickerModifier", sticker.SeparateModifier);
                        report.RegData("CookingCompleteStickerProperties", sticker.CookingCompleteStickerProperties);

                        report.GlobalizationManager = new GlobalizationManager();

                        // Synchronize aligns the report dictionary with the sources just
                        // registered. Compile must run before Render, and also before
                        // CancelRequested, because both read CompiledReport.
                        report.Dictionary.Synchronize();
                        report.Compile();
                        report.Render(false);
                    } catch (Exception) {
                        Log.Warn($"Custom template {StiReportType.COOKING_COMPLETE_STICKER} is invalid, and can not be loaded or rendered with data source.");
                        InvalidCustomTemplates.Add(new Pair<string, Type>(customTemplate, typeof(CookingCompleteSticker)));
                        throw;
                    }

                    //Пропуск печати, если в шаблоне накладной задано условие.
                    if (CancelRequested(report)) {
                        // The template set its cancel property to true, so nothing is printed and
                        // the caller gets null.
                        return null;
                    }

                    // The rendered document is saved as an XML string and parsed. PrintItem
                    // carries the XDocument instead of the StiReport, which is disposed on leaving
                    // the using block.
                    var xml = XDocument.Parse(report.SaveDocumentToString());
                    // The third argument is true unless the template set its save-cancel property.
                    // For example, a template that returns true from
                    // ReportSaveCancelationRequested yields a PrintItem with false here.
                    return new PrintItem(xml, cookingTemplateData.CookingPlace, !CancelSaveToFileRequested(report));
                } catch (Exception e) {
                    // Catches the rethrow from the inner block as well as XML parse errors.
                    // Everything is logged and turned into null.
                    Log.Warn($"Can't parse StimulSoft report {StiReportType.COOKING_COMPLETE_STICKER}. Exception on report building.{Environment.NewLine}{e}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Produces one PrintItem per sticker that DeliverySticker.Create builds from the products
        /// and the separate modifiers. If any sticker fails, the whole result is null, not a
        /// partial list. Stickers cancelled by the template appear as null entries in the list.
        /// </summary>
        public static IEnumerable<PrintItem> GetDeliveryStickerPrintItems(IDeliveryOrder order,
                                                                          ICollection<ICookingOrderItem> productsToPrint,
                                                                          ICollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint,
                                                                          string customTemplate) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (productsToPrint == null) {
                throw new ArgumentNullException(nameof(productsToPrint));
            }

            if (separateModifiersToPrint == null) {
                throw new ArgumentNullException(nameof(separateModifiersToPrint));
            }

            // Each product is paired with its DeliveryStickerData up front, and each modifier pair
            // likewise. DeliverySticker.Create then takes these ready tuples.
            var cookingItems = productsToPrint.Select(item => Tuple.Create(item, new DeliveryStickerData(item))).ToList();
            var modifierItems = separateModifiersToPrint.Select(pair => Tuple.Create(pair.First, pair.Second, new DeliveryStickerData(pair.First, pair.Second))).ToList();
            using (var report = new StiReport()) {
                try {
                    // Only a failed load is caught and marked invalid here. Render errors are
                    // marked inside the per-sticker lambda below.
                    try {
                        report.LoadPackedReportFromString(customTemplate);
                    } catch (Exception) {
                        Log.Warn($"Custom template {StiReportType.DELIVERY_STICKER} is invalid, and can not be loaded.");
                        InvalidCustomTemplates.Add(new Pair<string, Type>(customTemplate, typeof(DeliverySticker)));
                        throw;
                    }

                    var stickers = DeliverySticker.Create(order, cookingItems, modifierItems);

                    // Compiled once and reused. Every sticker rebinds the same four data sources
                    // on this one report and renders again.
                    report.Compile();

                    // ToList forces the lazy Select to run now, inside the using and the outer
                    // try. Without it, rendering would happen after the report is disposed, and
                    // its exceptions would escape the catch below.
                    return stickers.Select(sticker => {
                        try {
                            report.RegData("DeliveryStickerPrimaryItem", sticker.PrimaryItem);
                            report.RegData("DeliveryStickerSecondaryItem", sticker.SecondaryItem);
                            report.RegData("DeliveryStickerProperties", sticker.Properties);
                            report.RegData("DeliveryStickerModifier", sticker.SeparateModifier);

                            report.Dictionary.Synchronize();
                            report.Render(false);
                        } catch (Exception) {
                            // A failure on any single sticker marks the whole template invalid for
                            // DeliverySticker. The rethrow then aborts the whole list.
                            InvalidCustomTemplates.Add(new Pair<string, Type>(customTemplate, typeof(DeliverySticker)));
                            throw;
                        }

                        //Пропуск печати, если в шаблоне накладной задано условие.
                        if (CancelRequested(report)) {
                            // Only this sticker is skipped, as a null element. The other stickers
                            // in the list are still rendered.
                            return null;
                        }

                        var xml = XDocument.Parse(report.SaveDocumentToString());
                        // Each PrintItem gets the cooking place of its own sticker. One order can
                        // therefore be split across several places.
                        return new PrintItem(xml, sticker.CookingPlace, !CancelSaveToFileRequested(report));
                    }).ToList();
                } catch (Exception e) {
                    // The outer handler for the whole batch: it covers a failed load, a failed
                    // Create or Compile, and any sticker failure rethrown from the lambda.
                    Log.Warn($"Can't parse StimulSoft report {StiReportType.DELIVERY_STICKER}. Exception on report building.{Environment.NewLine}{e}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Same flow as GetDeliveryStickerPrintItems, but for a regular order. It uses data source
        /// names with the ForRegularOrder prefix and DeliveryStickerForRegularOrder as the model
        /// type for the invalid-template list.
        /// </summary>
        public static IEnumerable<PrintItem> GetDeliveryStickerForRegularOrderPrintItems(IOrderModel order, ICollection<ICookingOrderItem> productsToPrint,
                                                                                         ICollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint,
                                                                                         string customTemplate, int stickerNumber, int count) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (productsToPrint == null) {
                throw new ArgumentNullException(nameof(productsToPrint));
            }

            if (separateModifiersToPrint == null) {
                throw new ArgumentNullException(nameof(separateModifiersToPrint));
            }

            var cookingItems = productsToPrint.Select(item => Tuple.Create(item, new DeliveryStickerData(item))).ToList();
            var modifierItems = separateModifiersToPrint.Select(pair => Tuple.Create(pair.First, pair.Second, new DeliveryStickerData(pair.First, pair.Second))).ToList();
            using (var report = new StiReport()) {
                try {
                    try {
                        report.LoadPackedReportFromString(customTemplate);
                    } catch (Exception) {
                        Log.Warn($"Custom template {StiReportType.DELIVERY_STICKER_FOR_REGULAR_ORDER} is invalid, and can not be loaded.");
                        InvalidCustomTemplates.Add(new Pair<string, Type>(customTemplate, typeof(DeliveryStickerForRegularOrder)));
                        throw;
                    }

                    // stickerNumber and count go straight into Create. Their meaning is decided by
                    // DeliveryStickerForRegularOrder.
                    var stickers = DeliveryStickerForRegularOrder.Create(order, cookingItems, modifierItems, stickerNumber, count);

                    report.Compile();

                    return stickers.Select(sticker => {
                        try {
                            report.RegData("DeliveryStickerForRegularOrderPrimaryItem", sticker.PrimaryItem);
                            report.RegData("DeliveryStickerForRegularOrderSecondaryItem", sticker.SecondaryItem);
                            report.RegData("DeliveryStickerForRegularOrderProperties", sticker.Properties);
                            report.RegData("DeliveryStickerForRegularOrderModifier", sticker.SeparateModifier);

                            report.Dictionary.Synchronize();
                            report.Render(false);
                        } catch (Exception) {
                            InvalidCustomTemplates.Add(new Pair<string, Type>(customTemplate, typeof(DeliveryStickerForRegularOrder)));
                            throw;
                        }

                        //Пропуск печати, если в шаблоне накладной задано условие.
                        if (CancelRequested(report)) {
                            return null;
                        }

                        var xml = XDocument.Parse(report.SaveDocumentToString());
                        // Unlike the other builders, this passes a constant false instead of
                        // consulting CancelSaveToFileRequested.
                        return new PrintItem(xml, sticker.CookingPlace, false);
                    }).ToList();
                } catch (Exception e) {
                    Log.Warn($"Can't parse StimulSoft report {StiReportType.DELIVERY_STICKER_FOR_REGULAR_ORDER}. Exception on report building.{Environment.NewLine}{e}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Renders a price ticket for a product and amount. The optional tuple carries a barcode
        /// and a repeat flag into the PriceTicket model.
        /// </summary>
        public static PrintItem GetPriceTicketItem(IProduct product, decimal amount, (IBarcode barcode, bool repeat)? barcodeInfo, string customTemplate) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            // The section of the local terminal is preferred. The fast-food section is used only
            // when the first lookup returns null.
            var section = ServiceFactory.Instance.Documents.GetPointOfDocumentCreationForLocalTerminal() ??
                          ServiceFactory.Instance.Orders.TryGetFastFoodSection();
            // This throw is outside the try blocks, so it reaches the caller instead of turning
            // into a null result.
            if (section == null) {
                throw new ArgumentNullException(nameof(section));
            }

            using (var report = new StiReport()) {
                try {
                    try {
                        // Unlike the sticker builders, no warning is logged in this inner catch.
                        // The template is only marked invalid for PriceTicket, and the outer catch
                        // logs the error.
                        report.LoadPackedReportFromString(customTemplate);
                        var priceTicketData = new ReportModels.PriceTicket(product, amount, barcodeInfo);

                        report.RegData("PriceTicketData", priceTicketData.TicketData);

                        report.Dictionary.Synchronize();
                        report.Compile();
                        report.Render(false);
                    } catch (Exception) {
                        InvalidCustomTemplates.Add(new Pair<string, Type>(customTemplate, typeof(ReportModels.PriceTicket)));
                        throw;
                    }

                    //Пропуск печати, если в шаблоне накладной задано условие.
                    if (CancelRequested(report)) {
                        return null;
                    }

                    var xml = XDocument.Parse(report.SaveDocumentToString());
                    // The section found above becomes the PrintItem destination, and the save flag
                    // follows the template property.
                    return new PrintItem(xml, section, !CancelSaveToFileRequested(report));
                } catch (Exception e) {
                    Log.Warn($"Can't parse StimulSoft report {StiReportType.PRICE_TICKET}. Exception on report building.{Environment.NewLine}{e}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Both arguments are required. The invoice opens in the viewer, and errors use the VAT
        /// invoice message format.
        /// </summary>
        public static void ShowVatInvoiceReport(VatInvoiceParameters vatInvoiceParameters, IBaseOrder order) {
            if (vatInvoiceParameters == null) {
                throw new ArgumentNullException(nameof(vatInvoiceParameters));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            var report = GetReportWithTemplate(StiReportType.VAT_INVOICE);

            var invoiceData = new VatInvoiceDataModel(vatInvoiceParameters, order);

            report.RegData("GeneralInfo", invoiceData.GeneralInfo);
            report.RegData("CustomerInfo", invoiceData.CustomerInfo);
            report.RegData("OrderItemInfo", invoiceData.Items);
            report.RegData("ConsolidatedOrderItemInfo", invoiceData.ConsolidatedItems);

            // A GlobalizationManager is assigned before rendering. The delivery invoice and Torg12
            // paths do not assign one.
            report.GlobalizationManager = new GlobalizationManager();

            // The resource format string wraps the generic template-error text as its first
            // placeholder argument.
            TryShowReport(report, StiReportType.VAT_INVOICE, PaymentPageLocalResources.VatInfoiceGeneralErrorFormat, false);
        }

        /// <summary>
        /// Same as ShowVatInvoiceReport, but it selects the shortened template. The data model and
        /// the source names are identical.
        /// </summary>
        public static void ShowVatInvoiceShortenedReport(VatInvoiceParameters vatInvoiceParameters, IBaseOrder order) {
            if (vatInvoiceParameters == null) {
                throw new ArgumentNullException(nameof(vatInvoiceParameters));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            var report = GetReportWithTemplate(StiReportType.VAT_INVOICE_SHORTENED);

            var invoiceData = new VatInvoiceDataModel(vatInvoiceParameters, order);

            report.RegData("GeneralInfo", invoiceData.GeneralInfo);
            report.RegData("CustomerInfo", invoiceData.CustomerInfo);
            report.RegData("OrderItemInfo", invoiceData.Items);
            report.RegData("ConsolidatedOrderItemInfo", invoiceData.ConsolidatedItems);

            report.GlobalizationManager = new GlobalizationManager();

            TryShowReport(report, StiReportType.VAT_INVOICE_SHORTENED, PaymentPageLocalResources.VatInfoiceGeneralErrorFormat, false);
        }

        /// <summary>
        /// Renders, then either prints without a dialog or opens the Stimulsoft viewer owned by the
        /// main window. Exceptions are caught, logged and turned into a user error message, and
        /// they are never rethrown.
        /// </summary>
        private static void TryShowReport(StiReport report, StiReportType reportType, string warnMessage = null, bool printSilent = true) {
            try {
                Log.InfoFormat("Start showing StimulSoft template with name {0}", reportType);
                // Render runs before either branch. Template errors in both branches end up in the
                // same catch.
                report.Render(false);

                if (printSilent) {
                    report.Print(false);
                } else {
                    // The main window is cast to a WPF Window so that its Win32 handle can be
                    // wrapped as the owner of the viewer.
                    var wind = (System.Windows.Window)MainControllerInstance.Instance.MainWindow;
                    report.Show(new WindowWrapper(new System.Windows.Interop.WindowInteropHelper(wind).Handle), false);
                }
            } catch (Exception e) {
                Log.WarnFormat("Can't show StimulSoft report {0}. Exception on showing.\n{1}", reportType, e);
                // The message first names the report type. When warnMessage is given, that text is
                // placed into warnMessage's first placeholder.
                string errorMessage = string.Format(ReportLocalResources.TemplateHasErrorsFormat, reportType);

                if (!string.IsNullOrWhiteSpace(warnMessage)) {
                    errorMessage = string.Format(warnMessage, errorMessage);
                }

                // The second argument is passed as-is to the message service.
                ServiceFactory.Instance.Messages.AddErrorMessage(errorMessage, "velvoBex");
            }
        }

        /// <summary>
        /// Precedence is: the admin template (packed format), then a file under
        /// ReportTemplatesPath, then an embedded default. Unlike GetCustomTemplate, this does not
        /// consult InvalidCustomTemplates.
        /// </summary>
        private static StiReport GetReportWithTemplate(StiReportType reportType) {
            var report = new StiReport();

            // The custom template is stored packed, so it needs LoadPackedReportFromString. The
            // file and embedded templates are loaded as plain text with LoadFromString.
            var customReportTemplate = TryGetCustomTemplateFor(reportType);
            if (customReportTemplate != null) {
                report.LoadPackedReportFromString(customReportTemplate);
                return report;
            }

            // Only three report types have a file location. For any other type this returns null
            // and the embedded default is used.
            var oldReportTemplate = TryGetOldTemplate(reportType);
            if (oldReportTemplate != null) {
                report.LoadFromString(oldReportTemplate);
                return report;
            }

            // GetDefaultTemplate throws ArgumentException for a type without a mapping. That
            // exception propagates out of every Show* method, because it occurs before
            // TryShowReport.
            report.LoadFromString(GetDefaultTemplate(reportType));
            return report;
        }

        /// <summary>
        /// Looks up the not-deleted server template whose ReportType equals the argument. It
        /// returns its text, or null when none exists.
        /// </summary>
        private static string TryGetCustomTemplateFor(StiReportType reportType) {
            if (reportType == null) {
                throw new ArgumentNullException(nameof(reportType));
            }

            // SingleOrDefault throws InvalidOperationException if more than one not-deleted
            // template exists for the same type.
            return ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<IStiReportTemplate>(t => t.ReportType.Equals(reportType))
                .SingleOrDefault()?.Template;
        }

        /// <summary>
        /// Получить текст шаблона, настроенного в админке.
        /// </summary>
        /// <param name="reportType">Тип отчета.</param>
        /// <returns>Текст шаблона отчета, настроенного в админке.</returns>
        public static string GetCustomTemplate(StiReportType reportType) {
            // Intended for the Get*PrintItem(s) callers. It returns null when no template exists
            // or when this exact template text has already failed for its model type.
            var customReportTemplate = TryGetCustomTemplateFor(reportType);
            if (customReportTemplate == null) {
                Log.Warn($"Can't load StimulSoft report {reportType}. Custom template is null.");
                return null;
            }

            // Only the four sticker and ticket types map to a model type. These match the types
            // the builders add to InvalidCustomTemplates. For any other report type the lookup
            // pair has a null type, which this class never adds, so the template is returned.
            Type reportModelType = null;
            if (reportType == StiReportType.DELIVERY_STICKER) {
                reportModelType = typeof(DeliverySticker);
            } else if (reportType == StiReportType.COOKING_COMPLETE_STICKER) {
                reportModelType = typeof(CookingCompleteSticker);
            } else if (reportType == StiReportType.PRICE_TICKET) {
                reportModelType = typeof(ReportModels.PriceTicket);
            } else if (reportType == StiReportType.DELIVERY_STICKER_FOR_REGULAR_ORDER) {
                reportModelType = typeof(DeliveryStickerForRegularOrder);
            }

            // The check compares the full template text, so editing the template in the admin
            // panel produces a new text that is tried again.
            if (InvalidCustomTemplates.Contains(new Pair<string, Type>(customReportTemplate, reportModelType))) {
                Log.Warn($"Custom template {reportType} is in invalid templates list and will be skipped.");
                return null;
            }

            return customReportTemplate;
        }

        /// <summary>
        /// Returns the contents of a legacy template file for the delivery invoice, the route list
        /// or the VAT invoice. It returns null for other types or when the file does not exist.
        /// </summary>
        private static string TryGetOldTemplate(StiReportType reportType) {
            string reportTemplatesPath = HomePathHelper.ReportTemplatesPath;
            string reportPath = null;

            if (reportType == StiReportType.DELIVERY_INVOICE) {
                reportPath = System.IO.Path.Combine(reportTemplatesPath, Resources.DeliveryInvoiceReportFileName);
            } else if (reportType == StiReportType.COURIER_ROUTE_LIST) {
                reportPath = System.IO.Path.Combine(reportTemplatesPath, Resources.CourierRouteListReportFileName);
            } else if (reportType == StiReportType.VAT_INVOICE) {
                reportPath = System.IO.Path.Combine(reportTemplatesPath, Resources.VatInvoiceReportFileName);
            }

            if (reportPath == null) {
                return null;
            }

            if (!System.IO.File.Exists(reportPath)) {
                return null;
            }

            // Reads the whole file as text. The result is loaded with LoadFromString, so the file
            // must be in unpacked format.
            return new System.IO.StreamReader(reportPath).ReadToEnd();
        }

        /// <summary>
        /// Maps each supported report type to its embedded template string. The order of the checks
        /// does not matter, because each type matches at most one branch.
        /// </summary>
        private static string GetDefaultTemplate(StiReportType reportType) {
            if (reportType == StiReportType.DELIVERY_INVOICE) {
                return Templates.DeliveryInvoiceReport;
            }

            if (reportType == StiReportType.COURIER_ROUTE_LIST) {
                return Templates.CourierRouteListReport;
            }

            if (reportType == StiReportType.VAT_INVOICE) {
                return Templates.VatInvoiceReport;
            }

            if (reportType == StiReportType.TORG_12) {
                return Templates.Torg12Report;
            }

            if (reportType == StiReportType.INVOICE_BILL) {
                return Templates.InvoiceBillReport;
            }

            if (reportType == StiReportType.VAT_INVOICE_SHORTENED) {
                return Templates.VatInvoiceShortenedReport;
            }

            if (reportType == StiReportType.DELIVERY_STICKER) {
                return Templates.DeliverySticker;
            }

            if (reportType == StiReportType.COOKING_COMPLETE_STICKER) {
                return Templates.CookingCompleteSticker;
            }

            if (reportType == StiReportType.PRICE_TICKET) {
                return Templates.PriceTicket;
            }

            if (reportType == StiReportType.DELIVERY_STICKER_FOR_REGULAR_ORDER) {
                return Templates.DeliveryStickerForRegularOrder;
            }

            // Reached for any report type not listed above.
            throw new ArgumentException($"Unexpected report type: {reportType}");
        }

        /// <summary>
        /// Определяет, установлен ли флаг отмены вывода документа в шаблоне StimulSoft.
        /// Для отмены печати документа в шаблоне (.mrt) StiReport, на вкладке Events поля отчета, в поле CompiledReport (ключ Compile), нужно задать функцию создания свойства:
        /// "static bool ReportCancelationRequested { get { return true; } }". Для определения исключительно печати (без сохранения в файл) -
        /// "static bool ReportSaveCancelationRequested { get { return true; } }".
        /// </summary>
        /// <param name="report">Шаблон StimulSoft.</param>
        /// <returns>True, если флаг запрета вывода документа установлен.</returns>
        private static bool CancelRequested(this StiReport report) {
            bool result;
            // The property is looked up on the runtime type of the compiled report, so the report
            // must have been compiled. GetProperty finds public properties whether static or
            // instance.
            var prop = ((object)report.CompiledReport).GetType().GetProperty(CancelPropertyName);
            // When the template does not define the property, prop is null and the value is null.
            // That case falls through to false below.
            var compiledReportSpecialField = prop?.GetValue(report.CompiledReport);
            // Only a boolean value counts. A property of any other type, or a null value, means no
            // cancellation.
            if (compiledReportSpecialField is bool) {
                result = (bool)compiledReportSpecialField;
            } else {
                return false;
            }
            // Cancellation is logged only when the flag is true, so the log does not fill up with
            // ordinary prints.
            if (result) {
                //Пишем в лог информацию об отмене печати накладной
                Log.Info(@"Printing of the document (Stimulsoft template - " + report.ReportName + ") has been canceled by conditional expression of the template.");
            }

            return result;
        }

        /// <summary>
        /// Определяет, установлен ли флаг отмены вывода документа в файл из шаблона StimulSoft.
        /// Для отмены вывода документа в файл в шаблоне (.mrt) StiReport, на вкладке Events поля отчета, в поле CompiledReport (ключ Compile), нужно задать функцию создания свойства:
        /// "static bool ReportSaveCancelationRequested { get { return true; } }".
        /// </summary>
        /// <param name="report">Шаблон StimulSoft.</param>
        /// <returns>True, если флаг запрета вывода документа в файл установлен.</returns>
        private static bool CancelSaveToFileRequested(this StiReport report) {
            bool result;
            // Same reflection lookup as CancelRequested, for the save-cancel property. It too
            // requires a compiled report.
            var prop = ((object)report.CompiledReport).GetType().GetProperty(CancelSaveFilePropertyName);
            var compiledReportSpecialField = prop?.GetValue(report.CompiledReport);
            if (compiledReportSpecialField is bool) {
                result = (bool)compiledReportSpecialField;
            } else {
                return false;
            }
            if (result) {
                //Пишем в лог информацию об отмене сохранения документа в файл
                Log.Info(@"Save the document to file (Stimulsoft template - " + report.ReportName + ") has been canceled by conditional expression of the template.");
            }

            // True means the caller's PrintItem is created with saving to file turned off.
            // Printing is still allowed.
            return result;
        }
    }
}
