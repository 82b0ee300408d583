/*
 * An entity naming a point of sale and linking it to a conception and a cash register.
 * Serialization writes Id, Name and IsDefault together with the two linked objects. The referenced
 * conception and cash register are therefore serialized into the same graph rather than stored as
 * ids.
 */
extern alias IxteMexApiV9;
using System;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V9.Data.Organization
{
    [Serializable]
	internal sealed class PointOfSale : Entity, IPointOfSale, ISerializable, IEntity
    {
		public PointOfSale(Guid id) : base(id) {}

	    public string Name { get; set; }

	    public IConception Conception { get; set; }

	    public ICashRegisterInfo CashRegister { get; set; }

	    public bool IsDefault { get; set; }

        #region Serialization

        private PointOfSale(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			// The interface-typed values come back as the concrete objects that were written, and
			// a null is restored as null.
			Conception = (IConception)info.GetValue("Conception", typeof(IConception));
            CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
		    // GetBoolean throws SerializationException when the stream has no IsDefault entry.
		    IsDefault = info.GetBoolean("IsDefault");
		}

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Conception", Conception);
            info.AddValue("CashRegister", CashRegister);
            info.AddValue("IsDefault", IsDefault);
        }

        #endregion

		Guid IEntity.Id => Id;
    }
}
