/*
 * Records, for one cooking place type, a workload figure in minutes and a cook count as a
 * serializable data object. GetObjectData and the private constructor exchange the three values
 * under matching keys.
 */
extern alias IxteMexApiV9;
using System.Runtime.Serialization;

namespace IxteMex.Api.V9.Data.Orders
{
    [System.Serializable]
    internal sealed class KitchenWorkload : IxteMexApiV9::IxteMex.Api.Data.Orders.IKitchenWorkload, ISerializable
    {
        public KitchenWorkload()
        {
        }

        /// <summary>
        /// Stored by reference in GetObjectData, so the assigned cooking place type object must
        /// itself be serializable.
        /// </summary>
        public IxteMexApiV9::IxteMex.Api.Data.Orders.ICookingPlaceType CookingPlaceType { get; set; }

        public int KitchenWorkloadInMinutes { get; set; }

        public int CookCount { get; set; }

        private KitchenWorkload( SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            this.CookingPlaceType = (IxteMexApiV9::IxteMex.Api.Data.Orders.ICookingPlaceType)info.GetValue( "CookingPlaceType", typeof(IxteMexApiV9::IxteMex.Api.Data.Orders.ICookingPlaceType) );
            // Both counts are plain ints with no range check, so zero or negative values
            // round-trip unchanged; for example, 0 cooks is written and read back as 0.
            this.KitchenWorkloadInMinutes = (int)info.GetValue( "KitchenWorkloadInMinutes", typeof(int) );
            this.CookCount = (int)info.GetValue( "CookCount", typeof(int) );
        }

        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            if( info == null )
                throw new System.ArgumentNullException( "info" );

            info.AddValue( "CookingPlaceType", this.CookingPlaceType );
            info.AddValue( "KitchenWorkloadInMinutes", this.KitchenWorkloadInMinutes );
            info.AddValue( "CookCount", this.CookCount );
        }
    }
}
