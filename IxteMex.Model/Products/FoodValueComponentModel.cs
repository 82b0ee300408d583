/*
 * Immutable record of one nutrition component's amount, name and component id; the constructor
 * rejects negative amounts.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products
{
	internal class FoodValueComponentModel : IFoodValueComponentModel
	{
		public FoodValueComponentModel(decimal amount, Guid componentId, string name)
		{
			// Zero is accepted, so only negative amounts throw.
			if (amount < 0)
				throw new ArgumentOutOfRangeException(nameof(amount));
			Amount = amount;
			NutritionComponentId = componentId;
			Name = name;
		}

		public decimal Amount { get; }

		public string Name { get; }

		public Guid NutritionComponentId { get; }
	}
}
