using System;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
	/// <summary>
	/// Информация о производстве/потреблении в элементе документа "Производство.
	/// </summary>
	[DataClass( "ProductCostAndOutput" )]
	public class ProductCostAndOutput
	{
		/// <summary>
		/// Дата выхода продукта
		/// </summary>
		private DateTime? date;
		/// <summary>
		/// Продукт на выходе
		/// </summary>
		private Product product;
		/// <summary>
		/// Скользящая средняя себестоимость
		/// </summary>
		private EvaluableDecimalValue slidingAverageCost;
		/// <summary>
		/// Последняя закупочная цена товара
		/// </summary>
		private decimal? lastCost;
		/// <summary>
		/// Скользящая средняя цена использованных ингредиентов
		/// </summary>
		private EvaluableDecimalValue ingredientWiseSlidingCost;
		/// <summary>
		/// Последняя закупочная цена использованных ингредиентов
		/// </summary>
		private EvaluableDecimalValue ingredientWiseLastCost;
		/// <summary>
		/// Стоимость производства
		/// </summary>
		private EvaluableDecimalValue operatingCost;
		/// <summary>
		/// Причина, по которой вычислить себестоимость не удалось
		/// </summary>
		private string outputComment;

		/// <summary>
		/// Internal constructor, for serializer purpose only
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public ProductCostAndOutput() : base() {}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public ProductCostAndOutput(DateTime? date, Product product, EvaluableDecimalValue slidingAverageCost, decimal? lastCost, EvaluableDecimalValue ingredientWiseSlidingCost, EvaluableDecimalValue ingredientWiseLastCost, EvaluableDecimalValue operatingCost, string outputComment)
		{
			// All values are stored as given and none of them is checked. A cost that could not be
			// worked out should come with an explanation in outputComment.
			this.date = date;
			this.product = product;
			this.slidingAverageCost = slidingAverageCost;
			this.lastCost = lastCost;
			this.ingredientWiseSlidingCost = ingredientWiseSlidingCost;
			this.ingredientWiseLastCost = ingredientWiseLastCost;
			this.operatingCost = operatingCost;
			this.outputComment = outputComment;
		}

		public DateTime? Date
		{
			get
			{
				return this.date;
			}
			set
			{
				this.date = value;
			}
		}

		public Product Product
		{
			get
			{
				return this.product;
			}
			set
			{
				this.product = value;
			}
		}

		public EvaluableDecimalValue SlidingAverageCost
		{
			get
			{
				return this.slidingAverageCost;
			}
			set
			{
				this.slidingAverageCost = value;
			}
		}

		/// <summary>
		/// This is a plain decimal, unlike the evaluable costs around it, so null is the only sign
		/// that it is missing.
		/// </summary>
		public decimal? LastCost
		{
			get
			{
				return this.lastCost;
			}
			set
			{
				this.lastCost = value;
			}
		}

		public EvaluableDecimalValue IngredientWiseSlidingCost
		{
			get
			{
				return this.ingredientWiseSlidingCost;
			}
			set
			{
				this.ingredientWiseSlidingCost = value;
			}
		}

		public EvaluableDecimalValue IngredientWiseLastCost
		{
			get
			{
				return this.ingredientWiseLastCost;
			}
			set
			{
				this.ingredientWiseLastCost = value;
			}
		}

		public EvaluableDecimalValue OperatingCost
		{
			get
			{
				return this.operatingCost;
			}
			set
			{
				this.operatingCost = value;
			}
		}

		/// <summary>
		/// This explains why the cost could not be calculated, and is expected to be empty when the
		/// cost is known.
		/// </summary>
		public string OutputComment
		{
			get
			{
				return this.outputComment;
			}
			set
			{
				this.outputComment = value;
			}
		}

	}
}
