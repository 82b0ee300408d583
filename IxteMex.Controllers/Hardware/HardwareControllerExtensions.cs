using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Localization.Resources;
using DriverType = Brarovo.CashServer.Services.Data.Hardware.DriverType;

namespace IxteMex.Controllers.Hardware
{
    /// <summary>
    /// Расширения для работы с настройками оборудования в <see cref="HardwareController"/>.
    /// </summary>
    internal static class HardwareControllerExtensions
    {
        /// <summary>
        /// Получает список доступных типов устройств.
        /// </summary>
        /// <returns>Список доступных типов устройств.</returns>
        public static IEnumerable<DeviceTypeBase> GetAvailableDeviceTypes()
        {
            // Only printers, cash registers and scales are offered for setup; every other type in
            // the device hierarchy is filtered out here.
            return DeviceHierarchy.DeviceTypes.
                Where(
                    item => item is PrinterDeviceType ||
                    item is CashRegisterDeviceType ||
                    item is ScaleDeviceType);
        }

        /// <summary>
        /// Получает список доступных моделей на кассе или подчиненной кассе для указанного устройства.
        /// </summary>
        /// <param name="deviceType">Тип устройства.</param>
        /// <returns>Список моделей на кассе или подчиненной кассе для указанного устройства.</returns>
        public static IEnumerable<DeviceItem> GetAvailableModels(this DeviceTypeBase deviceType)
        {
            var models = deviceType.DriverSettings.
                Select(item =>
                           {
                               // The driver instance is created first so the placeholder "without
                               // model" drivers can be recognised by type and given a localized
                               // title.
                               var driver = item.CreateDriverDelegate();

                               string title;
                               switch (driver)
                               {
                                   case PrinterNullDriver _:
                                       title = HardwareSetupLocalResources.PrinterWithoutModel;
                                       break;
                                   case ChequePrinterNullDriver _:
                                       title = HardwareSetupLocalResources.CashRegisterWithoutModel;
                                       break;
                                   case ScaleNullDriver _:
                                       title = HardwareSetupLocalResources.ScalesWithoutModel;
                                       break;
                                   // Any real driver shows its own name as the title.
                                   default:
                                       title = driver.Name;
                                       break;
                               }

                               var settings = item.CreateDriverSettingsDelegate();
                               // The listed device gets a stub wrapper around the driver, so the
                               // virtual and obsolete filters below test the stub's properties.
                               driver = ServiceFactory.Instance.Hardware.CreateStubDriver(driver, null);
                               return new DeviceItem(CreateDevice(deviceType, driver, settings), title);
                           }).
                Where(deviceItem => !(deviceItem.Device.Driver is ChequePrinterStub driver && driver.IsVirtual)).
                Where(deviceItem => !deviceItem.Device.Driver.IsObsolete).
                OrderBy(deviceItem => deviceItem.ToString());

            // Devices that external agents reported for the same device type, limited to those
            // without an Id, are added to the list as extra models.
            var externalAgentDevices = ServiceFactory.Instance.Devices.GetDevicesInfos().
                Where(deviceInfo => deviceInfo.Settings.JavaDevice == deviceType.JavaDevice).
                Where(deviceInfo => !deviceInfo.Id.HasValue);
            var externalDevices = externalAgentDevices.Select(
                deviceInfo =>
                    {
                        // Printer types get a null driver here, and CreateDevice then dereferences
                        // it, so this branch relies on agents reporting no printers.
                        var driver = GetExternalDeviceDriver(deviceType);
                        return new DeviceItem(CreateDevice(deviceType, driver, deviceInfo.Settings), deviceInfo.Model);
                    });
            // Models are sorted by title and listed first; external devices keep the order the
            // service returned them in.
            return models.Concat(externalDevices);
        }

        /// <summary>
        /// Создает новое устройство.
        /// </summary>
        /// <param name="deviceType">Тип устройства.</param>
        /// <param name="driver">Драйвер устройства.</param>
        /// <param name="defaultSettings">Конфигурация устройства.</param>
        /// <returns>Созданное устройство.</returns>
        public static AgentDevice CreateDevice(DeviceTypeBase deviceType, AgentDriver? driver, DeviceSettings? defaultSettings)
        {
            // Every call makes a new Guid and a unique name, so listing models also creates
            // candidate devices with their own identities.
            var device = deviceType.CreateDevice(Guid.NewGuid(), ServiceFactory.Instance.Config.CashServerConfig.AgentId, driver!, GenerateName(driver!));
            // The caller's settings object is attached as is rather than copied, and the driver
            // class name is written into it.
            device.Settings = defaultSettings!;
            if (device.Settings is not null)
            {
                device.Settings.JavaDriver = driver!.GetType().Name;
            }
            return device;
        }

        /// <summary>
        /// Возвращает тип драйвера.
        /// </summary>
        /// <param name="driver">Драйвер.</param>
        /// <returns>Тип драйвера.</returns>
        public static DriverType GetDriverType(this AgentDriver driver)
        {
            // The placeholder drivers map to Null, and sub drivers map to Virtual. Every
            // other driver falls back to Generic.
            var driverType = driver switch
            {
                ChequePrinterNullDriver _ => DriverType.Null,
                PrinterNullDriver _ => DriverType.Null,
                ScaleNullDriver _ => DriverType.Null,
                ICashServerDriverSub _ => DriverType.Virtual,
                _ => DriverType.Generic
            };

            return driverType;
        }

        /// <summary>
        /// Возвращает драйвер для внешнего устройства для указанного типа устройства.
        /// </summary>
        /// <param name="deviceType">Тип устройства.</param>
        /// <returns>Драйвер для внешнего устройства для указанного типа устройства.</returns>
        private static AgentDriver? GetExternalDeviceDriver(DeviceTypeBase deviceType)
        {
            AgentDriver? driver = deviceType switch
            {
                CashRegisterDeviceType _ => new ExternalCashRegisterDriver(),
                ScaleDeviceType _ => new ExternalScaleDriver(),
                _ => null
            };

            return driver;
        }

        /// <summary>
        /// Возвращает тип оборудования для типа устройства.
        /// </summary>
        /// <param name="deviceType">Тип устройства.</param>
        /// <returns>Тип оборудования.</returns>
        public static HardwareType GetHardwareType(this DeviceTypeBase deviceType)
        {
            // Only the three supported device types map to a hardware type; anything else throws.
            var hardwareType = deviceType switch
            {
                CashRegisterDeviceType _ => HardwareType.CashRegister,
                PrinterDeviceType _ => HardwareType.Printer,
                ScaleDeviceType _ => HardwareType.Scales,
                _ => throw new InvalidOperationException()
            };

            return hardwareType;
        }

        /// <summary>
        /// Генерирует имя для устройства на основе имени драйвера.
        /// </summary>
        /// <param name="driver">Драйвер.</param>
        /// <returns>Сгенерированное имя.</returns>
        public static string GenerateName(this AgentDriver driver)
        {
            var existingDevices = ServiceFactory.Instance.Hardware.GetExistingDevices();
            var name = driver.Description;
            var index = 1;
            // Finds the first free name. If "X" and "X (1)" already exist, the result is "X (2)".
            // The index bound stops the loop before the counter overflows.
            while (existingDevices.Any(item => item.Name == name) && index < int.MaxValue)
            {
                name = $"{driver.Description} ({index})";
                index++;
            }

            return name;
        }

        /// <summary>
        /// Метод, возвращающий тип устройства на кассе по типу устройства на кассовом сервере.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <returns>Тип устройства на кассе.</returns>
        public static DeviceTypeBase GetDeviceType(this AgentDevice device)
        {
            // Maps the device class to the JavaDevice key. Single throws unless the hierarchy
            // holds exactly one type with that key.
            var javaDeviceName = device switch
            {
                CashRegister _ => "CashRegister",
                PrinterDevice _ => "PrinterDevice",
                ScaleDevice _ => "ScaleDevice",
                _ => throw new NotSupportedException()
            };

            return DeviceHierarchy.DeviceTypes.Single(dt => dt.JavaDevice == javaDeviceName);
        }
    }
}
