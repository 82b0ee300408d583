/*
 * Holds the delivery order for a screen that shows it, typed as IDeliveryOrder and serialized
 * under the key Order, just as the edit screen does.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V7.Data.Screens
{
    [Serializable]
    sealed class UnmodifiableDeliveryOrderScreen : IUnmodifiableDeliveryOrderScreen, ISerializable
    {
        IOrder IScreenWithOrder.Order => Order;

        public UnmodifiableDeliveryOrderScreen()
        {
        }

        public IDeliveryOrder Order { get; set; }

        private UnmodifiableDeliveryOrderScreen(SerializationInfo info, StreamingContext context)
        {
            // The stored object is cast to IDeliveryOrder, so a payload whose Order value is some
            // other kind of IOrder makes this constructor throw.
            Order = (IDeliveryOrder) info.GetValue(nameof(Order), typeof(IDeliveryOrder));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Order), Order);
        }
    }
}
