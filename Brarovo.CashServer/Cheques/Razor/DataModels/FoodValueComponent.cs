/*
 * Immutable holder for one nutrition component, created by FoodValue.Components for each source
 * entry.
 */
using System;

using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
	internal sealed class FoodValueComponent : IFoodValueComponent
	{
		public FoodValueComponent(decimal amount, Guid nutritionComponentId, int priority, string name)
		{
			// Only amount is checked: 0 passes and -0.5 throws. Priority and name are stored as
			// given, so name may be null.
			if (amount < 0)
				throw new ArgumentOutOfRangeException("amount", amount, "Nonnegative value required");
			Amount = amount;
			Priority = priority;
			NutritionComponentId = nutritionComponentId;
			Name = name;
		}

		#region IFoodValueComponent Members

		public Guid NutritionComponentId { get; }

		public int Priority { get; }

		public decimal Amount { get; }

		public string Name { get; }

		#endregion IFoodValueComponent Members
	}
}
