using IxteMex.Api.V7Preview3.Extensions;
using System;
using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.Devices;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.V7Preview3.Device
{
    /// <summary>
    /// Cash register factory wrapper.
    /// </summary>
    internal sealed class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        private readonly ICashRegisterFactory cashRegisterFactory;

        public CashRegisterFactoryWrapper(ICashRegisterFactory cashRegisterFactory) : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
        }

        /// <summary>
        /// Create a cash register device instance.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="settings">The device settings.</param>
        /// <returns>Device instance. Can't be null.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="settings"/> is null.</exception>
        public ICashRegisterWrapper Create(Guid deviceId, ICashRegisterSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // ConvertToApi must produce a CashRegisterSettings, otherwise this cast throws
            // InvalidCastException.
            var wrapper =
                cashRegisterFactory.Create(deviceId, (CashRegisterSettings)settings.ConvertToApi());

            // The same device id is passed to both the inner factory and the wrapper so the two
            // stay tied to one device.
            return new CashRegisterWrapper(wrapper, deviceId);
        }
    }
}
