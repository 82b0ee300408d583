using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10.Data.Orders
{
	/// <summary>
	/// Удалённая из заказа позиция меню
	/// </summary>
	[Serializable]
	internal sealed class RemovedOrderItem : IRemovedOrderItem, ISerializable
	{
		/// <summary>
		/// Id is Guid.Empty and ParentId is null until they are assigned.
		/// </summary>
		public RemovedOrderItem()
		{
		}

        /// <summary>
        /// Идентификатор удалённой позиции. Может отсутствовать.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
		/// Позиция меню
		/// </summary>
		public IProduct Product { get; set; }

		/// <summary>
		/// Произвольное название блюда
		/// </summary>
		public String ProductCustomName { get; set; }

		/// <summary>
		/// Цена за штуку (за единицу товара)
		/// </summary>
		public Decimal Price { get; set; }

		/// <summary>
		/// Количество удалённого блюда
		/// </summary>
		public Decimal Amount { get; set; }

        /// <summary>
        /// Себестоимость за штуку (за единицу товара)
        /// </summary>
        public Decimal Cost { get; set; }

        /// <summary>
		/// Сотрудник, принявший заказ и, соответсвенно, позиции в заказе
		/// </summary>
		public IUser Waiter { get; set; }
		
		/// <summary>
		/// Ставка налога на добавленную стоимость
		/// </summary>
		public Decimal TaxPercent { get; set; }

		/// <summary>
		/// Сумма налога на добавленную стоимость
		/// </summary>
		public Decimal VatSum { get; set; }

        /// <summary>
        /// Списоск локальных(ресторанных) налогов,
        /// установленных на это блюдо (WPF-0170). 
	    /// </summary>
	    public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

	    /// <summary>
		/// Кухня/бар, на которой готовится блюдо/напиток
		/// </summary>
		public ICookingPlaceType CookingPlaceType { get; set; }

		/// <summary>
		/// Кухня/бар, на которой готовится блюдо/напиток
		/// </summary>
		public IRestaurantSection CookingPlace { get; set; }

		/// <summary>
		/// Комментарий
		/// </summary>
		public String Comment { get; set; }

        /// <summary>
        /// Размер блюда
        /// </summary>
		public IProductSize Size { get; set; }

        /// <summary>
        /// Id ридономинала (для модификаторов)
        /// </summary>
        public Guid? ParentId { get; set; }
        #region serialization

        /// <summary>
        /// Unlike the modifier classes, this type has no base class, so Id is an ordinary property
        /// read in the body.
        /// </summary>
        private RemovedOrderItem(SerializationInfo info, StreamingContext context)
		{
            // A default Guid.Empty Id is written and read back like any other value, and it is not
            // replaced here.
            Id = (Guid)info.GetValue("Id", typeof(Guid));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (String)info.GetValue("ProductCustomName", typeof(String));
			Price = (Decimal)info.GetValue("Price", typeof(Decimal));
			Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
            Cost = (Decimal)info.GetValue("Cost", typeof(Decimal));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			// TaxPercent and VatSum are non-nullable here, unlike in the order lines. A stream
			// that stores null under these keys fails on the unboxing cast.
			TaxPercent = (Decimal)info.GetValue("TaxPercent", typeof(Decimal));
			VatSum = (Decimal)info.GetValue("VatSum", typeof(Decimal));
			LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
			CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
			CookingPlace = (IRestaurantSection)info.GetValue("CookingPlace", typeof(IRestaurantSection));
			Comment = (String)info.GetValue("Comment", typeof(String));
			Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
            // ParentId is nullable, and null is kept when the removed line has no parent.
            ParentId = (Guid?)info.GetValue("ParentId", typeof(Guid?));
		}

		/// <summary>
		/// Callers must have the SerializationFormatter permission to link to this method.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// These fifteen keys must stay in step with the constructor above. Their order does
			// not matter, but their names and types do.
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
		#endregion
	}
}
