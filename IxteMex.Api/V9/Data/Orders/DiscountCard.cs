/*
 * Represents a discount card with its owner, number, discount type and price category as a
 * serializable entity identified by a Guid. GetObjectData writes the Id and the four properties.
 * The private constructor reads the Id first so it can pass it to the base Entity constructor,
 * then restores the rest.
 */
extern alias IxteMexApiV9;
#region Using directives

using System;

using IxteMexApiV9::IxteMex.Api.Data.Common;

using System;
using System.Runtime.Serialization;
using IxteMex.Api.Common;
#endregion

namespace IxteMex.Api.V9.Data.Orders
{
    [System.Serializable]
    internal sealed class DiscountCard : IxteMex.Api.Data.Entity, IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard, ISerializable
    {
        public DiscountCard(Guid id) : base(id)
        {
            // empty
        }

        public string OwnerName { get; set; }
        public IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType DiscountType { get; set; }
        public IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory PriceCategory { get; set; }
        public string CardNumber { get; set; }

        /// <summary>
        /// The Id must be read inside the base-constructor call because Entity receives it only
        /// through its constructor. The "Id" key must stay in step with GetObjectData.
        /// </summary>
        private DiscountCard(SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) :
            base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            OwnerName = (string)info.GetValue( "OwnerName", typeof( string ) );
            // DiscountType and PriceCategory are nested objects restored as part of the same
            // graph, so their own serialization must succeed for the card to deserialize.
            DiscountType = (IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType)info.GetValue("DiscountType", typeof(IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType));
            PriceCategory = (IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory)info.GetValue("PriceCategory", typeof(IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory));
            CardNumber = (string)info.GetValue( "CardNumber", typeof( string ) );
        }

        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue( "Id", this.Id );
            info.AddValue("OwnerName", this.OwnerName);
            info.AddValue("DiscountType", this.DiscountType);
            info.AddValue("PriceCategory", this.PriceCategory);
            info.AddValue("CardNumber", this.CardNumber);
        }

        /// <summary>
        /// The explicit IEntity.Id forwards to the base Entity's Id, so both views of the card
        /// report the same identifier.
        /// </summary>
        Guid IEntity.Id
        {
            get
            {
                return base.Id;
            }
        }
    }
}
