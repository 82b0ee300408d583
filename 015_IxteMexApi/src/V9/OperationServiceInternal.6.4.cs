/*
 * Lets a plugin call host operations through explicit implementations of
 * IOperationServiceInternal, and each of them hands the real work to a class method, usually of
 * the same name. Every method traces its start, throws ArgumentNullException for required
 * arguments that are null, and, apart from the restaurant-section and currency-rate methods,
 * refuses calls made through a notification event handler's service, which the code detects by
 * extensionPoint not being ExtensionPoints.None. API objects passed in are then turned into their
 * source counterparts by helpers such as GetCashRegisterInfoSource. The inner call runs inside the
 * scope returned by PreventDisposing, where cash register methods also resolve credentials to a
 * user with GetUser. The result is traced and returned unchanged, except for restaurant sections,
 * which are projected back into API objects first.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common;

using IRestaurantSection = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;


namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        /// <summary>
        /// Reads one custom data value for key by delegating to the class method TryGetCustomData
        /// and returns exactly what it yields, with no conversion.
        /// </summary>
        string IOperationServiceInternal.TryGetCustomData(string key)
        {
            // The key is traced before it is validated, so a null key still produces a start line,
            // in which it prints as an empty value because string interpolation writes null as
            // nothing.
            Log.Trace($"Start method {nameof(IOperationService.TryGetCustomData)} with argument(s) key={key} ");
                       
            // The null check comes before the extension-point check, so a null key raises
            // ArgumentNullException even when the call comes through a notification handler's
            // service.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            
            // A service built for a notification event handler has an extension point other than
            // None, and this method throws InvalidOperationException for it; the message tells the
            // plugin to use the default operation service instead.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.TryGetCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
                        
            // The inner call runs inside the scope from PreventDisposing; the using block disposes
            // that scope however the block ends, by return or by exception, and on an exception
            // the end trace is skipped.
            using (PreventDisposing())
            {
                // The debug line names the calling plugin through plugin.Name, so each host
                // operation can be tied in the log to the plugin that asked for it.
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.TryGetCustomData));
                
                var result = TryGetCustomData(key);
                
                // If the inner call returns null, this trace ends with an empty value after
                // "with".
                Log.Trace($"End method {nameof(IOperationService.TryGetCustomData)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Clears the custom data by delegating to the class method ClearCustomData; it takes no
        /// arguments and returns nothing, so only the extension-point check guards it.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData()
        {
            Log.Trace($"Start method {nameof(IOperationService.ClearCustomData)}");
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.ClearCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ClearCustomData));

                // An exception from the inner call leaves the scope through the using block and
                // skips the end trace, so a missing end line in the log marks a failed clear.
                ClearCustomData();

                Log.Trace($"End method {nameof(IOperationService.ClearCustomData)}");
            }
        }

        /// <summary>
        /// Returns the whole custom data dictionary produced by the class method GetAllCustomData,
        /// passed back to the plugin as the same object, without copying it here.
        /// </summary>
        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
        {
            Log.Trace($"Start method {nameof(IOperationService.GetAllCustomData)}");
                        
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.GetAllCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetAllCustomData));

                var result = GetAllCustomData();

                // Interpolating the dictionary writes its ToString output, not its entries, so the
                // trace does not show the stored keys or values.
                Log.Trace($"End method {nameof(IOperationService.GetAllCustomData)} with {result}");
                return result;
            }
        }
        
        /// <summary>
        /// Returns the restaurant sections of the host terminal as API objects; this method has no
        /// extension-point check, so a notification handler's service may call it too.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
        {
            Log.Trace($"Start method {nameof(IOperationService.GetHostTerminalRestaurantSections)}");           

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetHostTerminalRestaurantSections));
                
                // One Projector serves every element of this call and is created anew on each
                // call.
                var projector = new Projector();
                // ToList forces the projection to run now, inside the PreventDisposing scope; with
                // only the lazy Select, projection would happen later when the plugin enumerates,
                // after the scope had closed. It also gives a list whose Count the end trace can
                // use.
                var result = GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();

                // Only the number of sections is traced; with three sections the line ends "with 3
                // items".
                Log.Trace($"End method {nameof(IOperationService.GetHostTerminalRestaurantSections)} with {result.Count.ToString()} items");
                return result;
            }
        }

		/// <summary>
		/// Returns currency rates for the given date; the nullable date goes unchanged to the class
		/// method GetCurrencyRates, which decides what null means, and no extension-point check
		/// applies here.
		/// </summary>
		Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
		{
            Log.Trace($"Start method {nameof(IOperationService.GetCurrencyRates)} with argument(s) date={date} ");
            
			using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetCurrencyRates));
                
                // The dictionary from the inner call is returned as it is, keyed by additional
                // currency with the rate as a decimal.
                var result = GetCurrencyRates(date);

                Log.Trace($"End method {nameof(IOperationService.GetCurrencyRates)} with {result}");
                return result;
            }
        }

		/// <summary>
		/// Returns currency rates that apply to one order; unlike GetCurrencyRates it takes no date
		/// and works from the order itself, through GetCurrentOrFixedCurrencyRates.
		/// </summary>
		Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order)
		{
            Log.Trace($"Start method {nameof(IOperationService.GetCurrencyRatesForOrder)} with argument(s) order={order} ");

        	// A null order is refused before any conversion, so GetOrderSource is never reached
        	// with null.
        	if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            
            // The order is turned into its source object before the PreventDisposing scope opens;
            // if that conversion throws, neither the scope nor the debug line is reached.
            var orderSource = GetOrderSource(order);
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetCurrencyRatesForOrder));
                
                // The rates come from GetCurrentOrFixedCurrencyRates on the converted order, not
                // from the date-based GetCurrencyRates used by the method above.
                var result = GetCurrentOrFixedCurrencyRates(orderSource);

                Log.Trace($"End method {nameof(IOperationService.GetCurrencyRatesForOrder)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Opens a cash register session for the user that the credentials resolve to; the start
        /// trace lists the cash register but never the credentials.
        /// </summary>
        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.OpenCashRegisterSession)} with argument(s) cashRegister={cashRegister} ");
            
            // Only credentials are checked for null here; cashRegister goes straight to
            // GetCashRegisterInfoSource, and this method adds no check of its own for it.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.OpenCashRegisterSession)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            // Steps run in a fixed order: argument checks, the extension-point check, then
            // conversion of the cash register outside the scope; the user is resolved inside the
            // scope just below.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                // GetUser runs before the debug line, so if resolving the credentials throws, no
                // debug line is written for this call.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.OpenCashRegisterSession));
                
                // The PostResult of the inner call is returned unchanged to the plugin.
                var result = OpenCashRegisterSession(userSource, cashRegisterInfoSource);

                Log.Trace($"End method {nameof(IOperationService.OpenCashRegisterSession)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Runs a Z report on the given cash register for the resolved user; printCashRegisterTape
        /// goes through unchanged as the third argument of the inner DoZReport.
        /// </summary>
        PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.DoZReport)} with argument(s) cashRegister={cashRegister} printCashRegisterTape={printCashRegisterTape} ");
            
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.DoZReport)}” cannot be called using operation service of notification event handler, use default operation service.");
            }            
			
            // Conversion of the cash register happens before the scope opens, as in the other cash
            // register methods, so a failure there skips PreventDisposing entirely.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.DoZReport));
                // The debug line comes just before the inner call and after GetUser, so it only
                // appears once the credentials have resolved.
                var result = DoZReport(userSource, cashRegisterInfoSource, printCashRegisterTape);

                Log.Trace($"End method {nameof(IOperationService.DoZReport)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Opens the cash drawer of the given cash register for the resolved user; ignoreSuspending
        /// is forwarded unchanged and nothing is returned.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending,
            ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.CashRegisterOpenDrawer)} with argument(s) cashRegister={cashRegister} ignoreSuspending={ignoreSuspending} ");
            
            if (credentials == null)
            {
                // The literal gives the same parameter name that nameof would, so the exception
                // reads the same as in the other methods.
                throw new ArgumentNullException("credentials");
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.CashRegisterOpenDrawer)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterOpenDrawer));
                // The call returns nothing, so success is shown only by the end trace, and an
                // exception reaches the plugin directly.
                CashRegisterOpenDrawer(userSource, cashRegisterInfoSource, ignoreSuspending);

                Log.Trace($"End method {nameof(IOperationService.CashRegisterOpenDrawer)}");
            }
        }

		/// <summary>
		/// Tells whether the cash drawer of the given cash register is open, as reported by the
		/// inner method for the resolved user.
		/// </summary>
		bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
            Log.Trace($"Start method {nameof(IOperationService.CashRegisterDrawerIsOpened)} with argument(s) cashRegister={cashRegister} ");
                        
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            // This method checks cashRegister for null itself, after credentials; when both are
            // null the exception names credentials, because that check comes first.
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.CashRegisterDrawerIsOpened)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterDrawerIsOpened));
                // The boolean from the inner call is returned as is; the end trace prints it as
                // True or False.
                var result = CashRegisterDrawerIsOpened(userSource, cashRegisterInfoSource);

                Log.Trace($"End method {nameof(IOperationService.CashRegisterDrawerIsOpened)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Reads data from the given cash register for the resolved user and returns the inner
        /// method's PostResult without changing it.
        /// </summary>
        PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.GetCashRegisterData)} with argument(s) cashRegister={cashRegister} ");
                        
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.GetCashRegisterData)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
			    var userSource = GetUser(credentials);
                
			    Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetCashRegisterData));
			    // The converted cash register and the resolved user go to the inner
			    // GetCashRegisterData in that order, user first.
			    var result = GetCashRegisterData(userSource, cashRegisterInfoSource);

                Log.Trace($"End method {nameof(IOperationService.GetCashRegisterData)} with {result}");
			    return result;
			}
        }

        /// <summary>
        /// Asks the given cash register for the status fields listed in statusFields and returns
        /// the CashRegisterStatus built by the inner method.
        /// </summary>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.GetCashRegisterStatus)} with argument(s) cashRegister={cashRegister} statusFields within {statusFields.Count()} items ");
            
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            // The list of requested fields is forwarded as is; this method does not filter it or
            // remove duplicates.
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.GetCashRegisterStatus)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetCashRegisterStatus));
                // statusFields is the third argument, after the user and the converted cash
                // register, matching the order of the interface signature.
                var result = GetCashRegisterStatus(userSource, cashRegisterInfoSource, statusFields);

                Log.Trace($"End method {nameof(IOperationService.GetCashRegisterStatus)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Returns query information for the given cash register; GetUser is called inline as an
        /// argument, so it still runs inside the scope and before GetQueryInfo starts.
        /// </summary>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.GetQueryInfo)} with argument(s) cashRegister={cashRegister} ");
                        
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.GetQueryInfo)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                // C# evaluates arguments before the call, so a failure in GetUser stops the call
                // before GetQueryInfo is reached, just as with the separate variable in the other
                // methods.
                var result = GetQueryInfo(GetUser(credentials), cashRegisterInfoSource);

                Log.Trace($"End method {nameof(IOperationService.GetQueryInfo)} with {result}");
                return result;
            }
        }
        
        /// <summary>
        /// Sends a direct I/O task to the given cash register and returns its DirectIoResult; both
        /// credentials and task must be non-null.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.CashRegisterDirectIO)} with argument(s) cashRegister={cashRegister} task={task} ");
                        
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            // The task is checked after credentials, so when both are missing the exception names
            // credentials.
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.CashRegisterDirectIO)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterDirectIO));
                // The task is forwarded unchanged as the third argument, after the user and the
                // converted cash register.
                var result = CashRegisterDirectIO(userSource, cashRegisterInfoSource, task);

                Log.Trace($"End method {nameof(IOperationService.CashRegisterDirectIO)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Runs automatic settings search on the given cash register for the resolved user and
        /// returns the AutosearchDeviceSettingsResult from the inner method.
        /// </summary>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.AutosearchSettings)} with argument(s) cashRegister={cashRegister} ");
                        
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.AutosearchSettings)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AutosearchSettings));
                // The result is traced through its ToString and returned unchanged.
                var result = AutosearchSettings(userSource, cashRegisterInfoSource);

                Log.Trace($"End method {nameof(IOperationService.AutosearchSettings)} with {result}");
                return result;
            }
        }
         
        /// <summary>
        /// Gets the fiscal tags of a document from the given cash register, as described by the
        /// GetFiscalTagsTask, and returns the FiscalTagsResult.
        /// </summary>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.GetDocumentFiscalTags)} with argument(s) cashRegister={cashRegister} task={task} ");
                        
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            // A null task is refused before the extension-point check and before the cash register
            // is converted.
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.GetDocumentFiscalTags)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetDocumentFiscalTags));
                // The user, the converted cash register and the task are passed in that order.
                var result = GetDocumentFiscalTags(userSource, cashRegisterInfoSource, task);

                Log.Trace($"End method {nameof(IOperationService.GetDocumentFiscalTags)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Applies the given device settings to the cash register for the resolved user and returns
        /// the ConfigureDeviceSettingsResult.
        /// </summary>
        ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.ConfigureSettings)} with argument(s) cashRegister={cashRegister} settings within {settings.Count()} items ");
                       
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            // The settings list is checked after credentials and is then forwarded unchanged, as
            // the same List object.
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.ConfigureSettings)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ConfigureSettings));
                // What the inner ConfigureSettings reports comes back to the plugin in the result,
                // not as an exception thrown here.
                var result = ConfigureSettings(userSource, cashRegisterInfoSource, settings);

                Log.Trace($"End method {nameof(IOperationService.ConfigureSettings)} with {result}");
                return result;
            }
        }
        
        /// <summary>
        /// Starts the given cash register for the resolved user; the method returns nothing, so an
        /// exception is the only failure signal the plugin gets.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.CashRegisterStart)} with argument(s) cashRegister={cashRegister} ");
           
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.CashRegisterStart)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            // The cash register is converted before the scope opens, and the user is resolved
            // inside it, matching the other cash register methods.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{            
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterStart));
                CashRegisterStart(userSource, cashRegisterInfoSource);

                Log.Trace($"End method {nameof(IOperationService.CashRegisterStart)}");
            }
        }

        /// <summary>
        /// Stops the given cash register for the resolved user, the counterpart of
        /// CashRegisterStart, with the same checks and the same order of steps.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(IOperationService.CashRegisterStop)} with argument(s) cashRegister={cashRegister} ");
                        
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.CashRegisterStop)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
			    var userSource = GetUser(credentials);
                
			    Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterStop));
			    // Nothing is returned, so the end trace just below is the only sign in the log
			    // that the stop finished.
			    CashRegisterStop(userSource, cashRegisterInfoSource);

                Log.Trace($"End method {nameof(IOperationService.CashRegisterStop)}");
            }
        }
        
        /// <summary>
        /// Checks marking data for a ChequeSale on the given cash register and returns the
        /// CheckFfd12MarkingResult; the parameter type is taken from the assembly under the
        /// IxteMexApiV9 extern alias.
        /// </summary>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSale chequeSale, ICredentials credentials) 
        {
            Log.Trace($"Start method {nameof(IOperationService.CheckFfd12Marking)} with argument(s) cashRegister={cashRegister} chequeSale={chequeSale} ");
                       
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            // A null chequeSale is refused after credentials and before the extension-point check.
            if (chequeSale == null)
            {
                throw new ArgumentNullException(nameof(chequeSale));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.CheckFfd12Marking)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var cashRegistrInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())            
            {
                var userSource = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CheckFfd12Marking));
                // The sale goes unchanged to the inner CheckFfd12Marking together with the
                // resolved user and the converted cash register.
                var result = CheckFfd12Marking(userSource, cashRegistrInfoSource, chequeSale);

                Log.Trace($"End method {nameof(IOperationService.CheckFfd12Marking)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Looks up the point of sale for a cooking place type; it needs no credentials and
        /// forwards only the converted cooking place type.
        /// </summary>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
        {
            Log.Trace($"Start method {nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType)} with argument(s) cookingPlaceType={cookingPlaceType} ");
                       
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }
            
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
			// The cooking place type is converted before the scope opens; a null value never
			// reaches this line because the check above throws first.
			var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);
            using (PreventDisposing())
            {
                // The IPointOfSale from the inner call is returned directly, with no projection
                // into another type, unlike the restaurant sections.
                var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);

                Log.Trace($"End method {nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType)} with {result}");
                return result;
            }
        }
    }
}
