/*
 * Serializable V5 price category entity with a name, a deleted flag, a code and whether it may be
 * applied manually. GetObjectData writes these with the id under fixed keys. The private
 * constructor reads them back by the same keys and hands the id to the Entity base.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

namespace IxteMex.Api.V5.Data.Orders
{
    [Serializable]
    internal sealed class PriceCategory : Entity, IPriceCategory, ISerializable
    {
        public PriceCategory(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The formatter finds this private constructor by reflection. Name and Code may round-trip
        /// as null, while both flags must be present as booleans.
        /// </summary>
        private PriceCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            Code = (string)info.GetValue("Code", typeof(string));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
        }

        public string Name
        {
            get; set;
        }

        public bool Deleted
        {
            get; set;
        }

        public string Code
        {
            get; set;
        }

        public bool CanApplyManually
        {
            get; set;
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("Code", Code);
            info.AddValue("CanApplyManually", CanApplyManually);
        }
    }
}
