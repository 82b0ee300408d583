/*
 * Implements part of IOperationServiceInternal as thin explicit-interface wrappers that forward
 * plugin calls to same-named internal overloads for currency rates, cash register operations, a
 * cooking place lookup, printer driver parameters and the main terminal connection. Each wrapper
 * traces its start, rejects null required arguments, and all but the two currency-rate methods
 * refuse to run unless extensionPoint equals ExtensionPoints.Default. Incoming API objects are
 * converted to their source counterparts by the Get*Source helpers before the call. Where
 * credentials are taken, they are turned into a user by GetUser inside the PreventDisposing scope.
 * The overload's result is traced and returned as is, and no wrapper catches exceptions, so
 * failures from the helpers or overloads reach the plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9Preview5
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Forwards to the internal GetCurrencyRates overload. There is no extension point guard
        /// here, so a notification handler's service may call it too, and a null date is accepted
        /// and passed through unchanged.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
        {
            // An interpolated null date renders as an empty string, so a call without a date
            // traces "date= ".
            Log.Trace($"Start method GetCurrencyRates with argument(s) date={date} ");

            // The internal call runs inside the scope returned by PreventDisposing; the using
            // statement disposes that scope on every exit, including when the call throws.
            using (PreventDisposing())
            {
                // plugin.Name identifies the calling plugin in the debug log; the same message
                // pattern is repeated by most wrappers below.
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);

                var result = GetCurrencyRates(date);

                // Concatenating a Dictionary calls its ToString, so this trace records the
                // dictionary's type name rather than the individual rates.
                Log.Trace("End method GetCurrencyRates with " + result);

                return result;
            }
        }

        /// <summary>
        /// Unlike GetCurrencyRates, this resolves rates through GetCurrentOrFixedCurrencyRates
        /// using the order's source object, and it also has no extension point guard.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order)
        {
            Log.Trace($"Start method GetCurrencyRatesForOrder with argument(s) order={order} ");

            // The null check comes before GetOrderSource, so a missing order fails with
            // ArgumentNullException naming "order" rather than inside the helper.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The order is converted before entering the PreventDisposing scope, so an exception
            // from GetOrderSource leaves the method without that scope ever being created.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);

                var result = GetCurrentOrFixedCurrencyRates(orderSource);

                Log.Trace("End method GetCurrencyRatesForOrder with " + result);

                return result;
            }
        }

        /// <summary>
        /// First of the cash register wrappers, which share one sequence: trace, null checks,
        /// Default extension point guard, cash register source conversion, then user lookup and the
        /// call inside the PreventDisposing scope. cashRegister is not null-checked here; it goes
        /// straight to GetCashRegisterInfoSource.
        /// </summary>
        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            // Only the cash register is traced; credentials never appear in the trace output.
            Log.Trace($"Start method OpenCashRegisterSession with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Services created for any other extension point, such as a notification event
            // handler, get InvalidOperationException and nothing further runs, so no conversion or
            // user lookup takes place.
            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The converted source object, not the plugin's ICashRegisterInfo, is what the
            // internal overload receives.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // Credentials are resolved to a user inside the scope; that user is passed as the
                // first argument to the internal overload.
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);

                var result = OpenCashRegisterSession(sourceUser, cashRegisterSource);

                Log.Trace("End method OpenCashRegisterSession with " + result);

                return result;
            }
        }

        /// <summary>
        /// printCashRegisterTape moves from the middle of this signature to the last argument of
        /// the internal DoZReport, after the user and the cash register source.
        /// </summary>
        PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials)
        {
            Log.Trace($"Start method DoZReport with argument(s) cashRegister={cashRegister} printCashRegisterTape={printCashRegisterTape} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);

                var result = DoZReport(sourceUser, cashRegisterSource, printCashRegisterTape);

                Log.Trace("End method DoZReport with " + result);

                return result;
            }
        }

        /// <summary>
        /// Same sequence as the other cash register wrappers, but the result is void, so the
        /// closing trace carries no value; ignoreSuspending is forwarded unchanged as the third
        /// argument.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterOpenDrawer with argument(s) cashRegister={cashRegister} ignoreSuspending={ignoreSuspending} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);

                CashRegisterOpenDrawer(sourceUser, cashRegisterSource, ignoreSuspending);

                Log.Trace("End method CashRegisterOpenDrawer");
            }
        }

        /// <summary>
        /// The only cash register wrapper in this set that checks cashRegister for null itself,
        /// after credentials. If both are null, credentials is checked first, so the exception
        /// names "credentials".
        /// </summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterDrawerIsOpened with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);

                var result = CashRegisterDrawerIsOpened(sourceUser, cashRegisterSource);

                // A bool concatenates as "True" or "False", so the trace ends with one of those
                // words.
                Log.Trace("End method CashRegisterDrawerIsOpened with " + result);

                return result;
            }
        }

        /// <summary>
        /// Returns a PostResult, like OpenCashRegisterSession and DoZReport, taken straight from
        /// the internal overload.
        /// </summary>
        PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method GetCashRegisterData with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);

                var result = GetCashRegisterData(sourceUser, cashRegisterSource);

                Log.Trace("End method GetCashRegisterData with " + result);

                return result;
            }
        }

        /// <summary>
        /// Requests a CashRegisterStatus for the given fields, which are passed on as the third
        /// argument after the user and the cash register source.
        /// </summary>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials)
        {
            Log.Trace($"Start method GetCashRegisterStatus with argument(s) cashRegister={cashRegister} statusFields within {statusFields.Count()} items ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // An empty statusFields list passes this check and is forwarded unchanged; only null
            // is rejected.
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);

                var result = GetCashRegisterStatus(sourceUser, cashRegisterSource, statusFields);

                Log.Trace("End method GetCashRegisterStatus with " + result);

                return result;
            }
        }

        /// <summary>
        /// Follows the cash register sequence but writes no debug message naming the plugin.
        /// </summary>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method GetQueryInfo with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // GetUser is evaluated as an argument, still inside the PreventDisposing scope and
                // before GetQueryInfo runs.
                var result = GetQueryInfo(GetUser(credentials), cashRegisterSource);

                Log.Trace("End method GetQueryInfo with " + result);

                return result;
            }
        }

        /// <summary>
        /// Sends a DirectIoTask to the device through the internal overload; the task is required
        /// and is traced before validation through its own string form.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterDirectIO with argument(s) cashRegister={cashRegister} task={task} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);

                var result = CashRegisterDirectIO(sourceUser, cashRegisterSource, task);

                Log.Trace("End method CashRegisterDirectIO with " + result);

                return result;
            }
        }

        /// <summary>
        /// Asks the internal overload to search for device settings on the given register and
        /// returns its AutosearchDeviceSettingsResult unchanged.
        /// </summary>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method AutosearchSettings with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);

                var result = AutosearchSettings(sourceUser, cashRegisterSource);

                Log.Trace("End method AutosearchSettings with " + result);

                return result;
            }
        }

        /// <summary>
        /// Reads fiscal tags for a document described by task, which must not be null; the task is
        /// forwarded as the last argument.
        /// </summary>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials)
        {
            Log.Trace($"Start method GetDocumentFiscalTags with argument(s) cashRegister={cashRegister} task={task} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);

                var result = GetDocumentFiscalTags(sourceUser, cashRegisterSource, task);

                Log.Trace("End method GetDocumentFiscalTags with " + result);

                return result;
            }
        }

        /// <summary>
        /// Applies the given DeviceSetting list to the register through the internal
        /// ConfigureSettings and returns its result.
        /// </summary>
        ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials)
        {
            Log.Trace($"Start method ConfigureSettings with argument(s) cashRegister={cashRegister} settings within {settings.Count()} items ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Only a null list is rejected; an empty list is forwarded as is.
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);

                var result = ConfigureSettings(sourceUser, cashRegisterSource, settings);

                Log.Trace("End method ConfigureSettings with " + result);

                return result;
            }
        }

        /// <summary>
        /// Void wrapper; the register source and resolved user are passed to the internal
        /// CashRegisterStart, and the closing trace has no result.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterStart with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);

                CashRegisterStart(sourceUser, cashRegisterSource);

                Log.Trace("End method CashRegisterStart");
            }
        }

        /// <summary>
        /// Mirrors CashRegisterStart, forwarding the same two arguments to the internal
        /// CashRegisterStop.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterStop with argument(s) cashRegister={cashRegister} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);

                CashRegisterStop(sourceUser, cashRegisterSource);

                Log.Trace("End method CashRegisterStop");
            }
        }

        /// <summary>
        /// chequeSale is required and is forwarded as is after the user and cash register source;
        /// only credentials and chequeSale are null-checked here.
        /// </summary>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
        {
            Log.Trace($"Start method CheckFfd12Marking with argument(s) cashRegister={cashRegister} chequeSale={chequeSale} ");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (chequeSale == null)
            {
                throw new ArgumentNullException(nameof(chequeSale));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var sourceUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);

                var result = CheckFfd12Marking(sourceUser, cashRegisterSource, chequeSale);

                Log.Trace("End method CheckFfd12Marking with " + result);

                return result;
            }
        }

        /// <summary>
        /// Takes no credentials, so no user is resolved and the internal call receives only the
        /// cooking place type's source; no debug message is written either.
        /// </summary>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
        {
            Log.Trace($"Start method TryGetPointOfSaleByCookingPlaceType with argument(s) cookingPlaceType={cookingPlaceType} ");

            // cookingPlaceType is checked before the extension point guard, so a null argument
            // fails with ArgumentNullException even on a non-default service.
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);

            using (PreventDisposing())
            {
                var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);

                // If the internal call returns null, concatenation adds nothing, and the trace
                // ends with "with ".
                Log.Trace("End method TryGetPointOfSaleByCookingPlaceType with " + result);

                return result;
            }
        }

        /// <summary>
        /// The printer argument is optional here, unlike the required arguments of the other
        /// wrappers, and no credentials are involved.
        /// </summary>
        PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
        {
            Log.Trace($"Start method GetPrinterDriverParameters with argument(s) printer={printer} ");

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // A null printer skips GetPrintingDeviceInfoSource and passes null on to the internal
            // overload, so what null means is decided there.
            var printingDeviceSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);

                var result = GetPrinterDriverParameters(printingDeviceSource);

                Log.Trace("End method GetPrinterDriverParameters with " + result);

                return result;
            }
        }

        /// <summary>
        /// Takes no arguments; the only check is the Default extension point guard, after which the
        /// internal result is traced and returned.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            Log.Trace("Start method IsConnectedToMainTerminal");

            if (extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException($"Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);

                var result = IsConnectedToMainTerminal();

                Log.Trace("End method IsConnectedToMainTerminal with " + result);

                return result;
            }
        }
    }
}
