extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class PriceCategory : Entity, IPriceCategory, ISerializable
	{
		public PriceCategory(Guid id) : base(id) {}

		#region IPriceCategory members

		public string Name  { get; set; }
		public bool Deleted { get; set; }
		public string Code { get; set; }
		public bool CanApplyManually { get; set; }
		#endregion

		#region ISerializable members

		private PriceCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Name = (string) info.GetValue("Name", typeof(string));
			Deleted = (bool) info.GetValue("Deleted", typeof(bool));
			Code = (string) info.GetValue("Code", typeof(string));
			CanApplyManually = (bool) info.GetValue("CanApplyManually", typeof(bool));
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand,
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Deleted", Deleted);
			info.AddValue("Code", Code);
			info.AddValue("CanApplyManually", CanApplyManually);
		}
		#endregion
	}
}
