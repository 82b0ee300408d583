/*
 * Holds one alcohol marking nomenclature entry as a data class: a raw product with its alcohol
 * type, the product and optional size it is sold as, and the liters in one portion. Callers build
 * it with either public constructor and then read or change it through properties. Only the three
 * reference fields marked NotNullField reject null, and they do so in their setters.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
	[DataClassAttribute("AlcoholMarkingPluginNomenclatureItemDto")]
	public class AlcoholMarkingPluginNomenclatureItemDto
	{
		[NotNullField]
		private Product rawProduct;

		[NotNullField]
		private AlcoholMarkingPluginAlcoholType alcoholType;

		[NotNullField]
		private Product saleProduct;
		/// <summary>
		/// Stays null when the four-argument constructor is used, and its setter accepts null.
		/// </summary>
		private ProductSize saleProductSize;

		[HasDefaultValue]
		private decimal litersInPortion;

		/// <summary>
		/// Leaves every field at its default, so the NotNull fields are null until they are set.
		/// </summary>
		protected AlcoholMarkingPluginNomenclatureItemDto()
		{
		}

		public AlcoholMarkingPluginNomenclatureItemDto(Product rawProduct, AlcoholMarkingPluginAlcoholType alcoholType, Product saleProduct, ProductSize saleProductSize, decimal litersInPortion)
		{
			this.rawProduct = rawProduct;
			this.alcoholType = alcoholType;
			this.saleProduct = saleProduct;
			this.saleProductSize = saleProductSize;
			this.litersInPortion = litersInPortion;
		}

		/// <summary>
		/// Same as the five-argument form, but leaves SaleProductSize null.
		/// </summary>
		public AlcoholMarkingPluginNomenclatureItemDto(Product rawProduct, AlcoholMarkingPluginAlcoholType alcoholType, Product saleProduct, decimal litersInPortion)
		{
			this.rawProduct = rawProduct;
			this.alcoholType = alcoholType;
			this.saleProduct = saleProduct;
			this.litersInPortion = litersInPortion;
		}
		public Product RawProduct
		{
			get => rawProduct;
			// Constructors assign the field directly, so this null check covers only later
			// assignments through the property.
			set => rawProduct = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}

		public AlcoholMarkingPluginAlcoholType AlcoholType
		{
			get => alcoholType;
			set => alcoholType = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}

		public Product SaleProduct
		{
			get => saleProduct;
			set => saleProduct = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}

		public ProductSize SaleProductSize
		{
			get => saleProductSize;
			set => saleProductSize = value;
		}

		public decimal LitersInPortion
		{
			get => litersInPortion;
			set => litersInPortion = value;
		}
	}
}
