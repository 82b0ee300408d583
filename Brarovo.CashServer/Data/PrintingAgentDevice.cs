/*
 * Base for printing agent devices. After the shared agent-device fields are read, the deserialized
 * driver is replaced by a server-side wrapper that depends on its runtime type, and any printer
 * the driver refers to is resolved to a server entity. GetPrintingDeviceFor turns a DTO printer
 * reference into a Printer or a CashRegister server entity, and is also used by other entities.
 */
using System.Runtime.Serialization;
using log4net;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  [DataContract(Name = "PrintingAgentDeviceDTO", Namespace = DataContractNamespace.Messages)]
  public abstract class PrintingAgentDevice : AgentDevice
  {
    /// <summary>
    /// Sealed, so subclasses such as Printer cannot change how drivers are wrapped.
    /// </summary>
    protected sealed override void ReadAgentDeviceFields(Brarovo.Data.AgentDevice source, IDeserializationContext cache)
    {
      base.ReadAgentDeviceFields(source, cache);

      // Checked in order: CashServerDriver, then ChequePrinterStub, then
      // ExternalCashRegisterDriver; a driver of any other type stays as the base read left it.
      var serverDriver = Driver as CashServerDriver;
      if (serverDriver != null)
        Driver = new CashServerDriverSub(serverDriver, GetPrintingDeviceFor(serverDriver.PrinterDevice, cache));
      else
      {
        var stubDriver = Driver as ChequePrinterStub;
        if (stubDriver != null)
          Driver = new CashServerDriverSub(stubDriver, GetPrintingDeviceFor(stubDriver.PrinterDevice, cache));
        else
        {
          var externalDriver = Driver as ExternalCashRegisterDriver;
          if (externalDriver != null)
            Driver = new CashServerExternalCashRegisterDriver(externalDriver, source.Id);
        }
      }

      // Reads the driver from the source DTO, not the Driver property replaced above; when it is a
      // PrinterDriver, print parameters come from the source settings.
      var printerDriver = source.Driver as PrinterDriver;

      printerDriver?.InitPrintParams(source.Settings, null);
    }

    protected override T CreateAgentDeviceWithCommonFields<T>()
    {
      return base.CreateAgentDeviceWithCommonFields<T>();
    }

    /// <summary>
    /// Получает ссылающийся прикладной объект для печатающего устройства
    /// </summary>
    /// <param name="device">Прикладной объект</param>
    /// <param name="cache">Контекст десериализации</param>
    /// <returns>Ссылающийся прикладной объект или null</returns>
    internal static IPrintingDevice GetPrintingDeviceFor(Brarovo.Data.IPrinterDevice device, IDeserializationContext cache)
    {
      // A null reference to a printer yields null rather than an exception.
      if (device == null)
        return null;

      // Any device that is not a PrinterDevice is treated as a CashRegister; a device that is
      // neither fails the cast with InvalidCastException.
      var agent = (Brarovo.Data.AgentDevice)device;
      return agent is Brarovo.Data.PrinterDevice ?
        cache.GetServerEntityForIfNotNull<Printer, Brarovo.Data.PrinterDevice>((Brarovo.Data.PrinterDevice)agent) :
        cache.GetServerEntityForIfNotNull<CashRegister, Brarovo.Data.CashRegister>((Brarovo.Data.CashRegister)agent);
    }
  }
}
