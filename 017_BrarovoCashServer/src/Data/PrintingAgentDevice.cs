/*
 * Base for printing devices. After the base class reads the agent fields, it replaces the
 * deserialized driver with a cash-server wrapper and lets a printer driver set up its print
 * parameters. GetPrintingDeviceFor chooses the server class, Printer or CashRegister, for a source
 * printer device.
 */
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	public abstract class PrintingAgentDevice : AgentDevice
	{
	    protected override sealed void ReadAgentDeviceFields(Brarovo.Data.AgentDevice source, IDeserializationContext cache)
		{
			base.ReadAgentDeviceFields(source, cache);

		    // Works on the Driver the base call just read: CashServerDriver and ChequePrinterStub
		    // are each wrapped in CashServerDriverSub with their nested printer resolved to a
		    // server device, and ExternalCashRegisterDriver is wrapped together with the source
		    // device Id.
		    if (Driver is CashServerDriver)
		    {
		        var s = Driver as CashServerDriver;
		        Driver = new CashServerDriverSub(s, GetPrintingDeviceFor(s.PrinterDevice, cache));
		    }
		    else if (Driver is ChequePrinterStub)
		    {
		        var s = Driver as ChequePrinterStub;
		        Driver = new CashServerDriverSub(s, GetPrintingDeviceFor(s.PrinterDevice, cache));
		    }
		    else if (Driver is ExternalCashRegisterDriver)
		        Driver = new CashServerExternalCashRegisterDriver(Driver as ExternalCashRegisterDriver, source.Id);

			// Uses the source's driver, not the wrapped one, so print parameters are set on the
			// original PrinterDriver from the source settings; other driver types are skipped.
			var sourceDriver = source.Driver as PrinterDriver;
			sourceDriver?.InitPrintParams(source.Settings);
		}

        protected override T CreateAgentDeviceWithCommonFields<T>()
        {
            return base.CreateAgentDeviceWithCommonFields<T>();
        }

        /// <summary> Определение конкретного класса для принт дивайса </summary>
        public static IPrintingDevice GetPrintingDeviceFor(Brarovo.Data.IPrinterDevice device, IDeserializationContext cache)
	    {
	        if (device == null)
                return null;
	        // The cast throws InvalidCastException if the device is not an AgentDevice; a
	        // PrinterDevice maps to Printer, and anything else goes through the CashRegister
	        // lookup.
	        var ad = (Brarovo.Data.AgentDevice)device;
	        IPrintingDevice result;
	        if (ad is Brarovo.Data.PrinterDevice)
	            result = cache.GetServerEntityForIfNotNull<Printer, Brarovo.Data.PrinterDevice>(ad as Brarovo.Data.PrinterDevice);
            else result = cache.GetServerEntityForIfNotNull<CashRegister, Brarovo.Data.CashRegister>(ad as Brarovo.Data.CashRegister);
            return result;
        }
	}
}
