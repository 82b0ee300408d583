/*
 * Groups the stock of one product: the product, its list of cooked batches and a decimal CookDebt.
 * It is serialized by hand, with the batches written as a nested list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStock : IProductStock, ISerializable
	{
        public ProductStock()
        {
		}
		
		public IxteMex.Api.Data.Assortment.IProduct Product
		{
			get;
			set;
		}
		
		/// <summary>
		/// Only this assembly can replace the list. The class does not derive any total from it, so
		/// a sum over the batch amounts, say 2 + 3.5 = 5.5, is not held here.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.ProductStocks.IProductBatch> Batches
		{
			get;
			internal set;
		}
		
		/// <summary>
		/// Stored as given and never combined with the batch amounts in this class.
		/// </summary>
		public decimal CookDebt
		{
			get;
			set;
		}

		/// <summary>
		/// Each batch is restored through ProductBatch's own serialization constructor when that is
		/// its stored type.
		/// </summary>
		private ProductStock(SerializationInfo info, StreamingContext context)
		{
			Product = (IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Product", typeof(IxteMex.Api.Data.Assortment.IProduct));
			Batches = (System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.ProductStocks.IProductBatch>)info.GetValue("Batches", typeof(System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.ProductStocks.IProductBatch>));
			CookDebt = (decimal)info.GetValue("CookDebt", typeof(decimal));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Product", this.Product);
			info.AddValue("Batches", this.Batches);
			info.AddValue("CookDebt", this.CookDebt);
		}
	}
}
