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
            new CashRegisterDeviceType(new[]
            {
                Model(() => new ChequePrinterNullDriver(), null),
            }),
            new ScaleDeviceType(new[]
            {
                Model(() => new ScaleNullDriver(), null),
            }),
            new CardProcessingDeviceType(new[]
            {
                Model(() => new HoistDriver(), () => new HoistSettings(DeviceType.CARD_PROCESSING.DeviceTypeName)),
            }),
            new CustomerDisplayDeviceType(new DriverSettingsItem[0]),
            new PowerDeviceType(new DriverSettingsItem[0]),
            new CashDrawerDeviceType(new DriverSettingsItem[0]),
        };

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
    }
}
