extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V7.Data.ProductStocks
{
	/// <summary>
	/// A cooked batch of a product as V7 plug-ins read it (V8's Data/ProductStocks/ProductBatch in V7's contract):
	/// not an entity, only its cooking time and amount travel.
	/// </summary>
	[Serializable]
	internal sealed class ProductBatch : IProductBatch, ISerializable
	{
		public ProductBatch()
		{
		}

		public DateTime CookingTime { get; set; }

		public decimal Amount { get; set; }

		private ProductBatch(SerializationInfo info, StreamingContext context)
		{
			CookingTime = (DateTime)info.GetValue("CookingTime", typeof(DateTime));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("CookingTime", CookingTime);
			info.AddValue("Amount", Amount);
		}
	}
}
