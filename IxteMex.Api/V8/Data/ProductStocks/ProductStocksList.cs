/*
 * Wraps a list of product stocks under an Entity Id, so the whole collection serializes as just
 * two keys, Id and Stocks. The private constructor passes Id to the Entity base, and each stock in
 * the list is serialized with the graph.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V8.Data.ProductStocks
{
	[Serializable]
	internal sealed class ProductStocksList : Entity, IProductStocksList, ISerializable
	{
		public ProductStocksList(Guid id)
			: base(id)
		{
		}

		/// <summary>
		/// The setter is internal, so only code in this assembly assigns the list; it stays null
		/// until then.
		/// </summary>
		public IReadOnlyList<IProductStock> Stocks { get; internal set; }

		// Special deserialization constructor
		private ProductStocksList(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The cast succeeds only if the stored list implements IReadOnlyList of IProductStock.
			Stocks = (IReadOnlyList<IProductStock>)info.GetValue("Stocks", typeof(IReadOnlyList<IProductStock>));
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand,
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
		)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("Stocks", Stocks);
		}

		#region IEntity Members
		/// <summary>
		/// Forwards to the inherited Id for callers that hold the object as IEntity.
		/// </summary>
		Guid IEntity.Id
		{
			get { return Id; }
		}
		#endregion
	}
}
