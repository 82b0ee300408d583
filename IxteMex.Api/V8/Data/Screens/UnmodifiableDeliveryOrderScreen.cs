/*
 * State for the unmodifiable delivery order screen; it has the same shape and serialization as the
 * edit screen, with one IDeliveryOrder stored under the key Order.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V8.Data.Screens
{
    [Serializable]
    internal sealed class UnmodifiableDeliveryOrderScreen : IUnmodifiableDeliveryOrderScreen, ISerializable
    {
        /// <summary>
        /// Explicit member that hands the IDeliveryOrder to IScreenWithOrder callers as an IOrder.
        /// </summary>
        IOrder IScreenWithOrder.Order
        {
            get { return Order; }
        }

        public UnmodifiableDeliveryOrderScreen()
        {
        }

        public IDeliveryOrder Order { get; set; }

        /// <summary>
        /// Reading fails if the stream has no Order key or its value does not implement
        /// IDeliveryOrder.
        /// </summary>
        private UnmodifiableDeliveryOrderScreen(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            Order = (IDeliveryOrder)info.GetValue("Order", typeof(IDeliveryOrder));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Order", Order);
        }
    }
}
