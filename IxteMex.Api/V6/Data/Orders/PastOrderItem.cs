/*
 * Records one line of a past order: two sums, amount, price, a main-dish flag, and references to
 * the product and its size. Values round-trip through the formatter by name. GetObjectData writes
 * "Id" and each property, and the private constructor rebuilds the Entity from "Id" before reading
 * the rest. Setters store values as given, and nothing here derives one number from another.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IProduct = IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct;
using IProductSize = IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductSize;

namespace IxteMex.Api.V6.Data.Orders
{
	[Serializable]
    internal sealed class PastOrderItem : Entity, IPastOrderItem, System.Runtime.Serialization.ISerializable
	{
		public PastOrderItem(Guid id) : base(id)
		{
		}

		/// <summary>
		/// The sums, Amount and Price are independent decimals. Setting Amount or Price does not
		/// change either sum.
		/// </summary>
		public decimal SumWithDiscounts { get; set; }

		public decimal SumWithoutDiscounts { get; set; }

		public decimal Amount { get; set; }
		
		public decimal Price { get; set; }
		
		public bool IsMainDish { get; set; }

		/// <summary>
		/// The using aliases at the top bind IProductSize and IProduct to the Assortment types of
		/// the assembly referenced as IxteMexApiV6.
		/// </summary>
		public IProductSize ProductSize { get; set; }

		public IProduct Product { get; set; }

		/// <summary>
		/// A null ProductSize or Product read here means null was written. The objects behind them,
		/// when present, must be serializable for the earlier write to have succeeded.
		/// </summary>
		private PastOrderItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			SumWithDiscounts = (decimal)info.GetValue("SumWithDiscounts", typeof(decimal));
			SumWithoutDiscounts = (decimal)info.GetValue("SumWithoutDiscounts", typeof(decimal));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			IsMainDish = (bool)info.GetValue("IsMainDish", typeof(bool));
			ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
                throw new ArgumentNullException("info");
			// Every property declared in this class is written below, and each key matches a read
			// in the constructor.
			info.AddValue("Id", Id);
			info.AddValue("SumWithDiscounts", SumWithDiscounts);
			info.AddValue("SumWithoutDiscounts", SumWithoutDiscounts);
			info.AddValue("Amount", Amount);
			info.AddValue("Price", Price);
			info.AddValue("IsMainDish", IsMainDish);
			info.AddValue("ProductSize", ProductSize);
			info.AddValue("Product", Product);
		}
	}
}
