/*
 * Keeps the optional courier and self-service delivery durations for an entity identified by a
 * Guid, in a serializable form. Both durations round-trip as nullable TimeSpan values under fixed
 * keys. The Id is written out and read back through the Entity base constructor.
 */
extern alias IxteMexApiV9;
#region Using directives

using System;

using IxteMexApiV9::IxteMex.Api.Data.Common;


using IxteMex.Api.Common;

#endregion

namespace IxteMex.Api.V9.Data.Orders
{
    [System.Serializable]
    internal sealed class FrontDeliverySettings : IxteMex.Api.Data.Entity, IxteMexApiV9::IxteMex.Api.Data.Orders.IFrontDeliverySettings, System.Runtime.Serialization.ISerializable
    {
        public FrontDeliverySettings( System.Guid id ) :
            base( id )
        {
        }

        public TimeSpan? CourierDeliveryDuration
        {
            get;
            set;
        }

        public TimeSpan? SelfServiceDeliveryDuration
        {
            get;
            set;
        }

        private FrontDeliverySettings( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) :
            base( (System.Guid)info.GetValue( "Id", typeof( System.Guid ) ) )
        {
            // A null duration is stored as null and comes back as null, because unboxing null to
            // TimeSpan? yields no value. A set duration such as 30 minutes is boxed as a TimeSpan
            // and unboxes back to 30 minutes.
            this.CourierDeliveryDuration = (TimeSpan?)info.GetValue( "CourierDeliveryDuration", typeof( TimeSpan? ) );
            this.SelfServiceDeliveryDuration = (TimeSpan?)info.GetValue( "SelfServiceDeliveryDuration", typeof( TimeSpan? ) );
        }

        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            if( info == null )
            {
                throw new System.ArgumentNullException( "info" );
            }

            info.AddValue( "Id", this.Id );
            info.AddValue( "CourierDeliveryDuration", this.CourierDeliveryDuration );
            info.AddValue( "SelfServiceDeliveryDuration", this.SelfServiceDeliveryDuration );
        }

        /// <summary>
        /// Forwards to the base Entity's Id.
        /// </summary>
        System.Guid IEntity.Id
        {
            get
            {
                return base.Id;
            }
        }
    }
}
