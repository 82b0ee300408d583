using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
	/// <summary>
	/// Отчёт по закупу
	/// </summary>
	[DataClass( "ProductEntryReport" )]
	 public class ProductEntryReport
	{
		/// <summary>
		/// Продукт, для которого получен отчет
		/// </summary>
		private Product product;

		/// <summary>
		/// Дата из поля отчета "На дату"
		/// </summary>
		private DateTime? date;

		/// <summary>
		/// Состав материала (дерево входящих в материал компонентов и их цен)
		/// </summary>
		private AssemblyChartItemTree tree;

		/// <summary>
		/// Словарь комбинаций продуктов и цен
		/// </summary>
		private Dictionary<Product, EvaluableDecimalValue> costPrices;

		/// <summary>
		/// Список позиций цен из прайс-лист
		/// </summary>
		private Dictionary<Product, PriceListItem> priceListItems;

		/// <summary>
		/// Internal constructor, for serializer purpose only
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public ProductEntryReport() : base() { }
		
		/// <summary>
		/// Конструктор для создания согласно настрйокам 
		/// </summary>
		public ProductEntryReport( Product product, DateTime? date, AssemblyChartItemTree tree )
		{
			// The constructor does not fill CostPrices or PriceListItems. Both stay null until
			// they are assigned.
			this.product = product;
			this.date = date;
			this.tree = tree;
		}
		
		public Product Product
		{
			get{	return this.product;	}
			set{	this.product = value; }
		}

		public DateTime? Date
		{
			get {	return this.date; }
			set {	this.date = value; }
		}

		public AssemblyChartItemTree Tree
		{
			get {	return this.tree; }
			set {	this.tree = value; }
		}

		/// <summary>
		/// The keys are products, so the lookup relies on the equality rules of Product.
		/// </summary>
		public Dictionary<Product, EvaluableDecimalValue> CostPrices
		{
			get {	return this.costPrices; }
			set {	this.costPrices = value; }
		}

		/// <summary>
		/// Both dictionaries are keyed by product, and a product without a price list entry is
		/// simply absent.
		/// </summary>
		public Dictionary<Product, PriceListItem> PriceListItems
		{
			get {	return this.priceListItems; }
			set {	this.priceListItems = value; }
		}
	}
}
