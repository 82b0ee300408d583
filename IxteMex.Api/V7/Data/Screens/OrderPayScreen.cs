/*
 * Holds the order on a payment screen together with how its payment is split, and serializes both
 * under their property names.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V7.Data.Screens
{
    [Serializable]
    sealed class OrderPayScreen : IOrderPayScreen, ISerializable
    {
        public OrderPayScreen()
        {
        }

        public PaymentSplitMode PaymentSplitMode { get; set; }

        public IOrder Order { get; set; }

        private OrderPayScreen(SerializationInfo info, StreamingContext context)
        {
            // PaymentSplitMode is stored as the enum value itself, so it comes back as a
            // PaymentSplitMode. Reads go by key, so they can come in any order relative to the
            // writes.
            PaymentSplitMode = (PaymentSplitMode) info.GetValue(nameof(PaymentSplitMode), typeof (PaymentSplitMode));
            Order = (IOrder) info.GetValue(nameof(Order), typeof (IOrder));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(PaymentSplitMode), PaymentSplitMode);
            info.AddValue(nameof(Order), Order);
        }
    }
}
