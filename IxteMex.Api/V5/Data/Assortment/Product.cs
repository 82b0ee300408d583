/*
 * Represents a product as a Guid-identified entity carrying names, nutrition values, price,
 * classification and links to a category, scale and compound item template, and supports .NET
 * runtime serialization of all of them. GetObjectData stores each property under a key equal to
 * its name, and the private constructor reads the same twenty-one keys back, with Id going through
 * the base constructor. Category, Scale and Template are stored as object references, so the
 * formatter serializes the referenced objects along with the product, and each of them must be
 * serializable itself.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
	[Serializable]
	internal sealed class Product : IxteMex.Api.Data.Entity, IProduct, ISerializable
	{
		#region construction

		public Product(Guid id)
			: base(id)
		{ }

		#endregion

		#region implementation of IProduct

		public String Name { get; set; }

		public String FullName { get; set; }

		public String Description { get; set; }

		public String ForeignName { get; set; }

		public String DescriptionForeign { get; set; }

		public String KitchenName { get; set; }

		public Decimal FoodValueFat { get; set; }

		public Decimal FoodValueProtein { get; set; }

		public Decimal FoodValueCarbohydrate { get; set; }

		public Decimal FoodValueCaloricity { get; set; }

		public Decimal Price { get; set; }

		public ProductType Type { get; set; }

		public IProductCategory Category { get; set; }

		public Boolean IsActive { get; set; }

		public Int32 MenuIndex { get; set; }

		public String Number { get; set; }

		/// <summary>
		/// Null when no expiration time is set. Both sides use TimeSpan? rather than TimeSpan, so
		/// the null is written and read back as null.
		/// </summary>
		public TimeSpan? ExpirationTime { get; set; }

		public IProductScale Scale { get; set; }

		public ICompoundItemTemplate Template { get; set; }

		/// <summary>
		/// Nullable like ExpirationTime, so a product without a tax percent keeps null after a
		/// round trip instead of becoming 0.
		/// </summary>
		public Decimal? TaxPercent {get; set;}
		
		#endregion

		#region implementation of ISerializable

		/// <summary>
		/// Invoked by the formatter during deserialization. Keys are looked up by name, so their
		/// order here need not match GetObjectData, but each cast must match the type that was
		/// written there, for example TimeSpan? for ExpirationTime.
		/// </summary>
		private Product(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			FullName = (String)info.GetValue("FullName", typeof(String));
			Description = (String)info.GetValue("Description", typeof(String));
			ForeignName = (String)info.GetValue("ForeignName", typeof(String));
			DescriptionForeign = (String)info.GetValue("DescriptionForeign", typeof(String));
			KitchenName = (String)info.GetValue("KitchenName", typeof(String));
			FoodValueFat = (Decimal)info.GetValue("FoodValueFat", typeof(Decimal));
			FoodValueProtein = (Decimal)info.GetValue("FoodValueProtein", typeof(Decimal));
			FoodValueCarbohydrate = (Decimal)info.GetValue("FoodValueCarbohydrate", typeof(Decimal));
			FoodValueCaloricity = (Decimal)info.GetValue("FoodValueCaloricity", typeof(Decimal));
			Price = (Decimal)info.GetValue("Price", typeof(Decimal));
			Type = (ProductType)info.GetValue("Type", typeof(ProductType));
			Category = (IProductCategory)info.GetValue("Category", typeof(IProductCategory));
			IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
			MenuIndex = (Int32)info.GetValue("MenuIndex", typeof(Int32));
			Number = (String)info.GetValue("Number", typeof(String));
			ExpirationTime = (TimeSpan?)info.GetValue("ExpirationTime", typeof(TimeSpan?));
			Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
			Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
			TaxPercent = (Decimal?)info.GetValue("TaxPercent", typeof(Decimal?));
		}
        
        /// <summary>
        /// The link demand requires the immediate caller to hold the serialization formatter
        /// permission under code access security. A null info is rejected with
        /// ArgumentNullException before anything is written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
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
			info.AddValue("Scale", Scale);
			info.AddValue("Template", Template);
			info.AddValue("TaxPercent", TaxPercent);
        }
		#endregion
	}
}
