/*
 * Wraps a list of product stock entries under a Guid id from the Entity base. The list starts
 * empty and is replaced only when the private constructor restores it. Serialization writes just
 * the id and the list, and the id is read first so it can reach the base constructor.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxteMex.Api.V4.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStocksList : IxteMex.Api.Data.Entity, IProductStocksList, ISerializable
	{
		public ProductStocksList(Guid id)
			: base(id)
		{
			Stocks = new List<IProductStock>();
		}

		// IProductStocksList

		public List<IProductStock> Stocks { get; private set; }

		// ISerializable

		private ProductStocksList(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// A stored null list comes back as null, not as the empty list the public constructor
			// makes.
			Stocks = (List<IProductStock>)info.GetValue("Stocks", typeof(List<IProductStock>));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Stocks", Stocks);
		}
	}
}
