/*
 * Records a removed order item for the V10 IRemovedOrderItem contract: its identity, product,
 * price, amount, cost, waiter, taxes, cooking place type and place, comment, size and an optional
 * parent id. Unlike OrderCompoundItemComponent and OrderModifierItem, it does not derive from an
 * entity base class, so Id is an ordinary settable property stored under the same "Id" name.
 * GetObjectData stores fifteen named values, and the private constructor reads them back by the
 * same names.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Удалённая позиция заказа
    /// </summary>
    [Serializable]
    internal sealed class RemovedOrderItem : IRemovedOrderItem, ISerializable
    {
        public RemovedOrderItem() { }

        /// <summary>
        /// Id is Guid.Empty until it is assigned.
        /// </summary>
        public Guid Id { get; set; }

        public IProduct Product { get; set; }

        public string ProductCustomName { get; set; }

        public decimal Price { get; set; }

        public decimal Amount { get; set; }

        public decimal Cost { get; set; }

        public IUser Waiter { get; set; }

        /// <summary>
        /// TaxPercent and VatSum are non-nullable here, so they cannot hold an absent value: an
        /// unset one reads as 0, where OrderModifierItem would hold null.
        /// </summary>
        public decimal TaxPercent { get; set; }

        public decimal VatSum { get; set; }

        /// <summary>
        /// LocalTaxes has an internal setter, so only this assembly, including the serialization
        /// constructor, assigns it.
        /// </summary>
        public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

        public ICookingPlaceType CookingPlaceType { get; set; }

        public IRestaurantSection CookingPlace { get; set; }

        public string Comment { get; set; }

        public IProductSize Size { get; set; }

        /// <summary>
        /// ParentId may be null; a null is written as a null entry and restored as null by the
        /// Guid? cast.
        /// </summary>
        public Guid? ParentId { get; set; }


        #region Serialization & Deserialization
        
        /// <summary>
        /// All fifteen names must be present, because GetValue throws SerializationException for a
        /// missing one. Unboxing a stored null into decimal or Guid also throws.
        /// </summary>
        private RemovedOrderItem(SerializationInfo info, StreamingContext context)
        {
            Id = (Guid)info.GetValue("Id", typeof(Guid));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
            TaxPercent = (decimal)info.GetValue("TaxPercent", typeof(decimal));
            VatSum = (decimal)info.GetValue("VatSum", typeof(decimal));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            CookingPlace = (IRestaurantSection)info.GetValue("CookingPlace", typeof(IRestaurantSection));
            Comment = (string)info.GetValue("Comment", typeof(string));
            Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
            ParentId = (Guid?)info.GetValue("ParentId", typeof(Guid?));
        }
        
        /// <summary>
        /// A null info is rejected before anything is written, and the link demand asks direct
        /// callers for serialization-formatter permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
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
