/*
 * A serializable entity wrapping a list of product stocks with an id. The private constructor
 * reads Id into the Entity base and Stocks into the property, mirroring GetObjectData.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V9.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStocksList : Entity, IProductStocksList, ISerializable
	{
		public ProductStocksList(Guid id) : base(id) {}

		private ProductStocksList(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Restoring Stocks rebuilds the whole chain of stocks, their products and their
			// batches in one pass through the formatter.
			Stocks = (IReadOnlyList<IProductStock>)info.GetValue("Stocks", typeof(IReadOnlyList<IProductStock>));
		}

		public IReadOnlyList<IProductStock> Stocks { get; internal set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", base.Id);
			info.AddValue("Stocks", Stocks);
		}

		/// <summary>
		/// The explicit IEntity.Id returns the base id.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
