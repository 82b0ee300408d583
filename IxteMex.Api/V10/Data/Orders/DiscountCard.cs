using System;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Discount card entity. It holds references to its discount type and price category, which are
    /// serialized as nested objects.
    /// </summary>
    [Serializable]
    sealed class DiscountCard: IxteMex.Api.Data.Entity, IxteMex.Api.Data.Orders.IDiscountCard
    {
        
        /// <summary>
        /// Constructor for building a card directly; only Id is fixed at construction.
        /// </summary>
        public DiscountCard (Guid id):
            base(id)
        {
        }

        /// <summary>
        /// Gets the name of this discount card owner.
        /// </summary>
        public string OwnerName { get; set; }

        /// <summary>
        /// Gets the type of this discount.
        /// </summary>
        public IxteMex.Api.Data.Orders.IDiscountType DiscountType { get; set; }

        /// <summary>
        /// Gets the price category of this discount.
        /// </summary>
        public IxteMex.Api.Data.Orders.IPriceCategory PriceCategory { get; set; }

        /// <summary>
        /// Gets the number of this discount card (barcode).
        /// </summary>
        public string CardNumber { get; set; }

        #region ISerializable members

        /// <summary>
        /// The nested DiscountType and PriceCategory are read as the IxteMex.Api.Data.Orders
        /// interfaces. The stored objects must implement those, or the cast fails.
        /// </summary>
        DiscountCard( SerializationInfo info, StreamingContext context )
            : base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            // Any of these references can be null after reading if null was written.
            OwnerName = (string)info.GetValue( "OwnerName", typeof(string) );
            DiscountType = (IxteMex.Api.Data.Orders.IDiscountType)info.GetValue( "DiscountType", typeof(IxteMex.Api.Data.Orders.IDiscountType) );
            PriceCategory = (IxteMex.Api.Data.Orders.IPriceCategory)info.GetValue( "PriceCategory", typeof(IxteMex.Api.Data.Orders.IPriceCategory) );
            CardNumber = (string)info.GetValue( "CardNumber", typeof(string) );
        }

        /// <summary>
        /// Writing this card also writes the nested discount type and price category, so they must
        /// be serializable as well.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( info == null )
            {
                throw new ArgumentNullException( "info" );
            }
            // Id is needed on read to rebuild the base entity.
            info.AddValue( "Id", Id );
            info.AddValue( "OwnerName", OwnerName );
            info.AddValue( "DiscountType", DiscountType );
            info.AddValue( "PriceCategory", PriceCategory );
            info.AddValue( "CardNumber", CardNumber );
        }

        #endregion

        #region IEntity Members
        /// <summary>
        /// Explicit IEntity.Id maps to the base entity Id.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
