/*
 * Holds two optional preparation durations as an entity with a Guid id: one for courier delivery
 * orders and one for self-service pickup orders. GetObjectData writes the id and both durations
 * under fixed keys. The private constructor reads the id, hands it to the Entity base constructor,
 * and then restores the durations, with null standing for a duration that is not set.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    sealed class FrontDeliverySettings: IxteMex.Api.Data.Entity, IxteMex.Api.Data.Orders.IFrontDeliverySettings
    {
        public FrontDeliverySettings(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Длительность приготовления заказов на доставку, выполняемых курьером
        /// </summary>
        public TimeSpan? CourierDeliveryDuration { get; set; }

        /// <summary>
        /// Длительность приготовления заказов на самовывоз
        /// </summary>
        public TimeSpan? SelfServiceDeliveryDuration { get; set; }

        #region ISerializable members

        /// <summary>
        /// The id must be read before the body runs because it goes into base(id). A missing "Id"
        /// key fails the whole construction.
        /// </summary>
        FrontDeliverySettings( SerializationInfo info, StreamingContext context )
            : base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            // Cast to TimeSpan?: a stored null gives null, and a stored TimeSpan such as 00:45
            // comes back unchanged.
            CourierDeliveryDuration = (TimeSpan?)info.GetValue( "CourierDeliveryDuration", typeof(TimeSpan?) );
            SelfServiceDeliveryDuration = (TimeSpan?)info.GetValue( "SelfServiceDeliveryDuration", typeof(TimeSpan?) );
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            // The keys written here are exactly the ones the constructor reads; adding a property
            // needs a matching line in both places.
            info.AddValue( "Id", Id );
            info.AddValue( "CourierDeliveryDuration", CourierDeliveryDuration );
            info.AddValue( "SelfServiceDeliveryDuration", SelfServiceDeliveryDuration );
        }

        #endregion

        #region IEntity Members
        /// <summary>
        /// Explicit IEntity.Id returns the Id held by the Entity base.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
