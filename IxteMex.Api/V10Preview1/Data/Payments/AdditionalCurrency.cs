/*
 * Describes an additional currency as an Entity, with its ISO name, two short names and a flag for
 * whether it is shown. Serialization writes Id and the four properties under keys matching their
 * names, and the private constructor reads Id first for the base constructor.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Payments
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

	[Serializable]
	internal sealed class AdditionalCurrency: Entity, IAdditionalCurrency
	{
		#region Constructors

		public AdditionalCurrency(Guid id):
			base(id)
		{
		}

		#endregion

		public String IsoName { get; set; }

		/// <summary>
		/// ShortNameForGui and ShortName are independent strings; nothing here derives one from the
		/// other or from IsoName.
		/// </summary>
		public String ShortNameForGui { get; set; }

		public String ShortName { get; set; }

		public Boolean ShowCurrency { get; set; }

		#region ISerializable

		/// <summary>
		/// ShowCurrency is unboxed to Boolean, so its key must hold a value; the three names may
		/// come back null.
		/// </summary>
		private AdditionalCurrency(SerializationInfo info, StreamingContext context):
			base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			IsoName = (String)info.GetValue("IsoName", typeof(String));
			ShortNameForGui = (String)info.GetValue("ShortNameForGui", typeof(String));
			ShortName = (String)info.GetValue("ShortName", typeof(String));
			ShowCurrency = (Boolean)info.GetValue("ShowCurrency", typeof(Boolean));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Id", Id);
			info.AddValue("IsoName", IsoName);
			info.AddValue("ShortNameForGui", ShortNameForGui);
			info.AddValue("ShortName", ShortName);
			info.AddValue("ShowCurrency", ShowCurrency);
		}

		#endregion
	}
}
