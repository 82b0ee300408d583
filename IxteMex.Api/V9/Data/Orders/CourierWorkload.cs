/*
 * Holds a courier and that courier's delivery count as a serializable data object that writes and
 * reads both values under matching keys.
 */
extern alias IxteMexApiV9;
using System.Runtime.Serialization;

namespace IxteMex.Api.V9.Data.Orders
{
    [System.Serializable]
    internal sealed class CourierWorkload : IxteMexApiV9::IxteMex.Api.Data.Orders.ICourierWorkload, ISerializable
    {
        public CourierWorkload()
        {
        }

        public IxteMexApiV9::IxteMex.Api.Data.Security.IUser Courier { get; set; }

        public int DeliveriesCount { get; set; }

        private CourierWorkload( SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            // Courier is stored as an object reference, so whatever user object is assigned is
            // serialized as part of the graph and must itself be serializable.
            this.Courier = (IxteMexApiV9::IxteMex.Api.Data.Security.IUser)info.GetValue( "Courier", typeof(IxteMexApiV9::IxteMex.Api.Data.Security.IUser) );
            this.DeliveriesCount = (int)info.GetValue( "DeliveriesCount", typeof(int) );
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold serialization-formatter permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            if( info == null )
                throw new System.ArgumentNullException( "info" );

            info.AddValue( "Courier", this.Courier );
            info.AddValue( "DeliveriesCount", this.DeliveriesCount );
        }
    }
}
