/*
 * Immutable nutrition summary for a product size: calories, measuring unit kind, current weight
 * and per-component amounts. A shared Empty instance keeps every property at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products
{
	internal class ProductFoodValueModel : IProductFoodValueModel
	{
		/// <summary>
		/// Built by the private constructor, so Size and Components are null and Caloricity is
		/// zero.
		/// </summary>
		public static ProductFoodValueModel Empty { get; } = new ProductFoodValueModel();

		public ProductFoodValueModel(IProductSize size, decimal caloricity, MeasuringUnitKind kind, decimal currentWeight, IEnumerable<IFoodValueComponentModel> components)
		{
			if (caloricity < 0)
				throw new ArgumentOutOfRangeException(nameof(caloricity));

			Size = size;
			Caloricity = caloricity;
			Components = components;
			Kind = kind;
			CurrentWeight = currentWeight;
		}

		private ProductFoodValueModel()
		{
		}

		public IProductSize Size { get; }

		public decimal Caloricity { get; }

		/// <summary>
		/// True when calories are zero and no component has a nonzero amount; a null Components
		/// counts as none, so Empty reports true.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (Caloricity != 0)
					return false;
				return Components == null || !Components.Any(x => x.Amount != 0);
			}
		}

		public IEnumerable<IFoodValueComponentModel> Components { get; }

		public MeasuringUnitKind Kind { get; }

		public decimal CurrentWeight { get; }
	}
}
