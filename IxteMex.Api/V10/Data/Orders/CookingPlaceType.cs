/*
 * Describes a cooking place type. It is an entity with a Guid id, a name, and optional cooking
 * times for normal and peak hours. GetObjectData stores the id and the three values under fixed
 * keys. The private constructor restores the id first and passes it to the Entity base
 * constructor, then fills the properties from the same keys.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    sealed class CookingPlaceType: IxteMex.Api.Data.Entity, IxteMex.Api.Data.Orders.ICookingPlaceType
    {
        public CookingPlaceType(Guid id)
            : base(id)
        {
        }
        
        /// <summary>
        /// Наименование типа места приготовления.
        /// </summary>
        public string Name { get; set; }
         
        /// <summary>
        /// Время приготовления блюд в обычное время.
        /// </summary>
        public TimeSpan? CookingTimeNormal { get; set; }
        
        /// <summary>
        /// Время приготовления блюд в часы пик.
        /// </summary>
        public TimeSpan? CookingTimePeak { get; set; }


        #region ISerializable members

        /// <summary>
        /// The "Id" key is read inside the base-constructor call. If it is absent, construction
        /// fails before any property is assigned.
        /// </summary>
        CookingPlaceType( SerializationInfo info, StreamingContext context )
            : base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            Name = (string)info.GetValue( "Name", typeof(string) );
            // Read as TimeSpan?, so a null written by GetObjectData comes back as null, meaning no
            // normal cooking time is set.
            CookingTimeNormal = (TimeSpan?)info.GetValue( "CookingTimeNormal", typeof(TimeSpan?) );
            CookingTimePeak = (TimeSpan?)info.GetValue( "CookingTimePeak", typeof(TimeSpan?) );
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            // Id comes from the Entity base, and the constructor above reads it back as a Guid
            // under this same key.
            info.AddValue( "Id", Id );
            info.AddValue( "Name", Name );
            info.AddValue( "CookingTimeNormal", CookingTimeNormal );
            info.AddValue( "CookingTimePeak", CookingTimePeak );
        }
        #endregion
        #region IEntity Members
        /// <summary>
        /// Explicit IEntity.Id simply returns the Id inherited from Entity.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
