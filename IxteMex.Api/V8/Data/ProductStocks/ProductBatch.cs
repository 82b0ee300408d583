/*
 * Records one product batch as a cooking time and a decimal amount, serialized under the keys
 * CookingTime and Amount with no Id.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V8.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductBatch : IProductBatch, ISerializable
	{
		public ProductBatch()
		{
		}

		/// <summary>
		/// A non-nullable DateTime, so an unset time serializes as DateTime.MinValue.
		/// </summary>
		public DateTime CookingTime { get; set; }

		public decimal Amount { get; set; }

		// Special deserialization constructor
		private ProductBatch(SerializationInfo info, StreamingContext context)
		{
			CookingTime = (DateTime)info.GetValue("CookingTime", typeof(DateTime));
			// Read with typeof(decimal), matching the type stored by GetObjectData.
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand,
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
		)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info before any AddValue call.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("CookingTime", CookingTime);
			info.AddValue("Amount", Amount);
		}
	}
}
