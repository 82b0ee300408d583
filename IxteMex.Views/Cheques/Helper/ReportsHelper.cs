/*
 * Builds the printable nutrition line for a product: caloricity first, then one labelled entry per
 * component, joined by single spaces. Each component's id is matched against predefined nutrition
 * ids to pick a format string from resources. A component with an unknown id falls back to "Name:
 * amount". Every amount passes through PrintUtils.FormatFoodValueItem.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.PrintTemplates;
using IxteMex.Views.Properties;

namespace IxteMex.Views.Cheques.Helper {
    internal static class ReportsHelper {
        /// <summary> Получить пищевую ценность в строке </summary>
        internal static string GetNutritionsInString(FoodValue foodValue) {
            // A null or empty food value yields an empty string, so callers can print the result
            // without a separate check.
            if (foodValue != null && !foodValue.IsEmpty) {
                // Caloricity always leads the line, even when there are no components.
                List<string> foodValues = new List<string>
                    {string.Format(Resources.CaloricityFormat, PrintUtils.FormatFoodValueItem(foodValue.Caloricity))};
                if (foodValue.Components != null) {
                    // Components keep their stored order with no sorting or de-duplication.
                    // Caloricity plus fat and protein gives three parts joined by spaces.
                    foreach (FoodValueComponent component in foodValue.Components) {
                        foodValues.Add(NutritionNameFormat(component));
                    }
                }
                return string.Join(" ", foodValues);
            }
            return string.Empty;
        }
        /// <summary> Наименование компонента для печати. </summary>
        internal static string NutritionNameFormat(FoodValueComponent component) {
            // Ids are tested in a fixed order and the first match picks the format.
            if (component.NutritionComponentId == PredefinedGuids.NUTRITION_COMPONENT_FAT.Id) {
                return string.Format(Resources.FatFormat, PrintUtils.FormatFoodValueItem(component.Amount));
            } else if (component.NutritionComponentId == PredefinedGuids.NUTRITION_COMPONENT_PROTEIN.Id) {
                return string.Format(Resources.ProteinFormat, PrintUtils.FormatFoodValueItem(component.Amount));
            } else if (component.NutritionComponentId == PredefinedGuids.NUTRITION_COMPONENT_CARBOHYDRATE.Id) {
                return string.Format(Resources.CarbohydrateFormat, PrintUtils.FormatFoodValueItem(component.Amount));
            } else if (component.NutritionComponentId == PredefinedGuids.NUTRITION_COMPONENT_SATURATED_FAT.Id) {
                return string.Format(Resources.SaturatedFatFormat, PrintUtils.FormatFoodValueItem(component.Amount));
            } else if (component.NutritionComponentId == PredefinedGuids.NUTRITION_COMPONENT_SODIUM.Id) {
                return string.Format(Resources.SodiumFormat, PrintUtils.FormatFoodValueItem(component.Amount));
            } else if (component.NutritionComponentId == PredefinedGuids.NUTRITION_COMPONENT_SUGAR.Id) {
                return string.Format(Resources.SugarFormat, PrintUtils.FormatFoodValueItem(component.Amount));
            } else {
                // Example: a component named Fiber whose amount formats as 2 prints "Fiber: 2".
                return string.Format("{0}: {1}", component.Name, PrintUtils.FormatFoodValueItem(component.Amount));
            }
        }

    }
}
