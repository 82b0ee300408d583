/*
 * Screen state for editing a delivery order: it holds one IDeliveryOrder and serializes it under
 * the single key Order.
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
    internal sealed class DeliveryOrderEditScreen : IDeliveryOrderEditScreen, ISerializable
    {
        /// <summary>
        /// Explicit IScreenWithOrder member: callers using that interface get the same object as
        /// IOrder, while code using this class sees the narrower IDeliveryOrder type.
        /// </summary>
        IOrder IScreenWithOrder.Order
        {
            get { return Order; }
        }

        public DeliveryOrderEditScreen()
        {
        }

        public IDeliveryOrder Order { get; set; }

        private DeliveryOrderEditScreen(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The cast requires the stored object to implement IDeliveryOrder, not only IOrder.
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
