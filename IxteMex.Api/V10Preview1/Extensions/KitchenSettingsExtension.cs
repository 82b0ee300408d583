/*
 * Translates the kitchen's course cooking mode and dish selection mode from server enums to their
 * same-named API enums through two fixed lookup tables. The tables are built once when the class
 * is first used and are only read afterwards.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class KitchenSettingsExtension
    {
        /// <summary>
        /// Three entries, each pairing a server cooking mode with the API value of the same name.
        /// </summary>
        private static readonly Dictionary<Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode, CourseDishesCookingMode> ServerCookingModeToApiCookingMode =
            new Dictionary<Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode, CourseDishesCookingMode>
                {
                    { Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode.BySchedule, CourseDishesCookingMode.BySchedule },
                    { Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode.AfterPreviousCourseInTable, CourseDishesCookingMode.AfterPreviousCourseInTable },
                    { Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode.AtTheSameTime, CourseDishesCookingMode.AtTheSameTime }
                };

        /// <summary>
        /// Same pattern for selection modes: Default, Group and Personal each map to their
        /// namesake.
        /// </summary>
        private static readonly Dictionary<Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode, DishesSelectionMode> ServerSelectionModeToApiSelectionMode =
            new Dictionary<Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode, DishesSelectionMode>
                {
                    { Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode.Default, DishesSelectionMode.Default },
                    { Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode.Group, DishesSelectionMode.Group },
                    { Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode.Personal, DishesSelectionMode.Personal }
                };

        /// <summary>
        /// The indexer throws KeyNotFoundException for any server value not in the table, so a new
        /// server mode has to be added to the table before it can be converted.
        /// </summary>
        public static CourseDishesCookingMode ToApiCourseDishesCookingMode(this Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode mode)
        {
            return ServerCookingModeToApiCookingMode[mode];
        }

        public static DishesSelectionMode ToApiDishesSelectionMode(this Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode mode)
        {
            // Same lookup rule: an unlisted mode throws KeyNotFoundException.
            return ServerSelectionModeToApiSelectionMode[mode];
        }
    }
}
