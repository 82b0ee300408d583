/*
 * Describes a price category: an entity with a Guid id, a name, an external code, a deletion mark
 * and a flag for manual application. GetObjectData writes the id and the four values under keys
 * named after the properties. The private constructor reads the id into the Entity base
 * constructor first, then restores the remaining values in the same key names. DiscountCard stores
 * a PriceCategory through IPriceCategory, so instances of this class can be nested inside a
 * serialized card.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    sealed class PriceCategory: IxteMex.Api.Data.Entity, IxteMex.Api.Data.Orders.IPriceCategory
    {
        public PriceCategory (Guid id):
            base(id)
        {
        }

        /// <summary>
        /// Gets the name of this price category.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Индикатор того, что категория помечена на удаление
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Внешний код категории цен
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Определяет, допускается ли применение категории цен вручную.
        /// </summary>
        public bool CanApplyManually { get; set; }

        #region ISerializable members

        /// <summary>
        /// Every key here must have been written by GetObjectData. GetValue throws on a missing
        /// key, and unboxing to bool fails on a null.
        /// </summary>
        PriceCategory( SerializationInfo info, StreamingContext context )
            : base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            Name = (string)info.GetValue( "Name", typeof(string) );
            Deleted = (bool)info.GetValue( "Deleted", typeof(bool) );
            // Code is the external code and is separate from the Guid id: two categories can
            // differ in id while sharing or lacking a code.
            Code = (string)info.GetValue( "Code", typeof(string) );
            CanApplyManually = (bool)info.GetValue( "CanApplyManually", typeof(bool) );
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            // Id is written first only by convention; lookups go by key, so the order of these
            // AddValue calls does not matter.
            info.AddValue( "Id", Id );
            info.AddValue( "Name", Name );
            info.AddValue( "Deleted", Deleted );
            info.AddValue( "Code", Code );
            info.AddValue( "CanApplyManually", CanApplyManually );
        }

        #endregion

        #region IEntity Members
        /// <summary>
        /// Explicit IEntity.Id returns the Id from the Entity base.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
