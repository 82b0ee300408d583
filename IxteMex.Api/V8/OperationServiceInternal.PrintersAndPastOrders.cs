extern alias IxteMexApiV8;
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Reactive.Subjects;

    using Brarovo.CashServer.Services;
    using IxteMexApiV8::IxteMex.Api.Data.Device;
    using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
    using IxteMexApiV8::IxteMex.Api.Data.Orders;
    using IxteMexApiV8::IxteMex.Api.Data.Organization;
    using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
    using IxteMexApiV8::IxteMex.Api.Data.Payments;
    using IxteMexApiV8::IxteMex.Api.Data.Print;
    using IxteMexApiV8::IxteMex.Api.Data.Security;
    using IxteMexApiV8::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.V8.Data;
    using IxteMex.Api.V8.Helpers;
    using Brarovo.Telemetry;
    using Document = IxteMexApiV8::IxteMex.Api.Data.Print.Document;
    using ICafeSession = IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession;
    using ITransportSettings = IxteMexApiV8::IxteMex.Api.Data.Organization.ITransportSettings;
    using ICredentials = IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials;

    /// <summary>
    /// Фронт-офис. Предоставление доступа к операциям через Application Programming Interface (API).
    /// Внутренний класс для реализации OperationService.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Operations

        /// <summary>
        /// Закрыть сессию пользователя на кассе
        /// </summary>
        /// <param name="credentials">Учетные данные авторизованного пользователя, от имени которого вызывается операция.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="credentials"/> не может быть равен null.</exception>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            // The null check and the license check run before anything is recorded. A rejected
            // call therefore never shows up in telemetry or in the debug log.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            // This is a bitwise flag test. The call is allowed only when the plugin's
            // AllowedOperations includes PaymentExecuting; any other combination of flags
            // without it is refused.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException($"Method “CloseCafeSession” isn't licensed.");
            }

            // Cash-session operations are only allowed from the default operation service. Any
            // instance created for an extension point is rejected here, before telemetry is
            // recorded or the session is touched. The format argument is unused, because the
            // message has no placeholder.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.", 
                    this.extensionPoint));                
            }

            // PreventDisposing keeps this service alive for the rest of the call. Everything that
            // reaches shared state (metrics, user lookup, closing the session) stays inside this
            // scope.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "CloseCafeSession",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                // The credentials are resolved to a user inside the guarded scope, after the
                // metric is recorded. A call with bad credentials is still counted, even though
                // the session is never closed.
                var user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", this.plugin.Name);
                this.CloseCafeSession(user);
            }
        }

        /// <summary>
        /// Получить накопленную на кассе сумму.
        /// </summary>
        /// <param name="cafeSession">Сессия пользователя на кассе.</param>
        /// <returns>Сумма наличных денег в кассе(на кассовом сервере), созданных вручную(из FrontAPI) или из других источников, например из КП. Возвращает число большее либо равное нулю.</returns>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="cafeSession"/> не может быть равен null.</exception>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }

            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            }

            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.",
                    this.extensionPoint));
            }

            // The plugin-side session is resolved to its host source before the disposal guard is
            // taken. An unknown session therefore fails here, and no metric is recorded for it.
            var newSource = this.GetCafeSessionSource(cafeSession);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetHostTerminalCafeSessionCashSum",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                // The sum is computed from the resolved source, not from the proxy object the
                // plugin passed in.
                return GetHostTerminalCafeSessionCashSum(newSource);
            }
        }

        /// <summary>
        /// Try to get bill printer for section.
        /// </summary>
        /// <param name="section">The restaurant section for which the bill printer is returned.</param>
        /// <param name="checkIsConfigured">Try to get bill printer only if it is configured in restaurant office configurator.</param>
        /// <returns>Printer queue. If there is no bill printer for the section or for the whole restaurant or printer is not configured, null is returned.</returns>       
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            // The printer lookups share this rule: they are refused on a notification-handler
            // service. They have no license check.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.",
                    this.extensionPoint));
            }

            // A null section is passed through as null instead of being rejected. PrinterService
            // then decides the fallback, which the documentation describes as the printer for the
            // whole restaurant.
            var newSource = section != null ? this.GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "TryGetBillPrinter",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                // The host printer queue is projected into a plugin-facing reference. A null
                // result from PrinterService means no printer was found or none is configured.
                return new Projector().CreateFrom(PrinterService.TryGetBillPrinter(newSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Try to get document printer for section.
        /// </summary>
        /// <param name="section">The restaurant section for which the document printer is returned.</param>
        /// <param name="checkIsConfigured">Try to get document printer only if it is configured in restaurant office configurator.</param>
        /// <returns>Printer queue. If there is no document printer for the section or for the whole restaurant or printer is not configured, null is returned.</returns>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.",
                    this.extensionPoint));
            }

            // A null section is allowed here too. It is only resolved to a source when it is
            // present.
            var newSource = section != null ? this.GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "TryGetDocumentPrinter",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                return new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(newSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Try to get sticker printer for section.
        /// </summary>
        /// <param name="section">The restaurant section for which the document printer is returned.</param>
        /// <param name="checkIsConfigured">Try to get document printer only if it is configured in restaurant office configurator.</param>
        /// <returns>Printer queue. If there is no document printer for the section or for the whole restaurant or printer is not configured, null is returned.</returns>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.",
                    this.extensionPoint));
            }

            // A null section is allowed, with the same pass-through as the bill and document
            // printers.
            var newSource = section != null ? this.GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "TryGetStickerPrinter",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                return new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(newSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Try to get receipt cheque printer.
        /// </summary>
        /// <param name="checkIsConfigured">Try to get receipt cheque printer only if it is configured in restaurant office configurator.</param>
        /// <returns>Printer queue. If there is no receipt cheque printer or it is not configured, null is returned.</returns>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.",
                    this.extensionPoint));
            }

            // There is no section argument, so nothing needs resolving before the guarded scope.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "TryGetReceiptChequePrinter",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                return new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
            }
        }

        /// <summary>
        /// Get report printer.
        /// </summary>
        /// <returns>Printer queue. If there is no report printer, null is returned.</returns>  
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.",
                    this.extensionPoint));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetReportPrinter",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                return new Projector().CreateFrom(PrinterService.GetReportPrinter());
            }
        }

        /// <summary>
        /// Try to get dish printer for section.
        /// </summary>
        /// <param name="section">The restaurant section for which the dish printer is returned.</param>
        /// <param name="checkIsConfigured">Try to get dish printer only if it is configured in Transport Settings.</param>
        /// <returns>Printer queue. If there is no dish printer for the section or for the whole restaurant or printer is not configured, null is returned.</returns>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.",
                    this.extensionPoint));
            }

            // A null section is passed through unchanged. Whether checkIsConfigured applies is
            // left to PrinterService.
            var newSource = section != null ? this.GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "TryGetDishPrinter",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                return new Projector().CreateFrom(PrinterService.TryGetDishPrinter(newSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Отправка заказа на печать.
        /// Use instance of IPrintingDevice in method Print to check whether document was
        /// printed or not.
        /// </summary>
        /// <param name="printer">Принтер назначения.</param>
        /// <param name="document">Документ, описывающий печатную форму в формате C1.</param>
        /// <param name="checkIsCompleted">Ожидать окончания печати.</param>
        /// <returns>true - если документ был фактически напечатан, false - если печать была перенаправлена и фактическое напечатание выполняется плагином.</returns>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="printer"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="document"/> не может быть равен null.</exception>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            // Unlike the printer lookups, printing has no extension-point restriction. It is
            // allowed from a notification-handler service as well.
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            
            // The plugin's printer reference is turned into the host queue before the scope is
            // entered. An unknown reference fails without recording a metric.
            var printerInfo = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "Print",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling Print operation", this.plugin.Name);
                // When checkIsCompleted is true, the call waits for printing to finish. The result
                // is false when printing was redirected to a plugin rather than done here.
                return PrinterService.Print(printerInfo, document, checkIsCompleted);    
            }
        }

        /// <summary>
        /// Print document on a device.
        /// Use instance of IPrintingDevice in method Print to check whether document was
        /// printed or not.
        /// </summary>
        /// <param name="printer">The device to print at.</param>
        /// <param name="document">Документ, описывающий печатную форму в формате C1.</param>
        /// <returns>True if the document was successfully sent to printing.</returns>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            // This overload prints on an IPrintingDeviceInfo and does not resolve a host source.
            // It records the same "Print" metric name as the queue-based overload, so the two
            // cannot be told apart in telemetry.
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "Print",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling Print operation", this.plugin.Name);
                return PrintOnPrintingDevice(printer, document);
            }      
        }

        /// <summary>
        /// Открыть денежный ящик.
        /// </summary>
        /// <param name="printer">Принтер, через который открывается денежный ящик.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="printer"/> не может быть равен null.</exception>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            // The cash drawer is opened through a printer. The printer reference must resolve to a
            // host queue first.
            var printerInfo = GetPrinterQueueRefSource(printer);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "OpenCashDrawer",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", this.plugin.Name);
                PrinterService.OpenCashDrawer(printerInfo);
            }
        }

        /// <summary>
        /// Получить макет заказа для чека
        /// </summary>
        /// <param name="chequeTask">Задача на формирование чека</param>
        /// <param name="chequeExtensions">Реквизиты чека</param>
        /// <param name="cashRegister">Касса, на которую будет выполняться печать</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="chequeTask"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="chequeExtensions"/> не может быть равен null.</exception>
        /// <returns>Макет заказа для чека</returns>
        Document IOperationServiceInternal.GetReceiptMarkup(
            ChequeTask chequeTask,
            CashRegisterChequeExtensions chequeExtensions,
            ICashRegisterInfo cashRegister)
        {
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            if (chequeExtensions == null)
            {
                throw new ArgumentNullException(nameof(chequeExtensions));
            }

            // The documentation lists only chequeTask and chequeExtensions as required, but a null
            // cashRegister is rejected too.
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetReceiptMarkup",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", this.plugin.Name);
                return GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
            }
        }
       
        /// <summary>
        /// Форматировать документ перед печатью на printingDevice.
        /// </summary>
        /// <param name="printingDeviceInfo">Устройство печати, на котором будет выполняться печать.</param>
        /// <param name="documentMarkup">Размеченный документ, который нужно отформатировать для печати.</param>
        /// <returns>Документ, отформатированный для печати.</returns>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="documentMarkup"/> не может быть равен null.</exception>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            if (documentMarkup == null)
            {
                throw new ArgumentNullException("documentMarkup");
            }

            // The device is optional. When it is null, PrinterService gets null and chooses the
            // formatting target itself.
            var printingDeviceInfoSource = (printingDeviceInfo != null) ?
                                GetPrintingDeviceInfoSource(printingDeviceInfo) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "FormatDocumentOnPrintingDevice",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", this.plugin.Name);
                return PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);
            }
        }
      
        /// <summary>
        /// Создаёт макет отчёта по его идентификатору.
        /// Если идентификатор не поддерживается, то будет выдано исключение.
        /// Макет будет создан для всех типов устройств печати кассы, так как не известно на какое именно (чековая лента или
        /// лазерный принтер) этот макет будет выводиться в дальнейшем.
        /// </summary>
        /// <param name="reportId">Идентификатор отчёта. Является уникальным.</param>
        /// <param name="cashRegister">Id кассы. Если здесь указан null, то макет будет создан для текущей кассы.</param>
        /// <returns>Макет отчёта.</returns>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="reportId"/> не может быть равен null.</exception>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            if (reportId == null)
            {
                throw new ArgumentNullException("reportId");
            }

            // When cashRegister is null, the markup is built for the current cash register. It is
            // built for every printing-device type that register has.
            var newCashRegister = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetReportMarkupById",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", this.plugin.Name);
                // An unsupported reportId throws from the inner call. Only a null id is rejected
                // here.
                return GetReportMarkupById(reportId, newCashRegister);
            }
        }

        /// <summary>
        /// Учет печати и печать чека у фискального регистратора.
        /// </summary>
        /// <param name="cashRegisterId">Id фискального регистратора.</param>
        /// <param name="document">Документ, описывающий печатную форму.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="document"/> не может быть равен null.</exception>
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            // The cashRegisterId is not checked, and Guid.Empty is passed through as it is.
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "PrintReceiptCheque",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", this.plugin.Name);
                this.PrintReceiptCheque(cashRegisterId, document);
            }
        }
      
        /// <summary>
        ///     Зарегистрировать внешнюю операцию, которую сможет вызывать модуль RMSCLIENT.
        /// </summary>
        /// <param name="serviceName">Имя внешнего IPC-сервиса.</param>
        /// <param name="operationName">Имя операции.</param>
        /// <param name="callback">Метод, вызываемый при получении запроса.</param>
        /// <returns>Экземпляр, после освобождения которого указанная операция снова может быть зарегистрирована.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="serviceName"/> или <paramref name="operationName"/> или <paramref name="callback"/> равны null.</exception>
        /// <exception cref="ObjectDisposedException">Операция была освобождена.</exception>
        /// <exception cref="System.InvalidOperationException">Указанное имя операции уже зарегистрировано.</exception>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName,
            IRemotableFunc<(byte[] request, string operationName, int pluginModuleId, Guid terminalId), byte[]> callback)
        {
            // The three null checks run before the guarded scope. A rejected registration leaves
            // no resource attached to the plugin.
            if (serviceName == null)
            {
                throw new ArgumentNullException("serviceName");
            }
            
            if (operationName == null)
            {
                throw new ArgumentNullException("operationName");
            }
            
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "RegisterExternalOperation",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", this.plugin.Name);
                // The remotable callback is wrapped so the host can invoke it directly.
                // Registering a name that is already registered throws InvalidOperationException
                // from this call.
                var externalOperationRegistration = RegisterExternalOperation(serviceName, operationName, callback.InvokeRemotable());
                // The registration is attached to the plugin as a resource, so it is released
                // together with the plugin even if the returned handle is never disposed.
                this.plugin.AddResource(externalOperationRegistration);
                // The same registration is returned wrapped for remoting. Disposing the handle
                // frees the operation name for registration again.
                return new RemotableDisposable(externalOperationRegistration);
            }
        }

        /// <summary>
        /// Вызвать внешнюю операцию, реализованную в модуле RMSCLIENT.
        /// </summary>
        /// <param name="pluginModuleId">Идентификатор модуля плагина.</param>
        /// <param name="serviceName">Имя внешнего IPC-сервиса.</param>
        /// <param name="operationName">Имя операции.</param>
        /// <param name="request">Запрос к внешней операции (зашифрованный).</param>
        /// <param name="terminal">Рабочее место, для которого предназначен запрос.</param>
        /// <returns>Ответ, полученный от RMSCLIENT (если RMSCLIENT не работал, то будет выдано исключение).</returns>
        /// <exception cref="ArgumentNullException"><paramref name="serviceName"/> или <paramref name="operationName"/> или <paramref name="request"/> равны null.</exception>
        /// <exception cref="ObjectDisposedException">Операция была освобождена.</exception>
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            if (serviceName == null)
            {
                throw new ArgumentNullException("serviceName");
            }
            
            if (operationName == null)
            {
                throw new ArgumentNullException("operationName");
            }
            
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // A null terminal is allowed and is passed on as null. The request bytes are forwarded
            // unchanged.
            var terminalSource = terminal != null ? GetTerminalSource(terminal) : null;
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "CallExternalOperation",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", this.plugin.Name);
                // If the external module is not running, this throws rather than returning null.
                return CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);                
            }
        }

        /// <summary>
        /// Получить список имен зарегистрированных операций, которые можно вызывать.
        /// </summary>
        /// <returns>Перечень внешних операций.</returns>
        /// <exception cref="ObjectDisposedException">Операция была освобождена.</exception>
        IReadOnlyList<(int PluginModuleId, string ServiceName, string OperationName)> IOperationServiceInternal.GetExternalOperations()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetExternalOperations",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                // The list is built by the inner method and contains tuples of module id, service
                // name and operation name.
                return GetExternalOperations();
            }
        }

        /// <summary>
        /// Получить последние полученные настройки транспорта (Front -> CashServer).
        /// </summary>
        /// <returns>Настройки транспорта.</returns>
        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetTransportSettings",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                // Returns the transport settings last received by the host, projected for the
                // plugin.
                return new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
            }
        }
        
        /// <summary>
        /// Выполняет долгоиграющую операцию.
        /// </summary>
        /// <param name="continuousOperation">Долгоиграющая операция. Для прерывания долгоиграющей операции метод в операции должен завершиться без выполнения продолжительных действий.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="continuousOperation"/> не может быть равен null.</exception>
        void IOperationServiceInternal.ExecuteContinuousOperation(
            IRemotableAction<IOperationService> continuousOperation)
        {
            if (continuousOperation == null)
            {
                throw new ArgumentNullException(nameof(continuousOperation));
            }

            // Unlike the other guarded operations, a continuous operation is allowed from a
            // notification-handler service. Any other non-default extension point is refused. The
            // two values are compared as long flags.
            if (this.extensionPoint != ExtensionPoints.None && ((long)extensionPoint & (long)ExtensionPoints.NotificationEventHandler) == 0L)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “ExecuteContinuousOperation” cannot be called using operation service of {0} event handler.",
                    this.extensionPoint));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "ExecuteContinuousOperation",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", this.plugin.Name);
                // The remotable action is invoked with the host service. To stop early, the action
                // must return without doing long work.
                this.ExecuteContinuousOperation(continuousOperation.InvokeRemotable());
            }
        }

        /// <summary>
        /// Получить сессию кафе по кассе.
        /// </summary>
        /// <param name="cashRegister">Касса.</param>
        /// <returns>Открытая сессия.</returns>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="cashRegister"/> не может быть равен null.</exception>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }
            // The cash register is resolved before the scope, so an unknown register fails before
            // the metric is recorded.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "TryGetCafeSessionByCashRegister",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                // The projected session can be null when the register has no open session, as the
                // Try prefix implies.
                return new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
            }
        }
        
        /// <summary>
        /// Получить ключ платежной системы для заданного типа платежа.
        /// </summary>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="paymentType"/> не может быть равен null.</exception>
        /// <param name="paymentType">Тип платежа.</param>
        /// <returns>Ключ платежной системы.</returns>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }

            var paymentTypeSource = this.GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetPaymentSystemKey",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                // The payment type is resolved to its host source, and the key is looked up from
                // that source.
                return GetPaymentSystemKey(paymentTypeSource);
            }
        }

        /// <summary>
        /// Отправить в сервер транзакцию HRS
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <param name="guestName">Имя гостя</param>
        /// <param name="guestId">Код чаевых (проживания)</param>
        /// <param name="roomNumber">Номер комнаты</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="guestName"/>, <paramref name="guestId"/> или <paramref name="roomNumber"/> не может быть равен null.</exception>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            // All three guest strings must be non-null, but empty strings are accepted. The order
            // id is not checked.
            if (guestName == null)
            {
                throw new ArgumentNullException("guestName");
            }
            if (guestId == null)
            {
                throw new ArgumentNullException("guestId");
            }
            if (roomNumber == null)
            {
                throw new ArgumentNullException("roomNumber");
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "SendHrsCardTransactionToServer",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
            }
        }

        /// <summary>
        /// Получить данные о прошедшем заказе по заданному идентификатору
        /// </summary>
        /// <param name="orderId">Идентификатор заказа.</param>
        /// <returns>Данные о прошедшем заказе</returns>
        IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetPastOrder",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                // The order id is not validated, and Guid.Empty reaches the lookup unchanged.
                return GetPastOrder(orderId);
            }
        }

        /// <summary>
        /// Получить коллекцию прошедших заказов, удовлетворяющих заданным значениям параметров.
        /// </summary>
        /// <param name="orderNumber">Номер заказа.</param>
        /// <param name="minCloseTime">Нижняя граница диапазона времени закрытия заказов.</param>
        /// <param name="maxCloseTime">Верхняя граница диапазона времени закрытия заказов.</param>
        /// <param name="isEndOfOrderNumber">Номер заказа задан окончанием (true), или точно совпадающей строкой (false).</param>
        /// <returns>Коллекция прошедших заказов, удовлетворяющих указанным фильтрам.</returns>
        IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, 
            DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {   
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetPastOrders",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                // Every filter is optional. When isEndOfOrderNumber is true, orderNumber matches
                // by its ending; when false, it must match the whole number.
                return GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
            }
        }

        /// <summary>
        /// Получить оплаты прошедших заказов по сумме оплат и времени закрытия заказа.
        /// </summary>
        /// <param name="minPaymentSum">Минимальная сумма оплаты.</param>
        /// <param name="maxPaymentSum">Максимальная сумма оплаты.</param>
        /// <param name="minCloseTime">Дата и время закрытия первого из выбираемых заказов.</param>
        /// <param name="maxCloseTime">Дата и время закрытия последнего из выбираемых заказов.</param>        
        /// <returns>Список заказов, удовлетворяющих указанным фильтрам</returns>
        IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum,
            DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetPastOrdersBySum",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                // The sum bounds are not checked against each other. Whether min greater than max
                // gives an empty result depends on the inner query.
                return GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
            }
        }

        /// <summary>
        /// Сторнирует прошедший заказ
        /// </summary>
        /// <param name="credentials">Учетные данные авторизованного пользователя, от имени которого вызывается операция.</param>
        /// <param name="pastOrder">Данные о прошедшем заказе</param>
        /// <param name="paymentType">тип оплаты</param>
        /// <param name="removalType">тип удаления</param>
        /// <param name="restaurantSection">зал</param>
        /// <param name="orderType">тип заказа</param>
        /// <param name="chequeAdditionalInfo">Реквизиты чека.</param>
        /// <param name="taxationSystem">Системы налогообложения.</param>
        /// <param name="organizationDetailsInfo">Реквизиты юрлица.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="credentials"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="pastOrder"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="paymentType"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="removalType"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="restaurantSection"/> не может быть равен null.</exception>
        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, 
            IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, 
            ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            // Credentials are checked first, then the order and the lookup entities. The
            // documented exception order follows the order of these checks.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (pastOrder == null)
            {
                throw new ArgumentNullException("pastOrder");
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if (removalType == null)
            {
                throw new ArgumentNullException("removalType");
            }
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            // Storno needs the cash-operations license. It is checked after the argument checks
            // but before any entity is resolved.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException($"Method “{nameof(StornoPastOrder)}” isn't licensed.");
            }

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // orderType is optional. When it is null, the inner call is expected to use the
            // default from the restaurant office.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "StornoPastOrder",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                // As in CloseCafeSession, the user is resolved after the metric is recorded, so an
                // invalid login still counts as a call.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", this.plugin.Name);
                // chequeAdditionalInfo, taxationSystem and organizationDetailsInfo are not checked
                // here. They may reach the inner call as null.
                this.StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, 
                    taxationSystem, organizationDetailsInfo);
            }
        }

        /// <summary>
        /// Сторнирует переданные позиции заказа
        /// </summary>
        /// <param name="credentials">Учетные данные авторизованного пользователя, от имени которого вызывается операция.</param>
        /// <param name="items">данные о сторнируемых блюдах</param>
        /// <param name="paymentType">способоп оплаты</param>
        /// <param name="removalType">тип удаления</param>
        /// <param name="restaurantSection">зал</param>
        /// <param name="orderType">тип заказа, Если null - то будет использована настройка по умолчанию из ресторанного офиса</param>
        /// <param name="chequeAdditionalInfo">Реквизиты чека.</param>
        /// <param name="taxationSystem">Системы налогообложения.</param>
        /// <param name="organizationDetailsInfo">Реквизиты юрлица.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="credentials"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="items"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="paymentType"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="removalType"/> не может быть равен null.</exception>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="restaurantSection"/> не может быть равен null.</exception>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType,
            IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, 
            ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            // An empty items list passes this check. Only null is rejected here.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if (removalType == null)
            {
                throw new ArgumentNullException("removalType");
            }
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            // Storno of individual items needs the same cash-operations license as storno of a
            // whole order.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException($"Method “{nameof(StornoPastOrderItems)}” isn't licensed.");
            }

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // A null orderType falls back to the default setting from the restaurant office, as
            // the parameter documentation states.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "StornoPastOrderItems",
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                // The user is resolved from the credentials inside the scope, after all lookup
                // entities have been resolved.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", this.plugin.Name);
                this.StornoPastOrderItems(user, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo,
                    taxationSystem, organizationDetailsInfo);
            }
        }

        #endregion 
    }
}
