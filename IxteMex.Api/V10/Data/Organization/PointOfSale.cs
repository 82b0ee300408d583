/*
 * Point-of-sale entity that ties a name, a conception and cash-register info to a Guid held by the
 * Entity base, and flags whether it is the default. Hand-written serialization writes the Id
 * first, and the private constructor hands that Id to the base.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Organization;


namespace IxteMex.Api.V10.Data.Organization
{
    using Entity = IxteMex.Api.Data.Entity;

    [Serializable]
	sealed class PointOfSale : Entity, IPointOfSale
	{
		public PointOfSale(Guid id)
			: base(id)
		{
		}

		public string Name { get; set; }
		public IConception Conception { get; set; }
		public ICashRegisterInfo CashRegister { get; set; }
		public bool IsDefault { get; set; }

		#region Serialization

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			// Conception and CashRegister are written as object references, so the formatter
			// serializes whatever concrete objects they hold. A null in either is stored and read
			// back as null.
			info.AddValue("Conception", Conception);
			info.AddValue("CashRegister", CashRegister);
			info.AddValue("IsDefault", IsDefault);
		}

		private PointOfSale(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Conception = (IConception)info.GetValue("Conception", typeof(IConception));
			CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
			IsDefault = (bool)info.GetValue("IsDefault", typeof(bool));
		}

		#endregion
	}
}
