/*
 * Holds a delivery address and its order location; both can be replaced after construction, and
 * the address is disposed with this object.
 */
using System;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.Deliveries
{
    public sealed class DeliveryAddressLocationInfoModel : IDeliveryAddressLocationInfoModel, IDisposable
    {
        public IAddressModel Address { get; private set; }

        public OrderLocation Location { get; private set; }

        public DeliveryAddressLocationInfoModel(IAddressModel address, OrderLocation location)
        {
            Address = address;
            Location = location;
        }

        public void UpdateAddress(IAddressModel address) => Address = address;

        public void UpdateLocation(OrderLocation location) => Location = location;

        /// <summary>
        /// Disposes whichever address is current at that time; an address replaced through
        /// UpdateAddress is not disposed here.
        /// </summary>
        public void Dispose() => Address.Dispose();
    }
}
