/*
 * A serializable batch record holding a cooking time and a decimal amount, written and read under
 * the keys CookingTime and Amount; it has no id.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V9.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductBatch : IProductBatch, ISerializable
	{
		public ProductBatch() {}

		private ProductBatch(SerializationInfo info, StreamingContext context)
		{
			// Both values are non-nullable, so each key has to be present with a value for the
			// casts to unbox.
			CookingTime = (DateTime)info.GetValue("CookingTime", typeof(DateTime));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
		}

		public DateTime CookingTime { get; set; }

		public decimal Amount { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("CookingTime", CookingTime);
			info.AddValue("Amount", Amount);
		}
	}
}
