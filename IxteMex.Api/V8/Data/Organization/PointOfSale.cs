/*
 * Holds a point of sale's name with references to its conception and cash register info, and
 * serializes them through ISerializable, writing and reading each value under a matching string
 * key.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class PointOfSale : IxteMex.Api.Data.Entity, IPointOfSale, ISerializable, IEntity
    {
        public PointOfSale(Guid id) : base(id)
        {
        }

        public string Name { get; set; }
        public IConception Conception { get; set; }

        public ICashRegisterInfo CashRegister { get; set; }

        /// <summary>
        /// Conception and CashRegister are stored as object references, so the formatter writes
        /// those objects into the same graph, and each value read back is cast to its interface,
        /// failing if the stored object does not implement it.
        /// </summary>
        private PointOfSale(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Conception = (IConception)info.GetValue("Conception", typeof(IConception));
            CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Conception", Conception);
            info.AddValue("CashRegister", CashRegister);
        }

        /// <summary>
        /// Exposes the base Entity Id through the explicit IEntity member.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
