/*
 * Reads nutrition amounts from a FoodValue by component id. The carbohydrate, protein and fat
 * getters each pass a predefined id to GetComponentById.
 */
using System.Linq;
using Brarovo.Data;
using FoodValue = Brarovo.CashServer.Services.Data.FoodValue;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class FoodValueExtensions
	{
		public static decimal GetCarbohydrate(this FoodValue foodValue)
		{
			return foodValue.GetComponentById(PredefinedGuids.NUTRITION_COMPONENT_CARBOHYDRATE.Id);
		}

		public static decimal GetProtein(this FoodValue foodValue)
		{
			return foodValue.GetComponentById(PredefinedGuids.NUTRITION_COMPONENT_PROTEIN.Id);
		}

		public static decimal GetFat(this FoodValue foodValue)
		{
			return foodValue.GetComponentById(PredefinedGuids.NUTRITION_COMPONENT_FAT.Id);
		}

		public static decimal GetComponentById(this FoodValue foodValue, System.Guid id)
		{
			// Null Components or no matching component gives 0, while two components with the same
			// id make SingleOrDefault throw.
			return foodValue.Components?.SingleOrDefault(x => x.NutritionComponentId == id)?.Amount ?? default(decimal);
		}
	}
}
