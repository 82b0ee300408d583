extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class DiscountCard : Entity, IDiscountCard, ISerializable
	{
		public DiscountCard(Guid id) : base(id) {}

		#region IDiscountCard members

		public string OwnerName { get; set; }
		public IDiscountType DiscountType { get; set; }
		public IPriceCategory PriceCategory { get; set; }
		public string CardNumber { get; set; }
		#endregion

		#region ISerializable members

		private DiscountCard(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			OwnerName = (string) info.GetValue("OwnerName", typeof(string));
			DiscountType = (IDiscountType) info.GetValue("DiscountType", typeof(IDiscountType));
			PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof(IPriceCategory));
			CardNumber = (string) info.GetValue("CardNumber", typeof(string));
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand,
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("OwnerName", OwnerName);
			info.AddValue("DiscountType", DiscountType);
			info.AddValue("PriceCategory", PriceCategory);
			info.AddValue("CardNumber", CardNumber);
		}
		#endregion
	}
}
