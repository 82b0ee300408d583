/*
 * Wraps a service-layer food value so print templates can read it through IFoodValue. Fat, protein
 * and carbohydrate come from extension getters on the wrapped object, and caloricity is read from
 * it directly.
 */
using System;

using Brarovo.CashServer.Services.Extensions;

using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
	internal sealed class FoodValue : IFoodValue
	{
		private readonly Services.Data.FoodValue foodValue;

		internal FoodValue(Services.Data.FoodValue foodValue)
		{
			// The null check happens once here, so every getter can use foodValue without checking
			// it again.
			if (foodValue == null)
				throw new ArgumentNullException("foodValue");
			this.foodValue = foodValue;
		}

		#region IFoodValue Members

		public decimal Fat
		{
			get { return foodValue.GetFat(); }
		}

		public decimal Protein
		{
			get { return foodValue.GetProtein(); }
		}

		public decimal Carbohydrate
		{
			get { return foodValue.GetCarbohydrate(); }
		}

		public decimal Caloricity
		{
			get { return foodValue.Caloricity; }
		}

		#endregion IFoodValue Members

		public System.Collections.Generic.IEnumerable<IFoodValueComponent> Components
		{
			get
			{
				var resultCollection = foodValue.Components;
				// A null source list stays null rather than becoming empty. Otherwise ToList
				// builds new FoodValueComponent copies on every read, so a negative Amount throws
				// right at property access.
				return
					resultCollection == null
						? null
						: System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(resultCollection,
								x => new FoodValueComponent(x.Amount, x.NutritionComponentId, x.Priority, x.Name)));
			}
		}
	}
}
