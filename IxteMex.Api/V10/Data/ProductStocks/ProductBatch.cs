/*
 * Records one cooked batch of a product as its cooking time and amount, serialized under the keys
 * CookingTime and Amount.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductBatch : IProductBatch, ISerializable
	{
        public ProductBatch()
        {
		}
		
		/// <summary>
		/// A non-nullable DateTime, so a batch whose time was never set carries DateTime.MinValue
		/// rather than null.
		/// </summary>
		public System.DateTime CookingTime
		{
			get;
			set;
		}
		
		public decimal Amount
		{
			get;
			set;
		}

		/// <summary>
		/// Reads both keys back, and a missing one makes GetValue throw SerializationException.
		/// </summary>
		private ProductBatch(SerializationInfo info, StreamingContext context)
		{
			CookingTime = (System.DateTime)info.GetValue("CookingTime", typeof(System.DateTime));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("CookingTime", this.CookingTime);
			info.AddValue("Amount", this.Amount);
		}
	}
}
