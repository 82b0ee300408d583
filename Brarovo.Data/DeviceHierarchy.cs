using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// The device types an agent can run, each with the driver models it offers.
    /// </summary>
    public static class DeviceHierarchy
    {
        /// <summary>
        /// Every device type, one per <see cref="DeviceType"/>.
        /// </summary>
        public static readonly IList<DeviceTypeBase> DeviceTypes = new DeviceTypeBase[]
        {
            new PrinterDeviceType(new[]
            {
                Model(() => new PrinterNullDriver(), null),
                PortWriter(() => new BP21PrinterDriver()),
                PortWriter(() => new BP41PrinterDriver()),
                PortWriter(() => new ComstarDriver()),
                PortWriter(() => new EpsonT88Driver()),
                PortWriter(() => new EpsonTMU220Driver()),
                PortWriter(() => new EpsonTMU295Driver()),
                PortWriter(() => new AtolPrinterDriver()),
                PortWriter(() => new BtpR580IIDriver()),
                PortWriter(() => new CheckwayDriver()),
                PortWriter(() => new CitizenCTSxxxDriver()),
                PortWriter(() => new Shtrih700Driver()),
                PortWriter(() => new PosiflexDriver()),
                PortWriter(() => new Shtrih600Driver()),
                PortWriter(() => new SMxxxDriver()),
                PortWriter(() => new SP298Driver()),
                PortWriter(() => new SPrintTM200Driver()),
                PortWriter(() => new SPrintTM200SimpleDriver()),
                PortWriter(() => new SPxxxDriver()),
                PortWriter(() => new TSPxxxDriver()),
                PortWriter(() => new TsplPrinterDriver()),
                PortWriter(() => new ZebraEplDriver()),
                PortWriter(() => new Zpl2PrinterDriver()),
                PortWriter(() => new ZenlarexDriver()),
                Model(() => new EscPosPrinterDriver(), () => new EscPosPrinterDriverSettings(
                    DeviceType.PRINTER_DEVICE.DeviceTypeName, "COM", 1, 115200, SerialPortFlowControl.NONE, "", "", 0, 0)),
                // A Windows printer is reached by its printer name, set before use.
                Model(() => new WindowsPrinterDriver(), () => new PortWriterDriverSettings(
                    DeviceType.PRINTER_DEVICE.DeviceTypeName, "WIN", 1, 115200, SerialPortFlowControl.NONE, "", "", 0, 0)),
                // Font widths 19, 24 and 48 for fonts 0, 1 and 2.
                Model(() => new OPOSPrinterDriver(), () => new OPOSPrinterDriverSettings(
                    DeviceType.PRINTER_DEVICE.DeviceTypeName, string.Empty, 19, 24, 48)),
            }),
            // Choices: a register is on COM1 at 115200 baud as the printers are, with no host, access
            // key "0" (AtolDriverSettings' own), cash number 1, no cashier PIN, 42 characters a line
            // (BrioFisFm32Driver's own), the common taxation system and the register editor's OFD
            // version for its driver.
            new CashRegisterDeviceType(new[]
            {
                Model(() => new ChequePrinterNullDriver(), null),
                Model(() => new AlposAf01Driver(), () => new AlposAf01DriverSettings(
                    Register, InternalCustomerDisplaySettings.CreateDefaultSettings())),
                Model(() => new ArtSoftFiscalRegisterDriver(), () => new ArtSoftFiscalRegisterDriverSettings(
                    Register, ConnectionInterface.COM, 1, 115200, "", 0, 0, InternalCustomerDisplaySettings.CreateDefaultSettings())),
                Model(() => new AtolDriver(), () => new AtolDriverSettings(Register, ConnectionInterface.COM, 1, 115200, "", 0, "")),
                Model(() => new AzimuthFnPrimDriver(), () => new AzimuthFnPrimDriverSettings(
                    Register, 1, 115200, TaxationSystem.COMMON, "1.05")),
                Model(() => new AzimuthPrimDriver(), () => new AzimuthPrimDriverSettings(Register, 1, 115200)),
                Model(() => new BrioFisFm32Driver(), () => new BrioFisFm32DriverSettings(
                    Register, 42, InternalCustomerDisplaySettings.CreateDefaultSettings())),
                Model(() => new CheckboxDriver(), () => new CheckboxDriverSettings(
                    Register, ConnectionInterface.COM, 1, 115200, "", 0, 0, InternalCustomerDisplaySettings.CreateDefaultSettings())),
                Model(() => new DatecsDriver(), () => new DatecsDriverSettings(Register, 1, 115200)),
                Model(() => new EmpirijaDriver(), () => new EmpirijaDriverSettings(Register, 1, 115200)),
                Model(() => new HrsDriver(), () => new HrsDriverSettings(
                    Register, 42, "", 0, InternalCustomerDisplaySettings.CreateDefaultSettings())),
                Model(() => new IcsDriver(), () => new IcsDriverSettings(Register, 1, 115200)),
                Model(() => new IksSpsDriver(), () => new IksSpsDriverSettings(
                    Register, 1, 115200, 0, InternalCustomerDisplaySettings.CreateDefaultSettings())),
                Model(() => new Maria301Driver(), () => new Maria301DriverSettings(Register, 1, 115200, "0")),
                // No time-out; the drawer on the register's first CR port (LPT1), no COM port.
                Model(() => new Mercury130Driver(), () => new Mercury130DriverSettings(Register, 1, 115200, 0, "0", 1, 0, 0)),
                // 20066818: the Mercury drawer option, the first the register editor offers.
                Model(() => new MercuryDriver(), () => new MercuryDriverSettings(Register, 1, 115200, 1, "0", 20066818)),
                Model(() => new MstarTKDriver(), () => new MercuryDriverSettings(Register, 1, 115200, 1, "0", 20066818)),
                // An OPOS register is reached by its register name, set before use.
                Model(() => new OPOSRegisterDriver(), () => new OPOSRegisterDriverSettings(Register, "", "", "")),
                Model(() => new PilotFP410KDriver(), () => new PilotFP410KDriverSettings(Register, 1)),
                Model(() => new PiritDriver(), () => new PiritDriverSettings(Register, 1, 115200)),
                Model(() => new PiritFnDriver(), () => new PiritFnDriverSettings(
                    Register, ConnectionInterface.COM, 1, 115200, TaxationSystem.COMMON, "1.0")),
                Model(() => new PosnetDriver(), () => new PosnetDriverSettings(
                    Register, 1, ConnectionInterface.COM, 1, 115200, "", 0, InternalCustomerDisplaySettings.CreateDefaultSettings())),
                Model(() => new PosnetThermalDriver(), () => new PosnetThermalDriverSettings(Register, 1, 115200)),
                Model(() => new PrimFRDriver(), () => new PrimFRDriverSettings(Register, 1, 115200)),
                Model(() => new ShtrihDriver(), () => new ShtrihDriverSettings(Register, ConnectionInterface.COM, 1, 115200, 0, "")),
                Model(() => new ShtrihFRFDriver(), () => new ShtrihDriverSettings(Register, ConnectionInterface.COM, 1, 115200, 0, "")),
                // No restaurant printing; an empty prepay register id (the register editor reads it as 3).
                Model(() => new SparkDriver(), () => new SparkDriverSettings(Register, 1, 115200, 1, "0", RestaurantPrintOption.NONE, "")),
                Model(() => new SparkFnDriver(), () => new SparkFnDriverSettings(Register, 1, "0", "1.05")),
                Model(() => new UnisystemDriver(), () => new UnisystemDriverSettings(Register, 1, "0")),
            }),
            new ScaleDeviceType(new[]
            {
                Model(() => new ScaleNullDriver(), null),
                Scale(() => new CASScaleDriver()),
                Scale(() => new DigiScaleDriver()),
                Scale(() => new MassaScaleDriver()),
                Scale(() => new NciEcrScaleDriver()),
                Scale(() => new ShtrihPrintScaleDriver()),
                Scale(() => new ShtrihScaleDriver()),
            }),
            // The Edelweiss, Epitome, SmartSale and Trpos drivers hold their settings themselves; the
            // Pulsar and Weldelix ones start theirs empty, set before use.
            new CardProcessingDeviceType(new[]
            {
                Model(() => new HoistDriver(), () => new HoistSettings(DeviceType.CARD_PROCESSING.DeviceTypeName)),
                Model(() => new EdelweissDriver(), null),
                Model(() => new EpitomeDriver(), null),
                Model(() => new PulsarDriver(), () => new PulsarSettings(
                    DeviceType.CARD_PROCESSING.DeviceTypeName, "", 0, 0, "", 0)),
                Model(() => new SmartSaleDriver(), null),
                Model(() => new TrposDriver(), null),
                Model(() => new WeldelixDriver(), () => new WeldelixSettings(
                    DeviceType.CARD_PROCESSING.DeviceTypeName, "", 0, 0, 0, "", "")),
                Model(() => new VirtualWeldelixDriver(), () => new VirtualWeldelixSettings(
                    DeviceType.CARD_PROCESSING.DeviceTypeName, "", 0, 0, 0, "", "", "")),
            }),
            // Choices: full brightness (100), idle after 30 s with the welcome text, no command set or
            // code page of its own, no scrolling. An OPOS display is reached by its device name, set
            // before use.
            new CustomerDisplayDeviceType(new[]
            {
                Model(() => new FV2029Driver(), () => new FV2029Settings(DeviceType.CUSTOMER_DISPLAY.DeviceTypeName, 100, 30000,
                    Properties.Resources.DeviceHierarchyBuildHierarchyWelcome, "COM", 1, 115200, "", "", false)),
                Model(() => new OposCustomerDisplayDriver(), () => new OposCustomerDisplaySettings(
                    DeviceType.CUSTOMER_DISPLAY.DeviceTypeName, 100, 30000, Properties.Resources.DeviceHierarchyBuildHierarchyWelcome, "")),
            }),
            new PowerDeviceType(new[]
            {
                // No parity (a choice).
                Model(() => new PowerDeviceDriver(), () => new PowerDeviceDriverSettings(
                    DeviceType.POWER_DEVICE.DeviceTypeName, 1, 115200, 0)),
            }),
            new CashDrawerDeviceType(new[]
            {
                // COM1, no time-out (choices); an OPOS drawer's name is set before use.
                Model(() => new OPOSCashDrawerDriver(), () => new CashDrawerDriverSettings(
                    DeviceType.CASH_DRAWER_DEVICE.DeviceTypeName, "COM", "", 1, 0)),
            }),
        };

        private static string Register => DeviceType.CASH_REGISTER.DeviceTypeName;

        private static DriverSettingsItem Model(Func<AgentDriver> createDriver, Func<DeviceSettings> createSettings)
        {
            // A driver that takes no settings gets null ones.
            return new DriverSettingsItem(createDriver, createSettings ?? (() => null));
        }

        /// <summary>
        /// A port writer printer on COM1 at 115200 baud, no flow control, empty address and
        /// printer name, no waits.
        /// </summary>
        private static DriverSettingsItem PortWriter(Func<AgentDriver> createDriver)
        {
            return Model(createDriver, () => new PortWriterDriverSettings(
                DeviceType.PRINTER_DEVICE.DeviceTypeName, "COM", 1, 115200, SerialPortFlowControl.NONE, "", "", 0, 0));
        }

        /// <summary>
        /// A scale on COM1 at 115200 baud under its driver's scale name: empty code page, address and
        /// password, no ports, time-outs or stable time, labels 28 wide (the scale editor's own),
        /// prices to two places, the first driver of its list.
        /// </summary>
        private static DriverSettingsItem Scale(Func<ScaleDeviceDriver> createDriver)
        {
            return Model(createDriver, () => new ScaleDriverSettings(DeviceType.SCALE_DEVICE.DeviceTypeName, "COM",
                createDriver().ScaleName, 1, 115200, "", "", 0, 0, 0, "", 0, 0, 28, "0.00", 0));
        }
    }
}
