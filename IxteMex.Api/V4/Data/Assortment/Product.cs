extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
namespace IxteMex.Api.V4.Data.Assortment
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Продукт.
    /// </summary>
    [Serializable]
    internal sealed class Product : Api.Data.Entity, IProduct, ISerializable
    {
        public Product(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string FullName { get; set; }

        public string Description { get; set; }

        public string ForeignName { get; set; }

        public string DescriptionForeign { get; set; }

        public string KitchenName { get; set; }

        public decimal FoodValueFat { get; set; }

        public decimal FoodValueProtein { get; set; }

        public decimal FoodValueCarbohydrate { get; set; }

        public decimal FoodValueCaloricity { get; set; }

        public decimal Price { get; set; }

        public ProductType Type { get; set; }

        public IProductCategory Category { get; set; }

        public bool IsActive { get; set; }

        public int MenuIndex { get; set; }

        public string Number { get; set; }

        public TimeSpan? ExpirationTime { get; set; }

        private Product(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            FullName = (string) info.GetValue("FullName", typeof(string));
            Description = (string) info.GetValue("Description", typeof(string));
            ForeignName = (string) info.GetValue("ForeignName", typeof(string));
            DescriptionForeign = (string) info.GetValue("DescriptionForeign", typeof(string));
            KitchenName = (string) info.GetValue("KitchenName", typeof(string));
            FoodValueFat = (decimal) info.GetValue("FoodValueFat", typeof(decimal));
            FoodValueProtein = (decimal) info.GetValue("FoodValueProtein", typeof(decimal));
            FoodValueCarbohydrate = (decimal) info.GetValue("FoodValueCarbohydrate", typeof(decimal));
            FoodValueCaloricity = (decimal) info.GetValue("FoodValueCaloricity", typeof(decimal));
            Price = (decimal) info.GetValue("Price", typeof(decimal));
            Type = (ProductType) info.GetValue("Type", typeof(ProductType));
            Category = (IProductCategory) info.GetValue("Category", typeof(IProductCategory));
            IsActive = (bool) info.GetValue("IsActive", typeof(bool));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof(int));
            Number = (string) info.GetValue("Number", typeof(string));
            ExpirationTime = (TimeSpan?) info.GetValue("ExpirationTime", typeof(TimeSpan?));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("FullName", FullName);
            info.AddValue("Description", Description);
            info.AddValue("ForeignName", ForeignName);
            info.AddValue("DescriptionForeign", DescriptionForeign);
            info.AddValue("KitchenName", KitchenName);
            info.AddValue("FoodValueFat", FoodValueFat);
            info.AddValue("FoodValueProtein", FoodValueProtein);
            info.AddValue("FoodValueCarbohydrate", FoodValueCarbohydrate);
            info.AddValue("FoodValueCaloricity", FoodValueCaloricity);
            info.AddValue("Price", Price);
            info.AddValue("Type", Type);
            info.AddValue("Category", Category);
            info.AddValue("IsActive", IsActive);
            info.AddValue("MenuIndex", MenuIndex);
            info.AddValue("Number", Number);
            info.AddValue("ExpirationTime", ExpirationTime);
        }
    }
}
