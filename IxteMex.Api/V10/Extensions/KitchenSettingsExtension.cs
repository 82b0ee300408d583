/*
 * Maps two kitchen setting enums, course cooking mode and dish selection mode, from server values
 * to API values. Each mapping uses a static lookup dictionary that is built once, when the class
 * is first used. Only the server-to-API direction is provided. A value missing from a dictionary
 * makes the lookup throw KeyNotFoundException.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Api.V10.Extensions
{
    internal static class KitchenSettingsExtension
    {
        /// <summary>
        /// Three entries, one per server cooking mode, each paired with the API member of the same
        /// name.
        /// </summary>
        private static Dictionary<CourseDishesCookingMode, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode> ServerCookingModeToApiCookingMode =
            new Dictionary<CourseDishesCookingMode, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode>()
            {
                { CourseDishesCookingMode.BySchedule, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.BySchedule },
                { CourseDishesCookingMode.AfterPreviousCourseInTable, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.AfterPreviousCourseInTable },
                { CourseDishesCookingMode.AtTheSameTime, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.AtTheSameTime }
            };

        private static Dictionary<DishesSelectionMode, IxteMex.Api.Data.Kitchen.DishesSelectionMode> ServerSelectionModeToApiSelectionMode =
            new Dictionary<DishesSelectionMode, IxteMex.Api.Data.Kitchen.DishesSelectionMode>()
            {
                { DishesSelectionMode.Default, IxteMex.Api.Data.Kitchen.DishesSelectionMode.Default },
                { DishesSelectionMode.Group, IxteMex.Api.Data.Kitchen.DishesSelectionMode.Group },
                { DishesSelectionMode.Personal, IxteMex.Api.Data.Kitchen.DishesSelectionMode.Personal }
            };

        public static IxteMex.Api.Data.Kitchen.CourseDishesCookingMode ToApiCourseDishesCookingMode(this CourseDishesCookingMode mode)
        {
            // The indexer throws KeyNotFoundException for a mode without an entry rather than
            // returning a default.
            return ServerCookingModeToApiCookingMode[mode];
        }

        public static IxteMex.Api.Data.Kitchen.DishesSelectionMode ToApiDishesSelectionMode(this DishesSelectionMode mode)
        {
            // Same lookup for selection mode; Default, Group and Personal are the only keys.
            return ServerSelectionModeToApiSelectionMode[mode];
        }
    }
}
