/*
 * Holds a point of sale's name, conception and cash register info along with the entity Id, and
 * serializes them by the same name-keyed scheme: GetObjectData stores four values and the private
 * constructor restores them, with Id first through the base constructor.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V7.Data.Organization
{
    [Serializable]
    sealed class PointOfSale : Entity, IPointOfSale, ISerializable
    {
        public PointOfSale(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public IConception Conception { get; set; }

        public ICashRegisterInfo CashRegister { get; set; }

        private PointOfSale(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue(nameof(Id), typeof (Guid)))
        {
            Name = (string) info.GetValue(nameof(Name), typeof (string));
            Conception = (IConception) info.GetValue(nameof(Conception), typeof (IConception));
            CashRegister = (ICashRegisterInfo) info.GetValue(nameof(CashRegister), typeof (ICashRegisterInfo));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            // Conception and CashRegister are written as object references, so the objects behind
            // these interfaces must themselves be serializable or the formatter fails; a null
            // property is stored and read back as null.
            info.AddValue(nameof(Conception), Conception);
            info.AddValue(nameof(CashRegister), CashRegister);
        }

        Guid IEntity.Id => Id;
    }
}
