/*
 * Holds a point-of-sale entity with a Guid id, a name, a main flag, a linked conception and cash
 * register info, and round-trips it through ISerializable. The id is read first into the Entity
 * base constructor. The conception and cash register are stored as whole objects, so whatever
 * types implement them must also be serializable.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class PointOfSale : Api.Data.Entity, IPointOfSale, ISerializable
    {
        /// <summary>
        /// Assigns only the id; every other property stays at its default until set.
        /// </summary>
        public PointOfSale(Guid id) : base(id)
        {
        }

        private PointOfSale(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            IsMain = (bool) info.GetValue("IsMain", typeof(bool));
            // A null conception or cash register is written as null and read back as null, because
            // the cast to an interface accepts null.
            Conception = (IxteMexApiV6::IxteMex.Api.Data.Organization.IConception) info.GetValue("Conception", typeof(IxteMexApiV6::IxteMex.Api.Data.Organization.IConception));
            CashRegister = (IxteMexApiV6::IxteMex.Api.Data.Device.ICashRegisterInfo) info.GetValue("CashRegister", typeof(IxteMexApiV6::IxteMex.Api.Data.Device.ICashRegisterInfo));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsMain", IsMain);
            info.AddValue("Conception", Conception);
            info.AddValue("CashRegister", CashRegister);
        }

        public string Name { get; set; }

        public bool IsMain { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Organization.IConception Conception { get; set; }

        public IxteMexApiV6::IxteMex.Api.Data.Device.ICashRegisterInfo CashRegister { get; set; }
    }
}
