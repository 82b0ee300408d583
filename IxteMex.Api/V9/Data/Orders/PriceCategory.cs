/*
 * Describes a price category as a serializable entity keyed by Guid: its name, code, deleted flag
 * and whether it may be applied manually. The private constructor restores the Id through the
 * Entity base constructor, then the four properties from the keys GetObjectData writes.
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
    internal sealed class PriceCategory : IxteMex.Api.Data.Entity, IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory, ISerializable
    {
        public PriceCategory(Guid id) : base(id)
        {
            // empty
        }

        public string Name { get; set; }
        public bool Deleted { get; set; }
        public string Code { get; set; }
        public bool CanApplyManually { get; set; }

        /// <summary>
        /// Each key read here must match one GetObjectData writes; renaming only one side makes
        /// GetValue throw. A null Name or Code is restored as null.
        /// </summary>
        private PriceCategory( SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) :
            base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
        {
            this.Name = (string)info.GetValue( "Name", typeof( string ) );
            this.Deleted = (bool)info.GetValue( "Deleted", typeof( bool ) );
            this.Code = (string)info.GetValue( "Code", typeof( string ) );
            this.CanApplyManually = (bool)info.GetValue( "CanApplyManually", typeof( bool ) );
        }

        /// <summary>
        /// Only callers with serialization-formatter permission may link to this method, and a null
        /// info is rejected before anything is added.
        /// </summary>
        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
        public void GetObjectData( SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue( "Id", this.Id );
            info.AddValue( "Name", this.Name );
            info.AddValue( "Deleted", this.Deleted );
            info.AddValue( "Code", this.Code );
            info.AddValue( "CanApplyManually", this.CanApplyManually );
        }

        Guid IEntity.Id
        {
            get
            {
                return base.Id;
            }
        }
    }
}
