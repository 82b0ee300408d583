/*
 * Pairs a courier user with the number of orders that courier is serving, and round-trips both
 * through SerializationInfo under the keys "Courier" and "DeliveriesCount". Courier is stored as
 * the IUser object itself rather than as an id, so whatever object implements IUser has to be
 * serializable for the workload to serialize.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Нагрузка на курьера<br/><br/>
    /// 
    /// Свойства:<br/>
    /// Courier
    /// <see cref="System.Int32">DeliveriesCount</see>
    /// 
    /// </summary>
    [Serializable]
    sealed class CourierWorkload : IxteMex.Api.Data.Orders.ICourierWorkload
    {
        /// <summary>
        /// Курьер
        /// </summary>
        public IxteMex.Api.Data.Security.IUser Courier { get; set; }

        /// <summary>
        /// Количество заказов, обслуживаемых курьером
        /// </summary>
        public Int32 DeliveriesCount { get; set; }


        #region ISerializable members

        public CourierWorkload(){}

        CourierWorkload( SerializationInfo info, StreamingContext context )
        {
            // The stored object is cast to IUser. A stored value of another type throws
            // InvalidCastException, and a null stays null.
            Courier = (IxteMex.Api.Data.Security.IUser)info.GetValue( "Courier", typeof( IxteMex.Api.Data.Security.IUser ) );
            // Unboxing to Int32 requires an integer to have been stored. A default-constructed
            // workload round-trips as 0.
            DeliveriesCount = (Int32)info.GetValue( "DeliveriesCount", typeof( Int32 ) );
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            info.AddValue( "Courier", Courier );
            info.AddValue( "DeliveriesCount", DeliveriesCount );
        }

        #endregion
    }
}
