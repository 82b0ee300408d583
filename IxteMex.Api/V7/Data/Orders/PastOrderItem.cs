/*
 * Holds one line of a past order: its sums with and without discounts, amount, price, whether it
 * is a main dish, and its product and size. GetObjectData writes every property under a key, and
 * the private constructor restores them by the same keys, passing the Id to the Entity base first.
 * The class does not compute the sums from Price and Amount; whatever values were set are saved as
 * they are.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
    [Serializable]
	sealed class PastOrderItem : Entity, IPastOrderItem
	{
		public PastOrderItem(Guid id) : base(id)
		{
		}

		public decimal SumWithDiscounts
		{
			get; set;
		}

		public decimal SumWithoutDiscounts
		{
			get; set;
		}

		public decimal Amount
		{
			get; set;
		}

		public decimal Price
		{
			get; set;
		}

		public bool IsMainDish
		{
			get; set;
		}

		public IProductSize ProductSize
		{
			get; set;
		}

		public IProduct Product
		{
			get; set;
		}

		Guid IEntity.Id => Id;

		#region Serialization/Deserialization stuff

		/// <summary>
		/// The decimal and bool values are unboxed directly, so each of those keys must hold a
		/// value; ProductSize and Product may come back null.
		/// </summary>
		private PastOrderItem(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
            this.SumWithDiscounts = (decimal)info.GetValue("SumWithDiscounts", typeof(decimal));
			this.SumWithoutDiscounts = (decimal)info.GetValue("SumWithoutDiscounts", typeof(decimal));
			this.Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			this.Price = (decimal)info.GetValue("Price", typeof(decimal));
			this.IsMainDish = (bool)info.GetValue("IsMainDish", typeof(bool));
			this.ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This check makes a null bag fail with ArgumentNullException before any value is
			// added.
			if (info == null)
				throw new ArgumentNullException("info");

			// Keys must match the reads exactly, since GetValue looks values up by name and throws
			// SerializationException when one is absent.
			info.AddValue("Id", Id);
			info.AddValue("SumWithDiscounts", this.SumWithDiscounts);
            info.AddValue("SumWithoutDiscounts", this.SumWithoutDiscounts);
			info.AddValue("Amount", this.Amount);
			info.AddValue("Price", this.Price);
			info.AddValue("IsMainDish", this.IsMainDish);
			info.AddValue("ProductSize", this.ProductSize);
			info.AddValue("Product", this.Product);
		}

        #endregion
    }
}
