/*
 * Screen state for paying an order, holding the order and the payment split mode and serializing
 * both under the keys PaymentSplitMode and Order.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V8.Data.Screens
{
    [Serializable]
    internal sealed class OrderPayScreen : IOrderPayScreen, ISerializable
    {
        public OrderPayScreen()
        {
        }

        public PaymentSplitMode PaymentSplitMode { get; set; }
        /// <summary>
        /// Typed as the general IOrder rather than IDeliveryOrder, so no explicit member is needed
        /// to widen it and any IOrder can be assigned.
        /// </summary>
        public IOrder Order { get; set; }

        private OrderPayScreen(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // PaymentSplitMode is an enum; GetValue converts the stored value back to that enum
            // type before the cast.
            PaymentSplitMode = (PaymentSplitMode)info.GetValue("PaymentSplitMode", typeof(PaymentSplitMode));
            Order = (IOrder)info.GetValue("Order", typeof(IOrder));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // A null info is rejected up front, before any AddValue call could fail on it.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("PaymentSplitMode", PaymentSplitMode);
            info.AddValue("Order", Order);
        }
    }
}
