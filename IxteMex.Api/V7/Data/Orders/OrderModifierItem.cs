/*
 * Represents one modifier line on an order as an Entity identified by a Guid. It carries the
 * product and its group, a custom name, Amount and PayableAmount, price, cost, result sum, tax,
 * deletion data, a kitchen and two flags. GetObjectData writes the Id and 15 properties as 16
 * named entries. The private constructor reads the same names back, and the Id goes to the Entity
 * base constructor first.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Api.Data;
    using IxteMexApiV7::IxteMex.Api.Data.Assortment;
    using IxteMexApiV7::IxteMex.Api.Data.Orders;
    using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;

    [Serializable]
    internal sealed class OrderModifierItem : Entity, IOrderModifierItem
    {
        /// <summary>
        /// Every property except Id starts at its default until a caller sets it.
        /// </summary>
        public OrderModifierItem(Guid id) : base( id)
        {
        }

        #region IOrderModifierItem Members

        public IProduct Product { get; set; }

        public string ProductCustomName { get; set; }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Amount and PayableAmount have independent setters, and nothing here keeps PayableAmount
        /// at or below Amount.
        /// </summary>
        public decimal Amount { get; set; }

        public decimal PayableAmount { get; set; }

        public decimal Price { get; set; }

        public bool IsPricePredefined { get; set; }

        public decimal Cost { get; set; }

        /// <summary>
        /// ResultSum is stored, not computed, so changing Price, Amount or Cost leaves it as it
        /// was.
        /// </summary>
        public decimal ResultSum { get; set; }

        /// <summary>
        /// Because it is nullable, a tax that was never set survives a round trip as null rather
        /// than 0.
        /// </summary>
        public decimal? TaxPercent { get; set; }

        public bool Deleted { get; set; }

        /// <summary>
        /// It may be null whatever Deleted holds, since the two are set and serialized separately.
        /// </summary>
        public IDeletionMethod DeletionMethod { get; set; }

        public IRestaurantSection Kitchen { get; set; }

        public bool IsSeparate { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The base call runs first with the Guid read from info, so the Entity identity is in
        /// place before the properties below are restored. A missing entry for any name makes
        /// GetValue throw SerializationException.
        /// </summary>
        private OrderModifierItem(SerializationInfo info, StreamingContext context)
            : base( (Guid)info.GetValue( "Id", typeof(Guid)))
        {
            Product = (IProduct)info.GetValue( "Product", typeof(IProduct));
            ProductCustomName = (string)info.GetValue( "ProductCustomName", typeof(string));
            ProductGroup = (IProductGroup)info.GetValue( "ProductGroup", typeof(IProductGroup));
            Amount = (decimal)info.GetValue( "Amount", typeof(decimal));
            PayableAmount = (decimal)info.GetValue( "PayableAmount", typeof(decimal));
            Price = (decimal)info.GetValue( "Price", typeof(decimal));
            IsPricePredefined = (bool)info.GetValue( "IsPricePredefined", typeof(bool));
            Cost = (decimal)info.GetValue( "Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue( "ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue( "TaxPercent", typeof(decimal?));
            Deleted = (bool)info.GetValue( "Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue( "DeletionMethod", typeof(IDeletionMethod));
            Kitchen = (IRestaurantSection)info.GetValue( "Kitchen", typeof(IRestaurantSection));
            IsSeparate = (bool)info.GetValue( "IsSeparate", typeof(bool));
            AmountIndependentOfParentAmount = (bool)info.GetValue( "AmountIndependentOfParentAmount", typeof(bool));
        }

        /// <summary>
        /// Needs a non-null info. The null check runs before any AddValue call, so nothing is
        /// written when the argument is null.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            info.AddValue( "Id", Id);
            info.AddValue( "Product", Product);
            info.AddValue( "ProductCustomName", ProductCustomName);
            info.AddValue( "ProductGroup", ProductGroup);
            info.AddValue( "Amount", Amount);
            info.AddValue( "PayableAmount", PayableAmount);
            info.AddValue( "Price", Price);
            info.AddValue( "IsPricePredefined", IsPricePredefined);
            info.AddValue( "Cost", Cost);
            info.AddValue( "ResultSum", ResultSum);
            info.AddValue( "TaxPercent", TaxPercent);
            info.AddValue( "Deleted", Deleted);
            info.AddValue( "DeletionMethod", DeletionMethod);
            info.AddValue( "Kitchen", Kitchen);
            info.AddValue( "IsSeparate", IsSeparate);
            info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
        }

        #endregion
    }
}
