/*
 * Holds a product, its list of batches and a decimal CookDebt, serialized under the keys Product,
 * Batches and CookDebt with no Id. The batches list is serialized with the object graph, so each
 * batch goes through its own serialization.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V8.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStock : IProductStock, ISerializable
	{
		public ProductStock()
		{
		}

		public IProduct Product { get; set; }

		/// <summary>
		/// The setter is internal, so only code in this assembly assigns the list; it stays null
		/// until then.
		/// </summary>
		public IReadOnlyList<IProductBatch> Batches { get; internal set; }

		/// <summary>
		/// Stored on its own key; nothing in this class derives it from the batch amounts.
		/// </summary>
		public decimal CookDebt { get; set; }

		// Special deserialization constructor
		private ProductStock(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			// The cast succeeds only if the stored list implements IReadOnlyList of IProductBatch.
			Batches = (IReadOnlyList<IProductBatch>)info.GetValue("Batches", typeof(IReadOnlyList<IProductBatch>));
			CookDebt = (decimal)info.GetValue("CookDebt", typeof(decimal));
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

			info.AddValue("Product", Product);
			info.AddValue("Batches", Batches);
			info.AddValue("CookDebt", CookDebt);
		}
	}
}
