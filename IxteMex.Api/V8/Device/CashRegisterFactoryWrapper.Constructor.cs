extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Extensions;

namespace IxteMex.Api.V8.Device
{
  /// <summary>
  /// API фабрики оборудования.
  /// </summary>
  internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
  {
    private readonly IRemotableCashRegisterFactory cashRegisterFactory;

    /// <summary>
    /// The same factory goes to the base class for shared device calls and is kept here for the
    /// typed Create.
    /// </summary>
    public CashRegisterFactoryWrapper(RemotableCashRegisterFactory cashRegisterFactory) : base(cashRegisterFactory)
    {
      this.cashRegisterFactory = cashRegisterFactory;
    }

#if OLDER_SETTINGS_API // another version of Create (by the server's cash register settings) that no interface names and nothing calls; the built one is in CashRegisterFactoryWrapper.cs
    public ICashRegisterWrapper Create(Guid deviceId, ICashRegisterSettings settings)
    {
      if (settings == null)
      {
        throw new ArgumentNullException(nameof(settings));
      }

      // The cast assumes ConvertToApi returns CashRegisterSettings for cash register settings; any
      // other result throws InvalidCastException.
      var genericSettings = (CashRegisterSettings)settings.ConvertToApi();
      var genericWrapper = cashRegisterFactory.Create(deviceId, genericSettings);
      // The device id is passed again so the wrapper keeps the id it was created with.
      return new CashRegisterWrapper(genericWrapper, deviceId);
    }
#endif
  }
}
