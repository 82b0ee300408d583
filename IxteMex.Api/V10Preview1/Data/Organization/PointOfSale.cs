/*
 * Represents a point of sale entity that links a name to a conception and to cash register info,
 * plus a default flag. Serialization stores the Id for the Entity base and each property under its
 * own name, and the private constructor reads them back by key.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class PointOfSale : Entity, IPointOfSale
    {
        public PointOfSale(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// The conception is held by interface, so any IConception implementation can be assigned.
        /// The object itself, not an id, is written into the serialized graph.
        /// </summary>
        public IConception Conception { get; set; }

        public ICashRegisterInfo CashRegister { get; set; }

        public bool IsDefault { get; set; }

        #region Serialization

        private PointOfSale(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            // Casting the read value to the interface fails with InvalidCastException if the
            // stored object does not implement it. A stored null stays null.
            Conception = (IConception) info.GetValue("Conception", typeof (IConception));
            CashRegister = (ICashRegisterInfo) info.GetValue("CashRegister", typeof (ICashRegisterInfo));
            IsDefault = (bool) info.GetValue("IsDefault", typeof (bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Conception", Conception);
            info.AddValue("CashRegister", CashRegister);
            info.AddValue("IsDefault", IsDefault);
        }

        #endregion
    }
}
