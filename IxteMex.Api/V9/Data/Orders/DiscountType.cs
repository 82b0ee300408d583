/*
 * Describes a discount type as a serializable entity keyed by Guid: a name plus nine flags
 * covering deletion, activity and the ways the type may be applied. GetObjectData writes the Id
 * and all ten properties under keys matching their names. The private constructor reads them back,
 * passing the Id to the Entity base constructor. Adding a property means adding it on both sides
 * under the same key.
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
    internal sealed class DiscountType : IxteMex.Api.Data.Entity, IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType, ISerializable
    {
        public DiscountType(Guid id) : base(id)
        {
            // empty
        }

        public string Name { get; set; }
        /// <summary>
        /// Deleted and IsActive are independent flags; nothing here ties one to the other.
        /// </summary>
        public bool Deleted { get; set; }
        public bool IsActive { get; set; }
        public bool IsAutomatic { get; set; }
        public bool CanApplyManually { get; set; }
        public bool CanApplyByCardNumber { get; set; }
        public bool DiscountByFlexibleSum { get; set; }
        public bool CanApplyByDiscountCard { get; set; }
        public bool CanApplySelectively { get; set; }
        public bool IsCardLoyalty { get; set; }


        /// <summary>
        /// Every flag is read with an unboxing cast to bool. A stream lacking any of these keys
        /// therefore makes GetValue throw rather than leaving the flag false.
        /// </summary>
        private DiscountType(SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) :
            base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            Name = (string)info.GetValue( "Name", typeof( string ) );
            Deleted = (bool)info.GetValue( "Deleted", typeof( bool ) );
            IsActive = (bool)info.GetValue( "IsActive", typeof( bool ) );
            IsAutomatic = (bool)info.GetValue( "IsAutomatic", typeof( bool ) );
            CanApplyManually = (bool)info.GetValue( "CanApplyManually", typeof( bool ) );
            CanApplyByCardNumber = (bool)info.GetValue( "CanApplyByCardNumber", typeof( bool ) );
            DiscountByFlexibleSum = (bool)info.GetValue( "DiscountByFlexibleSum", typeof( bool ) );
            CanApplyByDiscountCard = (bool)info.GetValue( "CanApplyByDiscountCard", typeof( bool ) );
            CanApplySelectively = (bool)info.GetValue( "CanApplySelectively", typeof( bool ) );
	        IsCardLoyalty = (bool)info.GetValue( "IsCardLoyalty", typeof( bool ) );
        }

        /// <summary>
        /// LinkDemand restricts direct callers to code with serialization-formatter permission, and
        /// the null check rejects a missing info before anything is added.
        /// </summary>
        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue( "Id", this.Id );
            info.AddValue( "Name", this.Name );
            info.AddValue( "Deleted", this.Deleted );
            info.AddValue( "IsActive", this.IsActive );
            info.AddValue( "IsAutomatic", this.IsAutomatic );
            info.AddValue( "CanApplyManually", this.CanApplyManually );
            info.AddValue( "CanApplyByCardNumber", this.CanApplyByCardNumber );
            info.AddValue( "DiscountByFlexibleSum", this.DiscountByFlexibleSum );
            info.AddValue( "CanApplyByDiscountCard", this.CanApplyByDiscountCard );
            info.AddValue( "CanApplySelectively", this.CanApplySelectively );
            info.AddValue( "IsCardLoyalty", this.IsCardLoyalty );
        }

        /// <summary>
        /// Forwards to Entity's Id so the interface and the base type agree on the identifier.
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
