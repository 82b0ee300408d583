/*
 * Records one item removed from an order, with its product, custom name, price, amount, cost,
 * waiter, tax rate, cooking place, size and optional parent id, and persists it through
 * ISerializable. GetObjectData writes thirteen named entries and the private constructor restores
 * the same thirteen by name, so both lists must change together.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class RemovedOrderItem : IRemovedOrderItem, ISerializable
    {
        public RemovedOrderItem() {}

        #region IRemovedOrderItem Members

        /// <summary>
        /// Stored directly here, unlike Order, which keeps its identifier in a base class. The
        /// parameterless constructor leaves it as Guid.Empty until set.
        /// </summary>
        public Guid Id { get; set; }
        
        public IProduct Product { get; set; }
        
        public string ProductCustomName { get; set; }

        public decimal Price { get; set; }
        
        /// <summary>
        /// Price, Amount and Cost are independent stored values. Nothing here computes Cost from
        /// Price and Amount, so Cost holds exactly what was assigned.
        /// </summary>
        public decimal Amount { get; set; }
        
        public decimal Cost { get; set; }
        
        public IUser Waiter { get; set; }

        public decimal TaxPercent { get; set; }
        
        public ICookingPlaceType CookingPlaceType { get; set; }
        
        public IRestaurantSection CookingPlace { get; set; }
        
        public string Comment { get; set; }

        public IProductSize Size { get; set; }

        /// <summary>
        /// Nullable. A null is written and read back as null, and a set value comes back as the
        /// same Guid.
        /// </summary>
        public Guid? ParentId { get; set; }
        
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Reads every entry by the key GetObjectData used. A missing key makes GetValue throw, and
        /// value-type entries such as Price are unboxed straight from the stored object.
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
            CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
            CookingPlace = (IRestaurantSection)info.GetValue("CookingPlace", typeof(IRestaurantSection));
            Comment = (string)info.GetValue("Comment", typeof(string));
            Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
            ParentId = (Guid?)info.GetValue("ParentId", typeof(Guid?));
        }


        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Guards the only argument this method uses; context is ignored.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Product", Product);
            info.AddValue("ProductCustomName", ProductCustomName);
            info.AddValue("Price", Price);
            info.AddValue("Amount", Amount);
            info.AddValue("Cost", Cost);
            info.AddValue("Waiter", Waiter);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("CookingPlaceType", CookingPlaceType);
            info.AddValue("CookingPlace", CookingPlace);
            info.AddValue("Comment", Comment);
            info.AddValue("Size", Size);
            info.AddValue("ParentId", ParentId);
        }

        #endregion
    }
}
