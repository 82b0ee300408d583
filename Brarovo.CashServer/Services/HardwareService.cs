/*
 * Manages the cash server's scales, printers and cash registers. Start and stop requests go to the
 * devices service for devices whose server entity is marked external, and to the agent wrapper for
 * all others. Saves and removals go through the remote agent service, and connection or service
 * failures become localized error strings instead of exceptions. The device list merges live infos
 * from the devices service and the agent with server entities that the agent never reports. Other
 * lookups read server entities, mostly scoped by the configured AgentId, and build terminal,
 * printer, payment, tax and printer-driver data from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.FrontAgentMessages.InitMessages;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using AgentDevice = Brarovo.Data.AgentDevice;
using AgentMsgStart = Brarovo.Data.AgentMsgStart;
using AgentMsgStop = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMsgStop;
using CashRegister = Brarovo.CashServer.Data.CashRegister;
using CashServerPaymentType = Brarovo.CashServer.PaymentSystem.PaymentType;
using CashServerTerminal = Brarovo.CashServer.Data.Terminal;
using GetPrinterListTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.GetPrinterListTask;
using OposDeviceList = Brarovo.Data.OposDeviceList;
using PaymentType = Brarovo.Data.PaymentType;
using Printer = Brarovo.CashServer.Data.Printer;
using ScaleDevice = Brarovo.CashServer.Data.ScaleDevice;
using Terminal = Brarovo.Data.Terminal;
using DriverType = Brarovo.CashServer.Services.Data.Hardware.DriverType;
using TaxCategory = Brarovo.Data.TaxCategory;

namespace Brarovo.CashServer.Services
{
    internal class HardwareService : ServiceBase, IHardwareService
    {
        private IAgentWrapper agentWrapper;
        private IDevicesService devicesService;
        private IEntitiesManager entitiesManager;
        private IServiceClientFactory serviceClientFactory;
        private IConfigService configService;
        /// <summary>
        /// A device info whose StateCode equals this value is shown as running in
        /// GetExistingDevices; any other code is shown as stopped.
        /// </summary>
        private const int DeviceStatusIsRunning = 4;
        /// <summary>
        /// Used only as the CallSync timeout in GetSystemPrinters; other remote calls here use
        /// CallSync without a timeout.
        /// </summary>
        private readonly TimeSpan getSystemPrinterTimeout;

        public HardwareService(IAgentWrapper agentWrapper,
            IDevicesService devicesService,
            IEntitiesManager entitiesManager,
            IServiceClientFactory serviceClientFactory,
            IConfigService configService,
            IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.agentWrapper = agentWrapper;
            this.devicesService = devicesService;
            this.entitiesManager = entitiesManager;
            this.serviceClientFactory = serviceClientFactory;
            this.configService = configService;
            // Three minutes for the printer enumeration call.
            getSystemPrinterTimeout = TimeSpan.FromMinutes(3);
        }

        /// <summary>
        /// IsExternalDeviceTask picks the route: an external device is started by the devices
        /// service, which is the only path that receives allowExceptions; any other id, including
        /// one with no server entity, is posted to the agent as an AgentMsgStart with a fresh task
        /// Guid per call. Returns the post result's Success.
        /// </summary>
        public bool Start(Guid deviceId, out string msg, bool allowExceptions = false)
        {
            msg = null;
            var agentPostResult = IsExternalDeviceTask(deviceId)
                ? devicesService.Start(deviceId, allowExceptions)
                : agentWrapper.ExecuteTask(
                    new AgentMsgStart(true, Guid.NewGuid(), deviceId));

            // msg stays null on success, and also on a failure that carries an empty message, so
            // callers must check the return value rather than msg.
            if (!agentPostResult.Success && !String.IsNullOrEmpty(agentPostResult.Message))
            {
                msg = agentPostResult.Message;
            }
            return agentPostResult.Success;
        }

        /// <summary>
        /// Same routing and msg rules as Start, with an AgentMsgStop for non-external devices.
        /// </summary>
        public bool Stop(Guid deviceId, out string msg, bool allowExceptions = false)
        {
            msg = null;
            var agentPostResult = IsExternalDeviceTask(deviceId)
                ? devicesService.Stop(deviceId, allowExceptions)
                : agentWrapper.ExecuteTask(
                    new AgentMsgStop(true, Guid.NewGuid(), deviceId));

            if (!agentPostResult.Success && !String.IsNullOrEmpty(agentPostResult.Message))
            {
                msg = agentPostResult.Message;
            }
            return agentPostResult.Success;
        }

        /// <summary>
        /// Saves the device definition remotely: AddDevice when isNewDevice is true, otherwise
        /// SetupDevice, each waited on with CallSync. The passed device is changed in place before
        /// sending. Returns true with an empty error, or false with a localized error for the two
        /// caught exception types; any other exception propagates.
        /// </summary>
        public bool Upsert(AgentDevice device, bool isNewDevice, out string error)
        {
            var cashServerDriverSub = device.Driver as CashServerDriverSub;
            if (cashServerDriverSub != null)
            {
                // Undoes the wrapping done by CreateStubDriver: IsCashServer decides whether the
                // wrapper goes back to a CashServerDriver or to a ChequePrinterStub, so the agent
                // service never receives the wrapper type.
                device.Driver = cashServerDriverSub.IsCashServer
                                    ? cashServerDriverSub.ToCashServerDriver()
                                    : cashServerDriverSub.ToChequePrinterStub();
            }

            if (device.Settings != null)
            {
                // The settings' FriendlyName is overwritten from NameLocal, so the name shown in
                // GetExistingDevices follows the local name after a save.
                device.Settings.FriendlyName = device.NameLocal;
            }

            try
            {
                if (isNewDevice)
                {
                    serviceClientFactory.AgentService.AddDevice(new ByValue<AgentDevice>(device)).CallSync();
                }
                else
                {
                    serviceClientFactory.AgentService.SetupDevice(new ByValue<AgentDevice>(device)).CallSync();
                }
                error = String.Empty;
                return true;
            }
            catch (BrarovoServiceConnectionException)
            {
                // The connection-failure catch sits before the general service catch; if it is a
                // subtype of BrarovoServiceException, that order is what lets it produce the
                // no-connection message.
                Log.Warn("Unable to save hardware. No server connection.");
                error = HardwareSetupLocalResources.HardwareNoConnectionToRmsServer;
                return false;
            }
            catch (BrarovoServiceException ex)
            {
                Log.WarnFormat("Unable to save hardware {0}. {1}", device.Name, ex.Message);
                // The service exception text is inserted into the localized save-error format.
                error = String.Format(HardwareSetupLocalResources.HardwareSaveError, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks the agent service to remove the device by Id, and waits for the call to finish.
        /// Connection and service failures are logged and turned into the same localized errors
        /// that Upsert uses, and the method returns false. Only device.Id and, on error,
        /// device.Name are read.
        /// </summary>
        public bool Remove(AgentDevice device, out string error)
        {
            try
            {
                serviceClientFactory.AgentService.RemoveDeviceIfRequired(device.Id).CallSync();
                error = String.Empty;
                return true;
            }
            catch (BrarovoServiceConnectionException)
            {
                Log.Warn("Unable to save hardware. No server connection.");
                error = HardwareSetupLocalResources.HardwareNoConnectionToRmsServer;
                return false;
            }
            catch (BrarovoServiceException ex)
            {
                Log.WarnFormat("Unable to save hardware {0}. {1}", device.Name, ex.Message);
                error = String.Format(HardwareSetupLocalResources.HardwareSaveError, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Loads the entity with Get instead of TryGet, so an unknown id is handled by the entity
        /// store rather than here. ConvertToBrarovo accepts only printers, scales and cash
        /// registers. The result is wrapped with the caller's type and driver type and a false
        /// flag.
        /// </summary>
        public IHardwareInfo GetExistingDevice(Guid deviceId, HardwareType type, DriverType driverType)
        {
            var device = entitiesManager.ServerEntities.Get<IAgentDevice>(deviceId);
            var brarovoDevice = ConvertToBrarovo(device);
            return new HardwareInfo(type, driverType, brarovoDevice, false);
        }

        /// <summary>
        /// Builds the hardware list in a fixed order: live entries from the devices service and the
        /// agent, then null-driver scales, printers and cash registers of this agent, then virtual
        /// cash registers. Only the live entries can be marked running.
        /// </summary>
        public IList<IHardwareListInfo> GetExistingDevices()
        {
            var devicesData = new List<IHardwareListInfo>();

            var agent = agentWrapper.GetDevicesList();

            // Devices-service infos without an Id are dropped because the loop reads Id.Value; the
            // agent's entries are appended after them without that filter.
            var infoList =
                devicesService.GetDevicesInfos().Where(d => d.Id.HasValue).Concat(agent.AgentDevices);

            foreach (var agentDeviceInfo in infoList)
            {
                var id = agentDeviceInfo.Id.Value;
                var javaDevice = agentDeviceInfo.Settings.JavaDevice;
                // Example: a StateCode of 4 gives isRunning true, and a StateCode of 3 gives
                // false.
                var isRunning = agentDeviceInfo.StateCode == DeviceStatusIsRunning;

                // TryGet returns null for a device that has no server entity; the list entry then
                // gets a null driver but still appears.
                var device = entitiesManager.ServerEntities.TryGet<IAgentDevice>(id);

                // Only these three JavaDevice strings produce entries; any other value is skipped.
                // For the model name, external settings give a localized external-model label and
                // all other settings give JavaDriver. Cash registers test for
                // ExternalCashRegisterSettings, while scales and printers test for
                // ExternalDeviceSettings.
                switch (javaDevice)
                {
                    case "ScaleDevice":
                        devicesData.Add(new HardwareListInfo(id,
                            device == null ? null : device.Driver,
                            agentDeviceInfo.Settings,
                            agentDeviceInfo.Settings.FriendlyName,
                            HardwareType.Scales,
                            agentDeviceInfo.Settings is ExternalDeviceSettings
                                ? HardwareSetupLocalResources.ExternalScalesModelName
                                : agentDeviceInfo.Settings.JavaDriver,
                            DriverType.Generic,
                            isRunning));
                        break;
                    case "PrinterDevice":
                        devicesData.Add(new HardwareListInfo(id,
                            device == null ? null : device.Driver,
                            agentDeviceInfo.Settings,
                            agentDeviceInfo.Settings.FriendlyName,
                            HardwareType.Printer,
                            agentDeviceInfo.Settings is ExternalDeviceSettings
                                ? HardwareSetupLocalResources.ExternalPrinterModelName
                                : agentDeviceInfo.Settings.JavaDriver,
                            DriverType.Generic,
                            isRunning));
                        break;
                    case "CashRegister":
                        devicesData.Add(new HardwareListInfo(id,
                            device == null ? null : device.Driver,
                            agentDeviceInfo.Settings,
                            agentDeviceInfo.Settings.FriendlyName,
                            HardwareType.CashRegister,
                            agentDeviceInfo.Settings is ExternalCashRegisterSettings
                                ? HardwareSetupLocalResources.ExternalCashRegisterModelName
                                : agentDeviceInfo.Settings.JavaDriver,
                            DriverType.Generic,
                            isRunning));
                        break;
                }
            }

            // Devices with a null driver never appear in the agent's device list, so they are read
            // from the server entities for this agent and listed as Null and never running.
            foreach (var scale in entitiesManager.ServerEntities.GetAllNotDeleted<IScaleDevice>(p => p.IsNullDriver && p.AgentId == configService.CashServerConfig.AgentId))
            {
                // With no agent info available, settings are null, and the driver's Name is used
                // as the model name; Driver is read without a null check.
                devicesData.Add(new HardwareListInfo(scale.Id,
                                                     scale.Driver,
                                                     null,
                                                     scale.FriendlyName,
                                                     HardwareType.Scales,
                                                     scale.Driver.Name,
                                                     DriverType.Null,
                                                     false));
            }

            // Same selection as the scales above, filtered on the Printer entity type and listed
            // as HardwareType.Printer.
            foreach (var printer in entitiesManager.ServerEntities.GetAllNotDeleted<Printer>(p => p.IsNullDriver && p.AgentId == configService.CashServerConfig.AgentId))
            {
                devicesData.Add(new HardwareListInfo(printer.Id,
                                                     printer.Driver,
                                                     null,
                                                     printer.FriendlyName,
                                                     HardwareType.Printer,
                                                     printer.Driver.Name,
                                                     DriverType.Null,
                                                     false));
            }

            // Null-driver cash registers of this agent, listed the same way with
            // HardwareType.CashRegister.
            foreach (var cashRegister in entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>(p => p.IsNullDriver && p.AgentId == configService.CashServerConfig.AgentId))
            {
                devicesData.Add(new HardwareListInfo(cashRegister.Id,
                                                     cashRegister.Driver,
                                                     null,
                                                     cashRegister.FriendlyName,
                                                     HardwareType.CashRegister,
                                                     cashRegister.Driver.Name,
                                                     DriverType.Null,
                                                     false));
            }

            // Cash registers whose stored driver is the CashServerDriverSub wrapper are listed as
            // DriverType.Virtual and never running, but only when the inner check below also
            // passes.
            foreach (var cashRegister in entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>(p => p.Driver is CashServerDriverSub && p.AgentId == configService.CashServerConfig.AgentId))
            {
                // Only Front driver types qualify; the AgentId test accepts Guid.Empty or this
                // agent's id.
                if (cashRegister.Driver.DriverType == AgentDriverType.Front && cashRegister.AgentId.In(Guid.Empty, configService.CashServerConfig.AgentId))
                {
                    devicesData.Add(new HardwareListInfo(cashRegister.Id,
                                                         cashRegister.Driver,
                                                         null,
                                                         cashRegister.FriendlyName,
                                                         HardwareType.CashRegister,
                                                         cashRegister.Driver.Name,
                                                         DriverType.Virtual,
                                                         false));
                }
            }

            // The caller receives the list in the order it was built; nothing here sorts or
            // removes duplicates.
            return devicesData;
        }

        /// <summary>
        /// Wraps a CashServerDriver or a ChequePrinterStub in a CashServerDriverSub bound to the
        /// given printing device. Any other driver, including null, is returned unchanged. Upsert
        /// converts the wrapper back before saving.
        /// </summary>
        public AgentDriver CreateStubDriver(AgentDriver driver, IPrintingDevice printingDevice)
        {
            var cashDriver = driver as CashServerDriver;
            if (cashDriver != null)
            {
                return new CashServerDriverSub(cashDriver, printingDevice);
            }
            var driverStub = driver as ChequePrinterStub;
            if (driverStub != null)
            {
                return new CashServerDriverSub(driverStub, printingDevice);
            }
            return driver;
        }

        /// <summary>
        /// Converts only by runtime type, checking Printer, then ScaleDevice, then CashRegister.
        /// Any other IAgentDevice, and null, ends in NotSupportedException.
        /// </summary>
        private static AgentDevice ConvertToBrarovo(IAgentDevice device)
        {
            var printer = device as Printer;
            if (printer != null)
            {
                return printer.ConvertTo();
            }
            var scaleDevice = device as ScaleDevice;
            if (scaleDevice != null)
            {
                return scaleDevice.ConvertTo();
            }
            var cashRegister = device as CashRegister;
            if (cashRegister != null)
            {
                return cashRegister.ConvertTo();
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Terminals are filtered by AgentId in the query, materialized with ToList, and converted
        /// in memory. The anonymous and deleted checks then run on the converted objects, because
        /// GetAll does not exclude deleted rows the way GetAllNotDeleted does.
        /// </summary>
        public IList<Terminal> GetTerminals()
        {
            return
                entitiesManager.ServerEntities.GetAll<CashServerTerminal>(
                    t => t.AgentId == configService.CashServerConfig.AgentId).ToList().Select(t => t.ConvertTo()).Where(
                        t => !t.Anonymous && !t.Deleted).ToList();
        }

        /// <summary>
        /// Returns every non-deleted Printer, with no agent filter, plus the non-deleted cash
        /// registers that can print. Because &amp;&amp; binds tighter than ||, the register test
        /// reads Driver not null and either (ChequePrinterDriver with CanPrint) or
        /// ChequePrinterNullDriver. Example: a cheque driver with CanPrint false is excluded, while
        /// a null cheque driver is always included.
        /// </summary>
        public IList<IAgentDevice> GetPrinters()
        {
            var devices = new List<IAgentDevice>();

            devices.AddRange(entitiesManager.ServerEntities.GetAllNotDeleted<Printer>());
            devices.AddRange(
                entitiesManager.ServerEntities.GetAllNotDeleted<CashRegister>(
                    cr =>
                        cr.Driver != null &&
                        ((cr.Driver is ChequePrinterDriver) &&
                         ((ChequePrinterDriver)cr.Driver).CanPrint ||
                         cr.Driver is ChequePrinterNullDriver)));

            return devices.ToList();
        }

        /// <summary>
        /// Asks the agent service for this agent's system printers, converts the task DTO, and
        /// waits up to getSystemPrinterTimeout. error is assigned on every path: the
        /// AgentErrorResult message, an empty string, or a localized failure text. The return is
        /// null after an exception or when the result is not a PrinterList.
        /// </summary>
        public PrinterList GetSystemPrinters(GetPrinterListTask task, out string error)
        {
            AgentPostResult postResult = null;

            try
            {
                postResult = serviceClientFactory.AgentService.GetPrinterList(configService.CashServerConfig.AgentId, task.ConvertFromDTO<Brarovo.Data.GetPrinterListTask>()).CallSync(getSystemPrinterTimeout);
                var errorResult = postResult as AgentErrorResult;
                error = errorResult != null ? errorResult.Message : String.Empty;
            }
            catch (BrarovoServiceConnectionException)
            {
                Log.Warn("Unable to get printer names. No server connection.");
                error = HardwareSetupLocalResources.HardwareNoConnectionToRmsServer;
            }
            catch (BrarovoServiceException ex)
            {
                Log.WarnFormat("Unable to get printer names. {0}", ex.Message);
                error =
                    String.Format(
                        HardwareSetupLocalResources.HardwareGetPrinterNamesError, ex.Message);
            }

            return postResult as PrinterList;
        }

        /// <summary>
        /// Any BrarovoServiceException is swallowed, and a failed or non-FontsList result gives an
        /// empty list rather than null.
        /// </summary>
        public IList<string> GetFontNamesForPrinting()
        {
            var result = new List<string>();
            AgentPostResult postResult = null;
            try
            {
                postResult =
                    serviceClientFactory.AgentService.GetFontNamesForPrinting(configService.CashServerConfig.AgentId).CallSync();
            }
            catch (BrarovoServiceException)
            {
            }

            var fontsList = postResult as FontsList;
            if (fontsList != null)
            {
                // Font names beginning with "@" are left out of the result.
                result = fontsList.Fonts.Where(s => !s.StartsWith("@")).ToList();
            }

            return result;
        }

        /// <summary>
        /// Queries OPOS devices of class "FiscalPrinter" on the given agent, not the configured
        /// one. Service exceptions are logged only. The result is an empty list unless an
        /// OposDeviceList with Success true comes back.
        /// </summary>
        public IList<string> GetOposCashRegisterNames(Guid agentId)
        {
            AgentPostResult postResult = null;
            try
            {
                var opsDeviceListTask = new Brarovo.Data.GetOposDeviceListTask(true, Guid.NewGuid(), null, "FiscalPrinter");
                postResult = serviceClientFactory.AgentService.ExecuteDeviceTask(agentId, opsDeviceListTask).CallSync();
            }
            catch (BrarovoServiceException ex)
            {
                Log.WarnFormat("Unable to get opos cash register names. {0}", ex.Message);
            }

            var deviceNames = new List<string>();
            var deviceList = postResult as OposDeviceList;
            if (deviceList != null && deviceList.Success)
            {
                deviceNames.AddRange(deviceList.OposDevices);
            }
            return deviceNames;
        }

        /// <summary>
        /// Starts from all non-deleted cash drawers and removes each one linked to any non-deleted
        /// cash register, including the register passed in. It then appends that register itself
        /// unless its driver is virtual and not a null driver. Example: a virtual non-null driver
        /// is not appended, while a virtual null driver or a non-virtual driver is.
        /// </summary>
        public IList<ICashDrawerCommonTask> GetFreeCashDrawerDevices(Brarovo.Data.CashRegister cashRegister)
        {
            var allCashDrawers = entitiesManager.ServerEntities.GetAllNotDeleted<CashDrawer>().Select(cd => cd.ConvertTo()).ToList();

            foreach (var cr in entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>().SelectMany(x => x.CashDrawers))
            {
                // SingleOrDefault throws if two converted drawers share an Id; links with a null
                // CashDrawer match nothing.
                var cashDrawer =
                    allCashDrawers.SingleOrDefault(
                        x => cr.CashDrawer != null && x.Id == cr.CashDrawer.Id);

                if (cashDrawer != null)
                    allCashDrawers.Remove(cashDrawer);
            }
            var result = allCashDrawers.Cast<ICashDrawerCommonTask>().ToList();
            if (!cashRegister.Driver.IsVirtual() || cashRegister.Driver.IsNullDriver())
            {
                result.Add(cashRegister);
            }
            return result;
        }

        /// <summary>
        /// All non-deleted payment types, with no agent filter, converted one by one.
        /// </summary>
        public IList<PaymentType> GetPaymentTypes()
        {
            return entitiesManager.ServerEntities.GetAllNotDeleted<CashServerPaymentType>().Select(pt => pt.ConvertTo()).
                ToList();
        }

        /// <summary>
        /// All non-deleted tax categories, with no agent filter, converted one by one.
        /// </summary>
        public IList<TaxCategory> GetTaxCategories()
        {
            return entitiesManager.ServerEntities.GetAllNotDeleted<ITaxCategory>().Select(pt => pt.ConvertTo()).
                ToList();
        }

        /// <summary>
        /// Maps the Id of each non-deleted cash register except currentId to its Number, so the
        /// register named by currentId contributes no number. Registers that share a Number both
        /// appear, under different keys.
        /// </summary>
        public IDictionary<Guid, int> GetUsedCashRegisterNumbers(Guid currentId)
        {
            IDictionary<Guid, int> result = new Dictionary<Guid, int>();

            foreach (var cr in
                entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>().
                    Where(cr => cr.Id != currentId))
            {
                result[cr.Id] = cr.Number;
            }

            return result;
        }

        /// <summary>
        /// Guid.Empty gives the defaults. An unknown device, or one whose driver is not a
        /// PrinterDriver, gives null. A cash register with a ChequePrinterDriver gets
        /// CashRegisterDriverParameters, and every other printer driver gets
        /// PrinterDriverParameters built from its own page settings.
        /// </summary>
        public IPrinterDriverParameters GetDriverParameters(Guid deviceId)
        {
            if (deviceId == Guid.Empty)
            {
                return PrinterDriverParameters.Default;
            }

            var device = entitiesManager.ServerEntities.TryGet<IAgentDevice>(deviceId);
            if (device == null) return null;
            var printerDriver = device.Driver as PrinterDriver;
            if (printerDriver == null) return null;

            IPrinterPageSettings pageSettings;
            var cashRegister = device as CashRegister;
            if (cashRegister != null)
            {
                var chequeDriver = printerDriver as ChequePrinterDriver;
                if (chequeDriver != null)
                {
                    // Parameters stored in the front entities for this device take precedence over
                    // anything derived from the driver; SingleOrDefault throws if more than one
                    // record exists.
                    var driverParameters =
                        entitiesManager.FrontEntities.GetAll<ICashRegisterDriverParameters>(
                            driver => driver.DeviceId == deviceId).
                            SingleOrDefault();

                    if (driverParameters != null)
                    {
                        return driverParameters;
                    }

                    // For a virtual register, the font and dot metrics come from the virtual
                    // cheque printer's driver when that driver is a PrinterDriver. The margins
                    // come from its PortWriterDriverSettings, or from the defaults when they are
                    // missing.
                    if (cashRegister.IsVirtual())
                    {
                        // Example: with no virtual cheque printer, or a non-PrinterDriver driver,
                        // the register's own ChequePrinterDriver stays in use.
                        printerDriver = cashRegister.VirtualChequePrinter?.Driver as PrinterDriver ?? printerDriver;

                        var portWriterDriverSettings = cashRegister.VirtualChequePrinter?.Settings as PortWriterDriverSettings;

                        pageSettings = portWriterDriverSettings?.PageSettings ?? PrinterPageSettings.Default;
                    }
                    else
                    {
                        pageSettings = PrinterPageSettings.Default;
                    }

                    // The capability flags named on chequeDriver always come from the register's
                    // own driver, even when the metrics above come from the virtual printer.
                    return new CashRegisterDriverParameters(deviceId,
                                                            printerDriver.Font0Width,
                                                            printerDriver.Font1Width,
                                                            printerDriver.Font2Width,
                                                            printerDriver.EffectiveWidthInDots,
                                                            printerDriver.EffectiveHeightInDots,
                                                            printerDriver.EffectiveDpi,
                                                            pageSettings.MarginLeft,
                                                            pageSettings.MarginRight,
                                                            pageSettings.MarginTop,
                                                            pageSettings.MarginBottom,
                                                            chequeDriver.CanPrint,
                                                            printerDriver.CanPrintBarcode,
                                                            printerDriver.CanPrintLogo,
                                                            printerDriver.CanPrintQrCode,
                                                            printerDriver.CanPrintImage,
                                                            printerDriver.CanUseFontSizes,
                                                            chequeDriver.ZeroCashOnClose,
                                                            chequeDriver.IsCancellationSupported,
                                                            chequeDriver.IsBillTaskSupported,
                                                            chequeDriver.NeedToCheckBillNumber,
                                                            chequeDriver.IsRegisterStatusSupported,
                                                            chequeDriver.PrintNonFiscalPrepayCheque,
                                                            chequeDriver.PrintDetailedChequeWithPrepay,
                                                            chequeDriver.IsCustomDuplicateCheckSupported,
                                                            chequeDriver.IsBuyChequeSupported,
                                                            chequeDriver.IsMultipleMarkingCodesPerUnitSupported);
                }
            }

            // Reached for plain printers and for cash registers whose driver is a PrinterDriver
            // but not a ChequePrinterDriver; missing page settings fall back to the defaults.
            pageSettings = printerDriver.PageSettings ?? PrinterPageSettings.Default;

            return new PrinterDriverParameters(deviceId,
                                               printerDriver.Font0Width,
                                               printerDriver.Font1Width,
                                               printerDriver.Font2Width,
                                               printerDriver.EffectiveWidthInDots,
                                               printerDriver.EffectiveHeightInDots,
                                               printerDriver.EffectiveDpi,
                                               pageSettings.MarginLeft,
                                               pageSettings.MarginRight,
                                               pageSettings.MarginTop,
                                               pageSettings.MarginBottom,
                                               printerDriver.CanPrintBarcode,
                                               printerDriver.CanPrintLogo,
                                               printerDriver.CanPrintQrCode,
                                               printerDriver.CanPrintImage,
                                               true);
        }


        /// <summary>
        /// An id with no server entity counts as not external, so Start and Stop post it to the
        /// agent.
        /// </summary>
        private bool IsExternalDeviceTask(Guid deviceId)
        {
            var device = entitiesManager.ServerEntities.TryGet<IAgentDevice>(deviceId);
            return device != null && device.IsExternal;
        }
    }
}
