using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Нагрузка на место приготовления заказа на доставку в ресторане<br/><br/>
    /// 
    /// Свойства:<br/>
    /// CookingPlaceType
    /// <see cref="System.Int32">KitchenWorkloadInMinutes</see>
    /// <see cref="System.Int32">CookCount</see>
    /// 
    /// </summary>
    [Serializable]
    sealed class KitchenWorkload : IxteMex.Api.Data.Orders.IKitchenWorkload
    {
        /// <summary>
        /// Место приготовления заказа на доставку
        /// </summary>
        public IxteMex.Api.Data.Orders.ICookingPlaceType CookingPlaceType { get; set; }

        /// <summary>
        /// Нагрузка на место приготовления заказа на доставку
        /// </summary>
        public Int32 KitchenWorkloadInMinutes { get; set; }

        /// <summary>
        /// Количество поваров, обслуживающих данный участок кухни
        /// </summary>
        public Int32 CookCount { get; set; }


        #region ISerializable members

        /// <summary>
        /// Needed alongside the serialization constructor so the host can build an instance and set
        /// its properties.
        /// </summary>
        public KitchenWorkload(){}

        /// <summary>
        /// CookingPlaceType is restored through its own serialization, so it must stay
        /// serializable.
        /// </summary>
        KitchenWorkload( SerializationInfo info, StreamingContext context )
        {
            // If the stored value is null, the cast yields null, so CookingPlaceType can be null
            // after a round trip.
            CookingPlaceType = (IxteMex.Api.Data.Orders.ICookingPlaceType)info.GetValue( "CookingPlaceType", typeof( IxteMex.Api.Data.Orders.ICookingPlaceType ) );
            KitchenWorkloadInMinutes = (Int32)info.GetValue( "KitchenWorkloadInMinutes", typeof( Int32 ) );
            CookCount = (Int32)info.GetValue( "CookCount", typeof( Int32 ) );
        }

        /// <summary>
        /// Int32 values are boxed on write and unboxed here, so the stored type must stay Int32.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            info.AddValue( "CookingPlaceType", CookingPlaceType );
            info.AddValue( "KitchenWorkloadInMinutes", KitchenWorkloadInMinutes );
            info.AddValue( "CookCount", CookCount );
        }

        #endregion
    }
}
