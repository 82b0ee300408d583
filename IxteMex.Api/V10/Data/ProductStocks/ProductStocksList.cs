/*
 * Wraps a list of product stocks in an Entity with a Guid id and serializes the id and the list.
 * One write therefore carries every stock, each stock's batches and the products they reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V10.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStocksList : IxteMex.Api.Data.Entity, IProductStocksList, ISerializable, IxteMex.Api.Data.Common.IEntity
	{
        public ProductStocksList(System.Guid id) : base(id)
        {
		}
		
		/// <summary>
		/// Only this assembly can replace the list. A null list and an empty list each survive a
		/// round trip as they were written.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.ProductStocks.IProductStock> Stocks
		{
			get;
			internal set;
		}

		/// <summary>
		/// Reads Id first to build the Entity base, then the Stocks list together with its whole
		/// nested graph.
		/// </summary>
		private ProductStocksList(SerializationInfo info, StreamingContext context) : this((System.Guid)info.GetValue("Id", typeof(System.Guid)))
		{
			Stocks = (System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.ProductStocks.IProductStock>)info.GetValue("Stocks", typeof(System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.ProductStocks.IProductStock>));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Id", this.Id);
			info.AddValue("Stocks", this.Stocks);
		}

		/// <summary>
		/// The explicit IEntity.Id returns the same base Id that is written under the Id key.
		/// </summary>
		System.Guid IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
