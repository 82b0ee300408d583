/*
 * Represents one modifier placed on an order item. It holds the product or a custom name, the
 * product group, ordered and payable amounts, pricing, tax, deletion state, kitchen, food value, a
 * commodity mark and nested identifier codes. It is an Entity keyed by the Guid given to the
 * constructor. It persists itself by writing Id plus each of its eighteen properties by name, and
 * reads them back in the private constructor, Id first for the base call.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
	sealed class OrderModifierItem : IxteMex.Api.Data.Entity, IOrderModifierItem, ISerializable, IEntity, IOrderModifierItemStub
    {
        public OrderModifierItem(Guid id) : base(id)
		{
		}

		public IProduct Product { get; set; }

		public string ProductCustomName { get; set; }

        public IProductGroup ProductGroup { get; set; }

		public decimal Amount { get; set; }

        /// <summary>
        /// PayableAmount is kept apart from Amount and serialized on its own. The class does not
        /// derive one from the other, so callers set both.
        /// </summary>
        public decimal PayableAmount { get; set; }

        public decimal Price { get; set; }

		public bool IsPricePredefined { get; set; }

		public decimal Cost { get; set; }

		public decimal ResultSum { get; set; }

        public decimal? TaxPercent { get; set; }

        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IRestaurantSection Kitchen { get; set; }

        public bool IsSeparate { get; set; }

        /// <summary>
        /// Stored alongside IsSeparate as a plain boolean. Both are false on a freshly constructed
        /// item.
        /// </summary>
        public bool AmountIndependentOfParentAmount { get; set; }

        public FoodValue FoodValue { get; set; }

        public string CommodityMark { get; set; }

        /// <summary>
        /// A list of lists: the outer list holds inner lists of OrderItemIdentifierCode values.
        /// Both levels are saved as one object graph under the single key Codes.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }


        /// <summary>
        /// Runs only through the formatter. Any key missing from the data, such as Codes, makes
        /// GetValue throw a SerializationException, and the whole item fails to load.
        /// </summary>
        private OrderModifierItem(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
        {
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            PayableAmount = (decimal)info.GetValue("PayableAmount", typeof(decimal));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
			IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            // Deleted and DeletionMethod are restored independently, so a deleted item keeps
            // whatever deletion method was saved, including null.
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            IsSeparate = (bool)info.GetValue("IsSeparate", typeof(bool));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
            CommodityMark = (string)info.GetValue("CommodityMark", typeof(string));
            // The cast succeeds for null or for any stored object that implements the nested
            // read-only list interface. Any other type throws InvalidCastException.
            Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
        }

        // Реализация ISerializable.
        #region Implementation of ISerializable

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);

			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
            info.AddValue("ProductGroup", ProductGroup);
			info.AddValue("Amount", Amount);
            info.AddValue("PayableAmount", PayableAmount);
            info.AddValue("Price", Price);
			info.AddValue("IsPricePredefined", IsPricePredefined);
			info.AddValue("Cost", Cost);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("Deleted", Deleted);
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("Kitchen", Kitchen);
            info.AddValue("IsSeparate", IsSeparate);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("FoodValue", FoodValue);
            info.AddValue("CommodityMark", CommodityMark);
            info.AddValue("Codes", Codes);
        }

		#endregion

        // Реализация IEntity.
		#region Implementation of IEntity

		Guid IEntity.Id => Id;

        #endregion
    }
}
