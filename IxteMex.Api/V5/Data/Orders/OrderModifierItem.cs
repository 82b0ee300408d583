/*
 * Records one modifier applied within an order: product and group, amount, price with its preset
 * flag, cost, resulting sum, optional tax percent, deletion state, and whether its amount follows
 * the parent's. As an Entity it is identified by a Guid. GetObjectData writes that Guid under Id,
 * and the private constructor hands it to the base class first. The other eleven properties follow
 * as named entries.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMex.Api.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
	[UsedImplicitly]
	[Serializable]
	internal sealed class OrderModifierItem : Entity, IOrderModifierItem, ISerializable
	{
		public OrderModifierItem(Guid id) : base(id) {}

		public IProduct Product { get; set; }
		public IProductGroup ProductGroup { get; set; }
		public decimal Amount { get; set; }
		public decimal Price { get; set; }
		public bool PricePredefined { get; set; }
		public decimal Cost { get; set; }
		/// <summary>
		/// ResultSum is kept as its own value, and nothing in this class derives it from Amount and
		/// Price. A deserialized item therefore keeps whatever sum was written.
		/// </summary>
		public decimal ResultSum { get; set; }
		public decimal? TaxPercent { get; set; }
		public bool Deleted { get; set; }
		public IDeletionMethod DeletionMethod { get; set; }
		public bool AmountIndependentOfParentAmount { get; set; }

		/// <summary>
		/// The decimal entries and the nullable TaxPercent are unboxed with exact types. An entry
		/// written as a different numeric type would make its cast throw.
		/// </summary>
		private OrderModifierItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			PricePredefined = (bool)info.GetValue("PricePredefined", typeof(bool));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Checking info before writing means a null bag fails with ArgumentNullException
			// instead of a NullReferenceException on the first AddValue.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("ProductGroup", ProductGroup);
			info.AddValue("Amount", Amount);
			info.AddValue("Price", Price);
			info.AddValue("PricePredefined", PricePredefined);
			info.AddValue("Cost", Cost);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("Deleted", Deleted);
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
		}
	}
}
