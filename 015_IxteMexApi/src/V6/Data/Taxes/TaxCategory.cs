/*
 * Represents a tax category, with a name and a VAT percentage, as a Guid-keyed entity. It is
 * serialized by hand through ISerializable, with the keys Id, Name and VatPercent shared between
 * GetObjectData and the private constructor.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V6.Data.Taxes
{
	[Serializable]
	internal sealed class TaxCategory : Entity, ITaxCategory, ISerializable
	{
		public TaxCategory(Guid id) : base(id)
		{}

		public string Name { get; set; }
		
		public decimal VatPercent { get; set; }

		#region Serialization
		private TaxCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string) info.GetValue("Name", typeof (string));
			// Kept as decimal, so a value such as 10.5 round-trips exactly with no binary
			// floating-point rounding.
			VatPercent = (decimal) info.GetValue("VatPercent", typeof (decimal));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException(nameof(info));

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("VatPercent", VatPercent);
		}
		#endregion
	}
}
