/*
 * Records an item taken off an order: its product, price, amount, cost, taxes, cooking place, size
 * and optional parent. It serializes itself by hand, with GetObjectData writing fifteen named
 * values and the private constructor reading the same fifteen back. Only LocalTaxes has an
 * internal setter, so only this assembly can assign it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	sealed class RemovedOrderItem : IRemovedOrderItem, ISerializable
	{
		public RemovedOrderItem()
		{
		}

		/// <summary>
		/// Here the Id is a plain property, not one inherited from Entity as in Order. It is
		/// serialized like any other value.
		/// </summary>
		public Guid Id { get; set; }

		public IProduct Product { get; set; }

		public string ProductCustomName { get; set; }

		/// <summary>
		/// Price, Amount and Cost are stored independently. This class does not compute Cost from
		/// Price and Amount.
		/// </summary>
		public decimal Price { get; set; }

		public decimal Amount { get; set; }

		public decimal Cost { get; set; }

		public IUser Waiter { get; set; }

		public decimal TaxPercent { get; set; }

		public decimal VatSum { get; set; }

		/// <summary>
		/// The whole list is handed to the formatter. Elements that implement ISerializable, such
		/// as LocalTaxInfo, then go through their own GetObjectData.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

		public ICookingPlaceType CookingPlaceType { get; set; }

		public IRestaurantSection CookingPlace { get; set; }

		public string Comment { get; set; }

		public IProductSize Size { get; set; }

		/// <summary>
		/// Stored as a Guid?, so a missing parent survives a round trip as null.
		/// </summary>
		public Guid? ParentId { get; set; }

		/// <summary>
		/// SerializationInfo looks values up by name. The read order here therefore does not have
		/// to follow the write order; only the fifteen key strings must match.
		/// </summary>
		private RemovedOrderItem(SerializationInfo info, StreamingContext context)
		{
			Id = (Guid)info.GetValue("Id", typeof(Guid));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = info.GetString("ProductCustomName");
			Price = info.GetDecimal("Price");
			Amount = info.GetDecimal("Amount");
			Cost = info.GetDecimal("Cost");
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			TaxPercent = info.GetDecimal("TaxPercent");
			VatSum = info.GetDecimal("VatSum");
			LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
			CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
			CookingPlace = (IRestaurantSection)info.GetValue("CookingPlace", typeof(IRestaurantSection));
			Comment = info.GetString("Comment");
			Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
			ParentId = (Guid?)info.GetValue("ParentId", typeof(Guid?));
		}

		/// <summary>
		/// The LinkDemand asks the immediate caller for the serialization formatter permission
		/// under code access security.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected before any value is added.
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
			info.AddValue("Price", Price);
			info.AddValue("Amount", Amount);
			info.AddValue("Cost", Cost);
			info.AddValue("Waiter", Waiter);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("VatSum", VatSum);
			info.AddValue("LocalTaxes", LocalTaxes);
			info.AddValue("CookingPlaceType", CookingPlaceType);
			info.AddValue("CookingPlace", CookingPlace);
			info.AddValue("Comment", Comment);
			info.AddValue("Size", Size);
			info.AddValue("ParentId", ParentId);
		}
	}
}
