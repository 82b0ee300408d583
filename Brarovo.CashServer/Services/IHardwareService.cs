/*
 * Contract for managing agent devices and drivers and for listing related reference data such as
 * terminals, printers, fonts, payment types and tax categories. Start, Stop, Upsert and Remove
 * return a bool together with an out string for the message or error. GetSystemPrinters also
 * reports its error through an out string. Start and Stop take allowExceptions, which defaults to
 * false. The two aliases at the top pin GetPrinterListTask and DriverType to specific namespaces.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.Data;
using GetPrinterListTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.GetPrinterListTask;
using DriverType = Brarovo.CashServer.Services.Data.Hardware.DriverType;

namespace Brarovo.CashServer.Services
{
	public interface IHardwareService
	{
		bool Start(Guid deviceId, out string msg, bool allowExceptions = false);

		bool Stop(Guid deviceId, out string msg, bool allowExceptions = false);

		bool Upsert(AgentDevice device, bool isNewDevice, out string error);

		bool Remove(AgentDevice device, out string error);

		IList<IHardwareListInfo> GetExistingDevices();

		/// <summary>
		/// A device is looked up by Guid together with both its hardware type and its driver type.
		/// </summary>
		IHardwareInfo GetExistingDevice(Guid id, HardwareType type, DriverType driverType);

		AgentDriver CreateStubDriver(AgentDriver driver, IPrintingDevice printingDevice);

		IList<Terminal> GetTerminals();

		IList<IAgentDevice> GetPrinters();

		PrinterList GetSystemPrinters(GetPrinterListTask task, out string error);

		IList<string> GetFontNamesForPrinting();

		IList<string> GetOposCashRegisterNames(Guid agentId);

		IList<ICashDrawerCommonTask> GetFreeCashDrawerDevices(CashRegister cashRegister);

		IList<PaymentType> GetPaymentTypes();

		IList<TaxCategory> GetTaxCategories();

		IDictionary<Guid, int> GetUsedCashRegisterNumbers(Guid currentId);

		IPrinterDriverParameters GetDriverParameters(Guid deviceId);
	}
}
