/*
 * Server-side printer device that reads its agent fields through PrintingAgentDevice and converts
 * back to a Brarovo.Data.PrinterDevice carrying its Id, friendly name, agent id, driver and
 * settings.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
	public sealed class Printer : PrintingAgentDevice, IRmsAssignable<Brarovo.Data.PrinterDevice>, IRmsCompatible<Brarovo.Data.PrinterDevice>, IPrintingDevice
    {
        public Brarovo.Data.PrinterDevice ConvertTo()
        {
            var result = new Brarovo.Data.PrinterDevice(Id, new LocalizableValue(FriendlyName), AgentId, Driver) { Settings = Settings };
            return result;
        }

        /// <summary>
        /// The IPrintingDevice form returns the same object as the public ConvertTo, typed as
        /// IPrinterDevice.
        /// </summary>
        IPrinterDevice IPrintingDevice.ConvertTo()
        {
            return ConvertTo();
        }

        public void ConvertFrom(Brarovo.Data.PrinterDevice source, IDeserializationContext cache)
        {
            ReadAgentDeviceFields(source, cache);
        }

        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
