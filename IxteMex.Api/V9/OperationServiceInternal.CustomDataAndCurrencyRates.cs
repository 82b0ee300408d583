extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {

        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            // Metrics are recorded before any argument check, so a call later rejected for a null
            // argument or the wrong service is still counted. The same order holds in every method
            // of this file.
            BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItemExternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            // The trace is written before validation, so rejected calls still leave a start entry
            // but no end entry.
            Log.Trace($"Start method DeleteKitchenOrderItemExternalData with argument(s) order={order} " +
                      $"baseOrderItemId={baseOrderItemId} " +
                      $"key={key} ");

            // order and key must be non-null. baseOrderItemId is not checked, so Guid.Empty is
            // passed on.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // The kitchen order is turned into its source outside the lock. A failure here happens
            // before PreventDisposing and never reaches the delete.
            var orderSource = GetKitchenOrderSource(order);

            // The operation runs inside PreventDisposing, so the service is not disposed while it
            // works. Any exception from the inner call leaves the using block and skips the end
            // trace.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(orderSource, baseOrderItemId, key);

                Log.Trace("End method DeleteKitchenOrderItemExternalData");
            }
        }

        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            BrarovoMetrics.RecordWithTags("TryGetKitchenOrderItemExternalDataByKey", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method TryGetKitchenOrderItemExternalDataByKey with argument(s) order={order} " +
                      $"baseOrderItemId={baseOrderItemId} " +
                      $"key={key} ");

            // order and key must be non-null. Whatever the inner lookup returns, including null,
            // is logged and given back unchanged.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
                var result = TryGetKitchenOrderItemExternalDataByKey(orderSource, baseOrderItemId, key);

                Log.Trace($"End method TryGetKitchenOrderItemExternalDataByKey with {result}");
                return result;
            }
        }

        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(
            IKitchenOrder order, 
            Guid baseOrderItemId, 
            bool publicDataOnly)
        {
            BrarovoMetrics.RecordWithTags("GetKitchenOrderItemAllExternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetKitchenOrderItemAllExternalData with argument(s) order={order} " +
                      $"baseOrderItemId={baseOrderItemId} " +
                      $"publicDataOnly={publicDataOnly} ");

            // Only order is checked. publicDataOnly decides which entries the inner call returns.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderItemAllExternalData(orderSource, baseOrderItemId, publicDataOnly);

                Log.Trace("End method GetKitchenOrderItemAllExternalData with " + result);
                return result;
            }
        }

        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly)
        {
            BrarovoMetrics.RecordWithTags("GetKitchenOrderAllExternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetKitchenOrderAllExternalData with argument(s) order={order} " +
                      $"publicDataOnly={publicDataOnly} ");

            // Only order is checked. This reads data at the order level rather than for one item.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderAllExternalData(orderSource, publicDataOnly);

                Log.Trace("End method GetKitchenOrderAllExternalData with " + result);
                return result;
            }
        }

        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName)
        {
            BrarovoMetrics.RecordWithTags("AddOrUpdateExternalKitchenOrderTab", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method AddOrUpdateExternalKitchenOrderTab with argument(s) order={order} " +
                      $"tabName={tabName} ");

            // tabName must be non-null. An empty string is passed on.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (tabName == null)
            {
                throw new ArgumentNullException(nameof(tabName));
            }

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                AddOrUpdateKitchenOrderTab(orderSource, tabName);

                Log.Trace("End method AddOrUpdateExternalKitchenOrderTab");
            }
        }

        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order)
        {
            BrarovoMetrics.RecordWithTags("DeleteExternalKitchenOrderTab", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method DeleteExternalKitchenOrderTab with argument(s) order={order} ");

            // Deleting the tab needs only the order. No tab name is involved.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                DeleteKitchenOrderTab(orderSource);

                Log.Trace("End method DeleteExternalKitchenOrderTab");
            }
        }

        void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("ChangeGroupMainTerminal", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method ChangeGroupMainTerminal with argument(s) newTerminal={newTerminal} ");

            // Credentials are checked before newTerminal, so a call with both null reports
            // credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (newTerminal == null)
            {
                throw new ArgumentNullException(nameof(newTerminal));
            }

            // Only the default operation service may do this. The service handed to a notification
            // event handler has a different extensionPoint and is refused before any terminal
            // lookup or lock is taken.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The plugin's terminal is resolved to its source object outside the shutdown lock, so
            // a terminal that cannot be resolved fails before PreventDisposing is entered.
            var terminalSource = GetTerminalSource(newTerminal);

            using (PreventDisposing())
            {
                // Credentials become a user inside the lock, because the user is passed straight
                // into the operation in the same guarded block.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
                ChangeGroupMainTerminal(user, terminalSource);

                Log.Trace("End method ChangeGroupMainTerminal");
            }
        }

        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
        {
            BrarovoMetrics.RecordWithTags("AddOrUpdateCustomData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method AddOrUpdateCustomData with argument(s) key={key } value={value} ");

            // Both key and value must be non-null. An empty string is allowed for either one.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Custom data calls are allowed only on the default operation service, never on a
            // notification event handler's service.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                AddOrUpdateCustomData(key, value);

                Log.Trace("End method AddOrUpdateCustomData");
            }
        }

        bool IOperationServiceInternal.TryRemoveCustomData(string key)
        {
            BrarovoMetrics.RecordWithTags("TryRemoveCustomData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method TryRemoveCustomData with argument(s) key={key} ");

            // A null key is rejected, and the result of the inner remove is passed back unchanged.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                var result = TryRemoveCustomData(key);

                Log.Trace("End method TryRemoveCustomData with " + result);
                return result;
            }
        }

        string IOperationServiceInternal.TryGetCustomData(string key)
        {
            BrarovoMetrics.RecordWithTags("TryGetCustomData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method TryGetCustomData with argument(s) key={key} ");

            // A null key is rejected, and the inner lookup result is returned as it is.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
                var result = TryGetCustomData(key);

                Log.Trace("End method TryGetCustomData with " + result);
                return result;
            }
        }

        void IOperationServiceInternal.ClearCustomData()
        {
            BrarovoMetrics.RecordWithTags("ClearCustomData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace("Start method ClearCustomData");

            // Clearing is refused on a notification handler's service before the lock is taken, so
            // nothing is removed.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
                ClearCustomData();

                Log.Trace("End method ClearCustomData");
            }
        }

        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
        {
            BrarovoMetrics.RecordWithTags("GetAllCustomData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace("Start method GetAllCustomData");

            // Reading all custom data is refused on a notification handler's service, just as the
            // single-key calls are.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
                var result = GetAllCustomData();

                Log.Trace("End method GetAllCustomData with " + result);
                return result;
            }
        }

        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
        {
            BrarovoMetrics.RecordWithTags("GetHostTerminalRestaurantSections", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace("Start method GetHostTerminalRestaurantSections");

            // This method and the two currency methods below have no extension point check, so
            // notification handlers may use them.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
                var projector = new Projector();
                // ToList runs the projection while the lock is still held. If it returned a lazy
                // Select, the projection would run after PreventDisposing had ended. A new
                // Projector is made on every call.
                var result = GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace("End method GetHostTerminalRestaurantSections with " + result.Count + " items");
                return result;
            }
        }

        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
        {
            BrarovoMetrics.RecordWithTags("GetCurrencyRates", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetCurrencyRates with argument(s) date={date} ");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
                // date may be null and is passed on as it is. This method has no extension point
                // check, so notification handlers may call it too.
                var result = GetCurrencyRates(date);

                Log.Trace("End method GetCurrencyRates with " + result);
                return result;
            }
        }

        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order)
        {
            BrarovoMetrics.RecordWithTags("GetCurrencyRatesForOrder", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetCurrencyRatesForOrder with argument(s) order={order} ");

            // The order must be non-null. It is resolved to its source before the lock is taken.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);
                // The rates for an order go through GetCurrentOrFixedCurrencyRates on the order's
                // source, not through GetCurrencyRates, so they need not match what
                // GetCurrencyRates returns for any date.
                var result = GetCurrentOrFixedCurrencyRates(orderSource);

                Log.Trace("End method GetCurrencyRatesForOrder with " + result);
                return result;
            }
        }

        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("OpenCashRegisterSession", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method OpenCashRegisterSession with argument(s) cashRegister={cashRegister} ");

            // Only credentials are null-checked here. cashRegister is passed straight to
            // GetCashRegisterInfoSource.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Opening a session is refused on a notification handler's service before the cash
            // register is resolved.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the lock, just before the
                // session is opened.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
                var result = OpenCashRegisterSession(user, cashRegisterSource);

                Log.Trace("End method OpenCashRegisterSession with " + result);
                return result;
            }
        }

        PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("DoZReport", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method DoZReport with argument(s) cashRegister={cashRegister} " +
                      $"printCashRegisterTape={printCashRegisterTape} ");

            // Only credentials are null-checked. printCashRegisterTape is passed through to the
            // Z-report.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // A Z-report is refused on a notification handler's service before the cash register
            // is resolved.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // The user is resolved inside the lock, then passed to DoZReport together with the
                // register source.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
                var result = DoZReport(user, cashRegisterSource, printCashRegisterTape);

                Log.Trace("End method DoZReport with " + result);
                return result;
            }
        }

#if REPEAT_OF_OperationServiceInternal_CashRegisterOpenDrawer // a repeat: OperationServiceInternal.CashRegisterOpenDrawer is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("CashRegisterOpenDrawer", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method CashRegisterOpenDrawer with argument(s) cashRegister={cashRegister} " +
                      $"ignoreSuspending={ignoreSuspending} ");

            // Only credentials are null-checked. ignoreSuspending is passed on unchanged.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Opening the drawer is refused on a notification handler's service.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // The user is resolved inside the lock before the drawer command runs.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
                CashRegisterOpenDrawer(user, cashRegisterSource, ignoreSuspending);

                Log.Trace("End method CashRegisterOpenDrawer");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDrawerIsOpened // a repeat: OperationServiceInternal.CashRegisterDrawerIsOpened is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("CashRegisterDrawerIsOpened", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method CashRegisterDrawerIsOpened with argument(s) cashRegister={cashRegister} ");

            // Credentials are checked first, then cashRegister, so a call with both null reports
            // credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            // The drawer state query is refused on a notification handler's service.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // The user is resolved inside the lock. The returned bool is logged and then
                // returned.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
                var result = CashRegisterDrawerIsOpened(user, cashRegisterSource);

                Log.Trace("End method CashRegisterDrawerIsOpened with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterData // a repeat: OperationServiceInternal.GetCashRegisterData is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags("GetCashRegisterData", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" }, 
                { "Plugin.name", plugin.Name }, 
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method GetCashRegisterData with argument(s) cashRegister={cashRegister} ");

            // Only credentials are null-checked before the extension point check.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Reading cash register data is refused on a notification handler's service.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // The user is resolved inside the lock before the data is read, and the PostResult
                // is returned unchanged.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
                var result = GetCashRegisterData(user, cashRegisterSource);

                Log.Trace("End method GetCashRegisterData with " + result);
                return result;
            }
        }
#endif
    }
}
