/*
 * A serializable stock entry for one product: the product, its list of batches and a decimal cook
 * debt. These are saved and restored under three matching keys, with no id of its own.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V9.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStock : IProductStock, ISerializable
	{
		public ProductStock() {}

		private ProductStock(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			// The batch list is written as one object, so each batch in it is serialized along
			// with the stock and must be serializable; only this assembly can replace the list.
			Batches = (IReadOnlyList<IProductBatch>)info.GetValue("Batches", typeof(IReadOnlyList<IProductBatch>));
			CookDebt = (decimal)info.GetValue("CookDebt", typeof(decimal));
		}

		public IProduct Product { get; set; }

		public IReadOnlyList<IProductBatch> Batches { get; internal set; }

		public decimal CookDebt { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Product", Product);
			info.AddValue("Batches", Batches);
			info.AddValue("CookDebt", CookDebt);
		}
	}
}
