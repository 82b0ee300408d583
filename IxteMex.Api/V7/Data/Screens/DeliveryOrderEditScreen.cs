/*
 * Holds the delivery order shown on an order-editing screen and serializes it under the single key
 * Order.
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
    sealed class DeliveryOrderEditScreen : IDeliveryOrderEditScreen, ISerializable
    {
        /// <summary>
        /// The explicit implementation returns the same IDeliveryOrder object as IOrder for
        /// IScreenWithOrder callers. It compiles only because IDeliveryOrder converts implicitly to
        /// IOrder.
        /// </summary>
        IOrder IScreenWithOrder.Order => Order;

        public DeliveryOrderEditScreen()
        {
        }

        public IDeliveryOrder Order { get; set; }

        private DeliveryOrderEditScreen(SerializationInfo info, StreamingContext context)
        {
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
