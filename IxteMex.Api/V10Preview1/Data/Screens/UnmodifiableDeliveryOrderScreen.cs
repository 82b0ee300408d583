/*
 * A serializable screen object wrapping one delivery order. The public Order is typed as
 * IDeliveryOrder and the explicit IScreenWithOrder.Order returns the same instance as IOrder;
 * serialization round-trips it under the key "Order".
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview1.Data.Screens
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class UnmodifiableDeliveryOrderScreen : IUnmodifiableDeliveryOrderScreen, ISerializable
    {
        #region Implemented interfaces

        /// <inheritdoc/>
        IOrder IScreenWithOrder.Order { get { return Order; } }

        #endregion

        // actual properties

        /// <inheritdoc/>
        public IDeliveryOrder Order { get; set; }


        /// <summary>
        /// Order is null after this constructor, and that null survives a serialization round trip.
        /// </summary>
        public UnmodifiableDeliveryOrderScreen()
        {
        }


        // deserialization constructor
        private UnmodifiableDeliveryOrderScreen(SerializationInfo info, StreamingContext context)
        {
            // Reads the key written by GetObjectData; renaming it on one side only makes this call
            // throw SerializationException.
            Order = (IDeliveryOrder)info.GetValue("Order", typeof(IDeliveryOrder));
        }

        /// <inheritdoc/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Order", Order);
        }
    }
}
