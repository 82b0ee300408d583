/*
 * Models a point of sale as an Entity with a name, a conception, a cash register and a default
 * flag, and serializes it by key. The conception and cash register are interface-typed, so what is
 * written is whatever object the property holds at that moment, and the reader casts it back to
 * the interface.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class PointOfSale : Entity, IPointOfSale, ISerializable
	{
		#region Public properties

		public string Name { get; set; }

		public IConception Conception { get; set; }

		public ICashRegisterInfo CashRegister { get; set; }

		public bool IsDefault { get; set; }

		#endregion

		#region Constructors

		public PointOfSale(Guid id)
			: base(id)
		{ }

		#endregion

		#region ISerializable implementation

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

		/// <summary>
		/// Id is read inside the base initializer because Entity takes it only through its
		/// constructor.
		/// </summary>
		private PointOfSale(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Conception = (IConception)info.GetValue("Conception", typeof(IConception));
			CashRegister = (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
			// IsDefault is unboxed, so a null stored under this key throws rather than reading as
			// false.
			IsDefault = (bool)info.GetValue("IsDefault", typeof(bool));
		}

		#endregion
	}
}
