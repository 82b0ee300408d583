extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class DiscountType : Entity, IDiscountType, ISerializable
	{
		public DiscountType(Guid id) : base(id) {}

		#region IDiscountType members

		public string Name  { get; set; }
		public bool Deleted { get; set; }
		public bool IsActive { get; set; }
		public bool IsAutomatic { get; set; }
		public bool CanApplyManually { get; set; }
		public bool CanApplyByCardNumber { get; set; }
		public bool DiscountByFlexibleSum { get; set; }
		public bool CanApplyByDiscountCard { get;set; }
		public bool CanApplySelectively { get; set; }
		#endregion

		#region ISerializable members

		private DiscountType(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Name = (string) info.GetValue("Name", typeof(string));
			Deleted = (bool) info.GetValue("Deleted", typeof(bool));
			IsActive = (bool) info.GetValue("IsActive", typeof(bool));
			IsAutomatic = (bool) info.GetValue("IsAutomatic", typeof(bool));
			CanApplyManually = (bool) info.GetValue("CanApplyManually", typeof(bool));
			CanApplyByCardNumber = (bool) info.GetValue("CanApplyByCardNumber", typeof(bool));
			DiscountByFlexibleSum = (bool) info.GetValue("DiscountByFlexibleSum", typeof(bool));
			CanApplyByDiscountCard = (bool) info.GetValue("CanApplyByDiscountCard", typeof(bool));
			CanApplySelectively = (bool) info.GetValue("CanApplySelectively", typeof(bool));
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
			info.AddValue("IsActive", IsActive);
			info.AddValue("IsAutomatic", IsAutomatic);
			info.AddValue("CanApplyManually", CanApplyManually);
			info.AddValue("CanApplyByCardNumber", CanApplyByCardNumber);
			info.AddValue("DiscountByFlexibleSum", DiscountByFlexibleSum);
			info.AddValue("CanApplyByDiscountCard", CanApplyByDiscountCard);
			info.AddValue("CanApplySelectively", CanApplySelectively);
		}
		#endregion
	}
}
