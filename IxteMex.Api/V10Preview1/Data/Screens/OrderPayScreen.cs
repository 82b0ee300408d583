/*
 * A serializable screen object holding an order and a payment split mode. GetObjectData writes
 * both under the keys "PaymentSplitMode" and "Order", and the private constructor reads them back
 * by name.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview1.Data.Screens
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class OrderPayScreen : IOrderPayScreen, ISerializable
    {
        /// <summary>
        /// Order stays null and PaymentSplitMode holds the enum's default value until set.
        /// </summary>
        public OrderPayScreen()
        {
        }


        /// <inheritdoc/>
        public PaymentSplitMode PaymentSplitMode { get; set; }

        // deserialization constructor
        private OrderPayScreen(SerializationInfo info, StreamingContext context)
        {
            PaymentSplitMode = (PaymentSplitMode)info.GetValue("PaymentSplitMode", typeof(PaymentSplitMode));
            // Values are looked up by key, so the read order need not match the write order in
            // GetObjectData; both keys must be present or GetValue throws SerializationException.
            Order = (IOrder)info.GetValue("Order", typeof(IOrder));
        }

        /// <inheritdoc/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("PaymentSplitMode", PaymentSplitMode);
            info.AddValue("Order", Order);
        }

        /// <inheritdoc/>
        public IOrder Order { get; set; }
    }
}
