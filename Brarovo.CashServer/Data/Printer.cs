/*
 * A printer agent device that converts to and from Brarovo.Data.PrinterDevice, carrying id,
 * friendly name, agent id, driver and settings.
 */
using System.Runtime.Serialization;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  [DataContract(Name = "PrinterDTO", Namespace = DataContractNamespace.Messages)]
  public sealed class Printer : PrintingAgentDevice, IRmsAssignable<Brarovo.Data.PrinterDevice>, IRmsCompatible<Brarovo.Data.PrinterDevice>, IPrintingDevice
  {
    public Brarovo.Data.PrinterDevice ConvertTo()
    {
      return new Brarovo.Data.PrinterDevice(Id, new LocalizableValue(FriendlyName), AgentId, base.Driver)
      {
        Settings = base.Settings,
      };
    }

    /// <summary>
    /// Serves the IPrintingDevice contract by returning the same DTO as the public ConvertTo, typed
    /// as the interface.
    /// </summary>
    Brarovo.Data.IPrinterDevice IPrintingDevice.ConvertTo()
    {
      return ConvertTo();
    }

    public void ConvertFrom(Brarovo.Data.PrinterDevice source, IDeserializationContext cache)
    {
      // Only the shared agent-device fields are read; the sealed override in PrintingAgentDevice
      // wraps the driver along the way.
      ReadAgentDeviceFields(source, cache);
    }
    public override string ToString()
    {
      return FriendlyName;
    }
  }
}
