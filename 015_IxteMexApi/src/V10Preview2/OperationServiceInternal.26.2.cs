/*
 * Exposes device, printer and kitchen-order operations to a plugin, with each explicit interface
 * method wrapping the same-named internal overload that takes data sources. Each wrapper records a
 * telemetry counter tagged with the API version and the plugin's name and version, and writes a
 * start trace keyed by a fresh invocation Guid. It then rejects null required arguments, converts
 * API arguments into data sources, and runs the overload inside a PreventDisposing scope. Most
 * wrappers run only when extensionPoint is None and throw InvalidOperationException otherwise, but
 * the two kitchen external-data wrappers skip that check. The shared plugin and extensionPoint
 * fields drive all logging and dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Licensing;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Data;
using DeliveryOrder=Brarovo.Data.DeliveryOrder;
using Brarovo.Framework.Common;
using Telemetry = Brarovo.Telemetry;
using OnlineOrder = Brarovo.Data.OnlineOrder;
using ChequeSale = IxteMex.Api.Data.Device.Tasks.ChequeSale;
using ExternalDataItem = IxteMex.Api.Data.Common.ExternalDataItem;

namespace IxteMex.Api.V10Preview2
{
    /// <summary>
    /// Represents implementation of Front operation service.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Operations

        #region Device operations

        /// <summary>
        /// Sends a raw direct I/O task to a cash register for the plugin, acting as the user
        /// resolved from credentials, and returns the overload's DirectIoResult unchanged.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials)
        {
            // A new Guid per call appears in both the start and the end trace, so the two lines of
            // one call can be matched when calls overlap, e.g. "Start ... (g1)" pairs with "End
            // ... (g1)".
            var invocationId = Guid.NewGuid();
            // Telemetry is recorded before any validation, so calls that later fail on null
            // arguments or a wrong extension point are still counted under this method name.
            Telemetry.BrarovoMetrics.RecordWithTags("CashRegisterDirectIO",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // The cashRegister argument is logged by its Id, or as empty when null, because the
            // trace is written before any check and must not dereference a null register.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "CashRegisterDirectIO", plugin.Name, "cashRegister", cashRegister == null ? (System.Guid?)null : cashRegister.Id, "task", task, invocationId));
            // Credentials are checked before task, so when both are null the ArgumentNullException
            // names credentials.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // The cashRegister argument itself is not checked here; a null register is passed on
            // to GetCashRegisterInfoSource as is.
            if (task == null)
                throw new ArgumentNullException("task");
            #region Resolution by operation extension point

            // Only a call made outside notification handling (ExtensionPoints.None) is served; any
            // other extension point falls to the default branch and throws.
            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    // The register is converted to its data source before the PreventDisposing
                    // scope is entered, so a failure in conversion leaves the plugin's disposal
                    // unblocked.
                    var cashRegisterDataSource = GetCashRegisterInfoSource(cashRegister);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        // The user is resolved inside the scope, so the plugin cannot be disabled
                        // or disconnected between resolving the user and running the operation.
                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CashRegisterDirectIO");
                        // The call resolves to the private overload taking the user data source
                        // first, not back to this explicit interface member.
                        var retval = CashRegisterDirectIO(userDataSource, cashRegisterDataSource, task);
                        // The end trace is written only when the overload returns normally; if it
                        // throws, no end line appears for this invocation Id, though the using
                        // scope still ends.
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "CashRegisterDirectIO", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "CashRegisterDirectIO", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Asks the cash register to search for its device settings automatically and returns the
        /// overload's AutosearchDeviceSettingsResult; only credentials are required, as no task is
        /// passed.
        /// </summary>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AutosearchSettings",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // The start trace has one named argument here, so the invocation Id sits at
            // placeholder {4} instead of {6} as in the two-argument wrappers.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "AutosearchSettings", plugin.Name, "cashRegister", cashRegister == null ? (System.Guid?)null : cashRegister.Id, invocationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    // As in the other register wrappers, a null cashRegister is not rejected and
                    // reaches the conversion unchanged.
                    var cashRegisterDataSource = GetCashRegisterInfoSource(cashRegister);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        // The user is resolved under the disposal guard, matching the order used
                        // by every wrapper that takes credentials.
                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "AutosearchSettings");
                        // The overload gets no task, only the user and register data sources, in
                        // that order.
                        var retval = AutosearchSettings(userDataSource, cashRegisterDataSource);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "AutosearchSettings", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "AutosearchSettings", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Reads the fiscal tags of a document from a cash register as the resolved user, returning
        /// the overload's FiscalTagsResult.
        /// </summary>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetDocumentFiscalTags",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // The task object is logged through its string form rather than an Id, since it is a
            // request object and not an entity with an Id.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "GetDocumentFiscalTags", plugin.Name, "cashRegister", cashRegister == null ? (System.Guid?)null : cashRegister.Id, "task", task, invocationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // A null task is rejected only after credentials, so the credentials check wins when
            // both are missing.
            if (task == null)
                throw new ArgumentNullException("task");
            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    var cashRegisterDataSource = GetCashRegisterInfoSource(cashRegister);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetDocumentFiscalTags");
                        // The GetFiscalTagsTask is passed to the overload as received, with no
                        // conversion to a data source.
                        var retval = GetDocumentFiscalTags(userDataSource, cashRegisterDataSource, task);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "GetDocumentFiscalTags", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "GetDocumentFiscalTags", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Applies a list of device settings to a cash register as the resolved user and returns
        /// the overload's ConfigureDeviceSettingsResult.
        /// </summary>
        ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("ConfigureSettings",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // Only the number of settings is traced, not their content; e.g. a list of three
            // settings logs "settings within 3 items", and a null list logs "null" just before the
            // check below throws.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" settings within {4} items ({5})", "ConfigureSettings", plugin.Name, "cashRegister", cashRegister == null ? (System.Guid?)null : cashRegister.Id, settings == null ? "null" : (object)settings.Count(), invocationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // An empty list passes this check; only null is rejected, so an empty settings list
            // still reaches the overload.
            if (settings == null)
                throw new ArgumentNullException("settings");

            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    var cashRegisterDataSource = GetCashRegisterInfoSource(cashRegister);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ConfigureSettings");
                        // The caller's settings list is handed to the overload as the same list
                        // object, without a copy.
                        var retval = ConfigureSettings(userDataSource, cashRegisterDataSource, settings);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "ConfigureSettings", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "ConfigureSettings", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Starts a cash register as the resolved user; the operation has no result, so the end
        /// trace carries only the invocation Id.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("CashRegisterStart",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "CashRegisterStart", plugin.Name, "cashRegister", cashRegister == null ? (System.Guid?)null : cashRegister.Id, invocationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    // A null cashRegister is not rejected and is passed to the conversion
                    // unchanged.
                    var cashRegisterDataSource = GetCashRegisterInfoSource(cashRegister);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CashRegisterStart");
                        // Any exception from the start operation propagates to the caller, and the
                        // end trace below is then skipped.
                        CashRegisterStart(userDataSource, cashRegisterDataSource);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "CashRegisterStart", plugin.Name, invocationId));
                        // Returning inside the using block still releases the PreventDisposing
                        // guard before control leaves the method.
                        return;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "CashRegisterStart", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Stops a cash register as the resolved user, with the same checks, order and guard as
        /// CashRegisterStart.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("CashRegisterStop",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "CashRegisterStop", plugin.Name, "cashRegister", cashRegister == null ? (System.Guid?)null : cashRegister.Id, invocationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    // A null cashRegister is not rejected and is passed to the conversion
                    // unchanged.
                    var cashRegisterDataSource = GetCashRegisterInfoSource(cashRegister);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CashRegisterStop");
                        // The end trace has three placeholders and no result value, since the stop
                        // operation returns nothing.
                        CashRegisterStop(userDataSource, cashRegisterDataSource);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "CashRegisterStop", plugin.Name, invocationId));
                        return;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "CashRegisterStop", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Checks the marking data of a sale cheque on a cash register as the resolved user and
        /// returns the overload's CheckFfd12MarkingResult.
        /// </summary>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("CheckFfd12Marking",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // The cheque is logged through its string form alongside the register's Id.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "CheckFfd12Marking", plugin.Name, "cashRegister", cashRegister == null ? (System.Guid?)null : cashRegister.Id, "chequeSale", chequeSale, invocationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // Both credentials and chequeSale are required; the cashRegister argument is not
            // checked here and is passed on as is.
            if (chequeSale == null)
                throw new ArgumentNullException("chequeSale");
            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    var cashRegisterDataSource = GetCashRegisterInfoSource(cashRegister);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "CheckFfd12Marking");
                        // The cheque, typed through the ChequeSale alias to the device task type,
                        // is passed to the overload without conversion.
                        var retval = CheckFfd12Marking(userDataSource, cashRegisterDataSource, chequeSale);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "CheckFfd12Marking", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "CheckFfd12Marking", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Looks up a point of sale for a cooking place type; unlike the device wrappers it takes
        /// no credentials, resolves no user and writes no debug line before the call.
        /// </summary>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("TryGetPointOfSaleByCookingPlaceType",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // The trace reads cookingPlaceType.Id only when the argument is not null, since the
            // null check comes after the trace.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "TryGetPointOfSaleByCookingPlaceType", plugin.Name, "cookingPlaceType", cookingPlaceType == null ? (System.Guid?)null : cookingPlaceType.Id, invocationId));
            // A null cooking place type is rejected, so GetCookingPlaceTypeSource below always
            // receives an instance.
            if (cookingPlaceType == null)
                throw new ArgumentNullException("cookingPlaceType");

            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    // The type is converted before the disposal guard is taken, as in the other
                    // wrappers.
                    var cookingPlaceTypeDataSource = GetCookingPlaceTypeSource(cookingPlaceType);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        // Whatever the overload returns, including null if it yields one, is
                        // traced and returned unchanged.
                        var retval = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeDataSource);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "TryGetPointOfSaleByCookingPlaceType", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "TryGetPointOfSaleByCookingPlaceType", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Reads printer driver parameters; printer is optional and no credentials or user are
        /// involved.
        /// </summary>
        PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetPrinterDriverParameters",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // No argument is validated in this wrapper, so a call with a null printer proceeds
            // past the trace.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "GetPrinterDriverParameters", plugin.Name, "printer", printer == null ? (System.Guid?)null : printer.Id, invocationId));

            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    // A null printer skips conversion and is passed on as a null data source
                    // instead of reaching GetPrintingDeviceInfoSource.
                    var printerDataSource = printer == null ? null : GetPrintingDeviceInfoSource(printer);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "GetPrinterDriverParameters");
                        // The overload receives only the printer data source, which may be null.
                        var retval = GetPrinterDriverParameters(printerDataSource);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "GetPrinterDriverParameters", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "GetPrinterDriverParameters", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Reports whether this terminal is connected to the main terminal; it takes no arguments,
        /// so there is nothing to validate or convert.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("IsConnectedToMainTerminal",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // With no arguments, the start trace holds only the method name, plugin name and
            // invocation Id.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", "IsConnectedToMainTerminal", plugin.Name, invocationId));
            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:


                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "IsConnectedToMainTerminal");
                        // The call runs under the disposal guard even though no data sources or
                        // user are resolved.
                        var retval = IsConnectedToMainTerminal();
                        Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "IsConnectedToMainTerminal", plugin.Name, retval, invocationId));
                        return retval;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "IsConnectedToMainTerminal", "notification event handler"));
            }

            #endregion
        }

        /// <summary>
        /// Adds or updates external data on a kitchen order and its cooking items; unlike the other
        /// wrappers it has no extension point switch, so it runs the same from service methods and
        /// from notification handlers.
        /// </summary>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("ComplexAddOrUpdateKitchenOrderAndItemsExternalData",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // Both dictionaries are logged through their string forms; neither is checked for null
            // here.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" {6}=\"{7}\" ({8})", "ComplexAddOrUpdateKitchenOrderAndItemsExternalData", plugin.Name, "order", order == null ? (System.Guid?)null : order.Id, "orderExternalData", orderExternalData, "itemsExternalData", itemsExternalData, invocationId));
            // Only the order is required; either external-data dictionary may be null and is
            // passed to the overload unchanged.
            if (order == null)
                throw new ArgumentNullException("order");

            #region Converting some parameters (receiving its data sources)

            // Only the order is converted; item keys in itemsExternalData stay API objects and are
            // given to the overload as received.
            var orderDataSource = GetKitchenOrderSource(order);

            #endregion

            // Preventing changing of plugin state to disabled or disconnected while execution of the operation
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ComplexAddOrUpdateKitchenOrderAndItemsExternalData");
                // No credentials are taken, so the overload runs without a resolved user.
                ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderDataSource, orderExternalData, itemsExternalData);
                // The end trace is skipped if the overload throws, while the guard is still
                // released by the using block.
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "ComplexAddOrUpdateKitchenOrderAndItemsExternalData", plugin.Name, invocationId));
            }
        }

        /// <summary>
        /// Deletes external data entries, by key, from a kitchen order and its cooking items, with
        /// the same flow as the add-or-update wrapper and no extension point check.
        /// </summary>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("ComplexDeleteKitchenOrderAndItemsExternalData",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" {6}=\"{7}\" ({8})", "ComplexDeleteKitchenOrderAndItemsExternalData", plugin.Name, "order", order == null ? (System.Guid?)null : order.Id, "orderExternalDataKeys", orderExternalDataKeys, "itemsExternalDataKeys", itemsExternalDataKeys, invocationId));
            if (order == null)
                throw new ArgumentNullException("order");

            #region Converting some parameters (receiving its data sources)

            // Only the order is converted; key sets for the order and its items are passed through
            // as received.
            var orderDataSource = GetKitchenOrderSource(order);

            #endregion

            // Preventing changing of plugin state to disabled or disconnected while execution of the operation
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "ComplexDeleteKitchenOrderAndItemsExternalData");
                // Null or empty key sets are not rejected here and reach the overload as given.
                ComplexDeleteKitchenOrderAndItemsExternalData(orderDataSource, orderExternalDataKeys, itemsExternalDataKeys);
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "ComplexDeleteKitchenOrderAndItemsExternalData", plugin.Name, invocationId));
            }
        }

        /// <summary>
        /// Prints a cash memo cheque for a past order as the resolved user, optionally on a given
        /// printer.
        /// </summary>
        void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("PrintCashMemoCheque",
                new Dictionary<string, object>() {
                    {"ApiVersion", "V10Preview2"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                }
            );
            // The past order is logged through its string form and the printer by its Id, or as
            // empty when no printer is given.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "PrintCashMemoCheque", plugin.Name, "pastOrder", pastOrder, "printer", printer == null ? (System.Guid?)null : printer.Id, invocationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // Credentials and pastOrder are required; printer is optional and is not checked.
            if (pastOrder == null)
                throw new ArgumentNullException("pastOrder");
            #region Resolution by operation extension point

            switch (extensionPoint)
            {
                // Call from service methods
                case ExtensionPoints.None:
                    #region Converting some parameters (receiving its data sources)

                    // A null printer becomes a null data source without calling the conversion, as
                    // in GetPrinterDriverParameters.
                    var printerDataSource = printer == null ? null : GetPrintingDeviceInfoSource(printer);
                    
                    #endregion

                    // Preventing changing of plugin state to disabled or disconnected while execution of the operation
                    using (PreventDisposing())
                    {
                        #region Converting some parameters (receiving its data sources)

                        var userDataSource = GetUser(credentials);

                        #endregion

                        // Execute operation as user
                        Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, "PrintCashMemoCheque");
                        // The past order is passed unconverted, while the printer goes as its data
                        // source, which may be null.
                        PrintCashMemoCheque(userDataSource, pastOrder, printerDataSource);
                        Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "PrintCashMemoCheque", plugin.Name, invocationId));
                        return;
                    }
                    
                // Call from notification event handler
                default:
                    // Calling method on internal operation service
                    throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of {1}, use default operation service.", "PrintCashMemoCheque", "notification event handler"));
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
