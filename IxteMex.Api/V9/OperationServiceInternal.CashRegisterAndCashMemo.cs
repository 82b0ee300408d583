/*
 * Explicit implementations of the plugin-facing operation interface that forward cash register,
 * fiscal, printer, kitchen-order and cash memo requests to the cash server. Most wrappers follow
 * the same order of steps. They write a trace line, reject null required arguments, refuse to run
 * when extensionPoint is nonzero, and map API-side objects to CashServerData objects through the
 * Get…Source helpers. Then, inside a PreventDisposing scope, they resolve the caller's credentials
 * to a server user and call the class overload of the same name. The extern alias lets the file
 * name types from the V9 API assembly with the IxteMexApiV9:: qualifier.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;

using CashServerData = Brarovo.CashServer.Services.Data;

using log4net;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    #region OperationServiceInternal

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject,  IOperationServiceInternal
    {
        /// <summary>
        /// Opens the drawer of the given register. Unlike CashRegisterDrawerIsOpened, this method
        /// has no explicit null check for cashRegister, so that argument goes straight to
        /// GetCashRegisterInfoSource. The ignoreSuspending flag is passed through unchanged to the
        /// server-side overload.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials)
        {
            // The trace line is written before any validation, so a call that is later rejected
            // still leaves its start entry in the log, and the matching end entry is missing.
            Log.Trace($"Start method CashRegisterOpenDrawer with argument(s) cashRegister={cashRegister} ignoreSuspending={ignoreSuspending} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // A nonzero extensionPoint marks this instance as the operation service given to a
            // notification event handler. Device operations in this file are refused there with
            // InvalidOperationException before any mapping or server call, so the plugin has to
            // use the default operation service.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
            // Mapping happens before the PreventDisposing scope is entered. If the register cannot
            // be resolved, the exception leaves the method without ever taking that scope.
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            // The using block holds the object returned by PreventDisposing for the whole
            // delegated call. It disposes that object on exit, whether the call returns normally
            // or throws.
            using (PreventDisposing())
            {
                // Credentials are turned into a server user inside the scope, after the register
                // has been mapped. A failure here therefore still releases the scope through the
                // using block.
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation",plugin.Name);
                // An explicit interface member cannot be called by its simple name. This call
                // therefore binds to the class's own overload taking (IUser, ICashRegister, bool),
                // so it does not recurse into this method.
                CashRegisterOpenDrawer( cashServerUserClrt, cashRegisterClrt, ignoreSuspending);
                Log.Trace($"End method CashRegisterOpenDrawer");
            }
        }

        /// <summary>
        /// Returns the server's answer about the drawer state unchanged. This is one of the few
        /// register methods that throws ArgumentNullException for a null cashRegister before
        /// mapping it.
        /// </summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterDrawerIsOpened with argument(s) cashRegister={cashRegister} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation",plugin.Name);
                // The bool comes straight from the server-side overload and is logged before it is
                // returned.
                bool returnValueClrt = CashRegisterDrawerIsOpened( cashServerUserClrt, cashRegisterClrt);
                Log.Trace($"End method CashRegisterDrawerIsOpened with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Fetches register data as a PostResult. Only credentials are null-checked here, and the
        /// result object is returned to the plugin exactly as the overload produced it.
        /// </summary>
        PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method GetCashRegisterData with argument(s) cashRegister={cashRegister} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation",plugin.Name);
                PostResult returnValueClrt = GetCashRegisterData( cashServerUserClrt, cashRegisterClrt);
                Log.Trace($"End method GetCashRegisterData with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Requests a register status limited to the listed fields. The statusFields list is
        /// forwarded unchanged as the same IReadOnlyList instance, so the overload decides what an
        /// empty list yields.
        /// </summary>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials)
        {
            Log.Trace($"Start method GetCashRegisterStatus with argument(s) cashRegister={cashRegister} statusFields within {statusFields.Count()} items ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (statusFields == null)
                throw new ArgumentNullException(nameof(statusFields));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation",plugin.Name);
                // Unlike the register, statusFields is not mapped to a server type. The API-side
                // field values are what the server-side overload receives.
                CashRegisterStatus returnValueClrt = GetCashRegisterStatus( cashServerUserClrt, cashRegisterClrt, statusFields);
                Log.Trace($"End method GetCashRegisterStatus with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Returns query information for the register. Unlike most neighbouring methods, it writes
        /// no debug line naming the calling plugin. Only the start and end trace entries record the
        /// call.
        /// </summary>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method GetQueryInfo with argument(s) cashRegister={cashRegister} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                QueryInfoResult returnValueClrt = GetQueryInfo( cashServerUserClrt, cashRegisterClrt);
                Log.Trace($"End method GetQueryInfo with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Sends a raw DirectIoTask to the register and returns its DirectIoResult. A null task is
        /// rejected before the extensionPoint check, so a notification handler passing null gets
        /// ArgumentNullException rather than InvalidOperationException.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterDirectIO with argument(s) cashRegister={cashRegister} task={task} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation",plugin.Name);
                // The task object is passed by reference without conversion. Any change the
                // overload makes to it is visible to the plugin after the call.
                DirectIoResult returnValueClrt = CashRegisterDirectIO( cashServerUserClrt, cashRegisterClrt, task);
                Log.Trace($"End method CashRegisterDirectIO with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Asks the server to search for device settings for the register. It takes no task or
        /// settings argument: the mapped register and the resolved user are all the overload
        /// receives.
        /// </summary>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method AutosearchSettings with argument(s) cashRegister={cashRegister} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation",plugin.Name);
                AutosearchDeviceSettingsResult returnValueClrt = AutosearchSettings( cashServerUserClrt, cashRegisterClrt);
                Log.Trace($"End method AutosearchSettings with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Reads fiscal tags of a document described by GetFiscalTagsTask. The task must be
        /// non-null and, like DirectIoTask, is forwarded without mapping.
        /// </summary>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials)
        {
            Log.Trace($"Start method GetDocumentFiscalTags with argument(s) cashRegister={cashRegister} task={task} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation",plugin.Name);
                FiscalTagsResult returnValueClrt = GetDocumentFiscalTags( cashServerUserClrt, cashRegisterClrt, task);
                Log.Trace($"End method GetDocumentFiscalTags with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Applies a list of DeviceSetting values to the register. A null settings argument is
        /// refused before the extensionPoint check, and the same List instance reaches the
        /// overload.
        /// </summary>
        ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials)
        {
            Log.Trace($"Start method ConfigureSettings with argument(s) cashRegister={cashRegister} settings within {settings.Count()} items ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation",plugin.Name);
                // The ConfigureDeviceSettingsResult is returned as produced. This wrapper adds no
                // check of its own on whether the settings were accepted.
                ConfigureDeviceSettingsResult returnValueClrt = ConfigureSettings( cashServerUserClrt, cashRegisterClrt, settings);
                Log.Trace($"End method ConfigureSettings with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Starts the register through the server-side overload. As a void operation, it signals
        /// failure only by exceptions from mapping, user lookup or the overload itself.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterStart with argument(s) cashRegister={cashRegister} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation",plugin.Name);
                CashRegisterStart( cashServerUserClrt, cashRegisterClrt);
                Log.Trace($"End method CashRegisterStart");
            }
        }

        /// <summary>
        /// Stops the register, mirroring CashRegisterStart: same checks, same mapping, and no
        /// return value.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            Log.Trace($"Start method CashRegisterStop with argument(s) cashRegister={cashRegister} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation",plugin.Name);
                CashRegisterStop( cashServerUserClrt, cashRegisterClrt);
                Log.Trace($"End method CashRegisterStop");
            }
        }

        /// <summary>
        /// The result type is written with the extern alias qualifier so it is taken from the V9
        /// API assembly. The cheque sale must be non-null and is forwarded without conversion,
        /// while the register is mapped as usual.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
        {
            Log.Trace($"Start method CheckFfd12Marking with argument(s) cashRegister={cashRegister} chequeSale={chequeSale} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (chequeSale == null)
                throw new ArgumentNullException(nameof(chequeSale));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");
            CashServerData.ICashRegister cashRegisterClrt = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation",plugin.Name);
                // The same alias-qualified type is used for the local, so the overload's return
                // value passes back without any conversion step.
                IxteMexApiV9::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult returnValueClrt = CheckFfd12Marking( cashServerUserClrt, cashRegisterClrt, chequeSale);
                Log.Trace($"End method CheckFfd12Marking with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Looks up a point of sale for a cooking place type. This method takes no credentials and
        /// resolves no user, so only the mapped cooking place type reaches the overload. It also
        /// writes no debug line naming the plugin.
        /// </summary>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
        {
            Log.Trace($"Start method TryGetPointOfSaleByCookingPlaceType with argument(s) cookingPlaceType={cookingPlaceType} ");
            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");
            // The cooking place type is mapped through its own helper, GetCookingPlaceTypeSource,
            // rather than the register helper. A null value was already rejected above.
            CashServerData.ICookingPlaceType cookingPlaceTypeClrt = GetCookingPlaceTypeSource(cookingPlaceType);

            using (PreventDisposing())
            {
                // The IPointOfSale returned by the overload is an API-side type already, so it
                // goes back to the plugin without mapping.
                IPointOfSale returnValueClrt = TryGetPointOfSaleByCookingPlaceType( cookingPlaceTypeClrt);
                Log.Trace($"End method TryGetPointOfSaleByCookingPlaceType with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Returns driver parameters for a printer. The printer is optional, and no credentials are
        /// involved.
        /// </summary>
        PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
        {
            Log.Trace($"Start method GetPrinterDriverParameters with argument(s) printer={printer} ");
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");
            // A null printer is not rejected: it is forwarded as null instead of being mapped. For
            // example, printer = null gives printerClrt = null, and the overload receives null;
            // any non-null printer is mapped first.
            CashServerData.IPrintingDevice printerClrt = printer == null ? null : GetPrintingDeviceInfoSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation",plugin.Name);
                PrinterDriverParameters returnValueClrt = GetPrinterDriverParameters( printerClrt);
                Log.Trace($"End method GetPrinterDriverParameters with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Takes no arguments. The only checks are the extensionPoint refusal and the
        /// PreventDisposing scope around the server call.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            Log.Trace($"Start method IsConnectedToMainTerminal");
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation",plugin.Name);
                bool returnValueClrt = IsConnectedToMainTerminal();
                Log.Trace($"End method IsConnectedToMainTerminal with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Adds or updates external data on a kitchen order and its cooking items in one call.
        /// Unlike the device methods, this one has no extensionPoint check, so it also runs on a
        /// notification handler's operation service.
        /// </summary>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            Log.Trace($"Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData with argument(s) order={order} orderExternalData={orderExternalData} itemsExternalData={itemsExternalData} ");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Only the order is mapped to its server type. Both dictionaries, including the
            // API-side IKitchenOrderCookingItem keys of itemsExternalData, pass through
            // unconverted and without null checks.
            CashServerData.Kitchen.IKitchenOrder orderClrt = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation",plugin.Name);
                ComplexAddOrUpdateKitchenOrderAndItemsExternalData( orderClrt, orderExternalData, itemsExternalData);
                Log.Trace($"End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData");
            }
        }

        /// <summary>
        /// Removes external data keys from a kitchen order and its items, with the same rules as
        /// the add-or-update call. There is no extensionPoint check, only the order is mapped, and
        /// the key sets are forwarded as given, even when null.
        /// </summary>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            Log.Trace($"Start method ComplexDeleteKitchenOrderAndItemsExternalData with argument(s) order={order} orderExternalDataKeys={orderExternalDataKeys} itemsExternalDataKeys={itemsExternalDataKeys} ");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            CashServerData.Kitchen.IKitchenOrder orderClrt = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation",plugin.Name);
                ComplexDeleteKitchenOrderAndItemsExternalData( orderClrt, orderExternalDataKeys, itemsExternalDataKeys);
                Log.Trace($"End method ComplexDeleteKitchenOrderAndItemsExternalData");
            }
        }

        /// <summary>
        /// Prints a cash memo cheque for a past order. pastOrder and credentials are required,
        /// while printer is optional and is mapped only when present.
        /// </summary>
        void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
        {
            Log.Trace($"Start method PrintCashMemoCheque with argument(s) pastOrder={pastOrder} printer={printer} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.");
            // As in GetPrinterDriverParameters, a null printer stays null rather than being mapped
            // or rejected. Choosing a device in that case is up to the overload.
            CashServerData.IPrintingDevice printerClrt = printer == null ? null : GetPrintingDeviceInfoSource(printer);

            using (PreventDisposing())
            {
                CashServerData.IUser cashServerUserClrt = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation",plugin.Name);
                // pastOrder is an API data object and is passed as is. Only the user and the
                // printer are server-side objects.
                PrintCashMemoCheque( cashServerUserClrt, pastOrder, printerClrt);
                Log.Trace($"End method PrintCashMemoCheque");
            }
        }

        /// <summary>
        /// Builds the cash memo markup for a past order without printing it. It needs no
        /// credentials and has no extensionPoint check, so notification handlers can call it as
        /// well.
        /// </summary>
        Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace($"Start method GetCashMemoMarkup with argument(s) pastOrder={pastOrder} printingDeviceInfo={printingDeviceInfo} ");
            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));
            CashServerData.IPrintingDevice printingDeviceInfoClrt = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation",plugin.Name);
                // The overload returns an XElement rather than a Document. The return statement
                // below therefore relies on a conversion from XElement to Document being available
                // to the compiler.
                XElement returnValueClrt = GetCashMemoMarkup( pastOrder, printingDeviceInfoClrt);
                Log.Trace($"End method GetCashMemoMarkup with {returnValueClrt}");
                return returnValueClrt;
            }
        }

        /// <summary>
        /// Resets the order counter. It takes no arguments and no credentials, so the only guards
        /// are the extensionPoint refusal and the PreventDisposing scope around the call.
        /// </summary>
        void IOperationServiceInternal.ResetOrderCounter()
        {
            Log.Trace($"Start method ResetOrderCounter");
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation",plugin.Name);
                ResetOrderCounter();
                Log.Trace($"End method ResetOrderCounter");
            }
        }
    }

    #endregion
}
