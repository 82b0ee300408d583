/*
 * Holds stock data for one product: the product, a list of batches that starts empty and a decimal
 * CookDebt, with no id of its own. GetObjectData writes the three values by key, and the private
 * constructor reads them back for the formatter.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks;
using System;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxteMex.Api.V4.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStock : IProductStock, ISerializable
	{
		public ProductStock()
		{
			Batches = new List<IProductBatch>();
		}

		// IProductStock

		public IProduct Product { get; set; }

		public List<IProductBatch> Batches { get; private set; }

		/// <summary>
		/// Stored as given; nothing here computes it from Batches or limits its sign.
		/// </summary>
		public decimal CookDebt { get; set; }

		// ISerializable

		private ProductStock(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			Batches = (List<IProductBatch>)info.GetValue("Batches", typeof(List<IProductBatch>));
			CookDebt = (decimal)info.GetValue("CookDebt", typeof(decimal));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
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
