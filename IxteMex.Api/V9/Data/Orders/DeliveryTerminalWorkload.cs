/*
 * Bundles a terminal's kitchen and courier workload lists with a peak-time flag as a serializable
 * object. The lists can be replaced only from inside this assembly, while the flag is publicly
 * settable. All three values round-trip through GetObjectData and the private constructor under
 * matching keys.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxteMex.Api.V9.Data.Orders
{
    [System.Serializable]
    internal sealed class DeliveryTerminalWorkload : IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload, ISerializable
    {
        public DeliveryTerminalWorkload()
        {
        }

        /// <summary>
        /// The setter is internal, so outside code can read the list but not swap it.
        /// </summary>
        public IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.IKitchenWorkload> KitchenWorkload { get; internal set; }

        public IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.ICourierWorkload> CourierWorkload { get; internal set; }

        public bool IsTimePeak { get; set; }

        private DeliveryTerminalWorkload( SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            // Each list is written as one object, so the concrete list and every element in it
            // must be serializable; a null list is stored as null and restored as null.
            this.KitchenWorkload = (IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.IKitchenWorkload>)info.GetValue( "KitchenWorkload", typeof(IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.IKitchenWorkload>) );
            this.CourierWorkload = (IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.ICourierWorkload>)info.GetValue(  "CourierWorkload", typeof(IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.ICourierWorkload>) );
            this.IsTimePeak = (bool)info.GetValue("IsTimePeak", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            if( info == null )
                throw new System.ArgumentNullException( "info" );

            info.AddValue( "KitchenWorkload", this.KitchenWorkload );
            info.AddValue( "CourierWorkload", this.CourierWorkload );
            info.AddValue("IsTimePeak", this.IsTimePeak);
        }
    }
}
