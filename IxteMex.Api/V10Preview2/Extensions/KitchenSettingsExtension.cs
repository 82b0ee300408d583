/*
 * Maps the server's course cooking mode and dish selection mode enums to their API counterparts
 * through two fixed lookup tables, built once when the class is first used. Each conversion is a
 * single dictionary lookup, so a server value without a table entry raises KeyNotFoundException
 * instead of falling back to a default.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using CourseDishesCookingMode = Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode;
using DishesSelectionMode = Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    internal static class KitchenSettingsExtension
    {
        /// <summary>
        /// Holds three pairs, each matched by member name; a new server cooking mode must be added
        /// here, or ToApiCourseDishesCookingMode throws for it.
        /// </summary>
        private static readonly Dictionary<CourseDishesCookingMode, IxteMexApiV10::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode> ServerCookingModeToApiCookingMode =
            new Dictionary<CourseDishesCookingMode, IxteMexApiV10::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode>
                {
                    { CourseDishesCookingMode.BySchedule, IxteMexApiV10::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.BySchedule },
                    { CourseDishesCookingMode.AfterPreviousCourseInTable, IxteMexApiV10::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.AfterPreviousCourseInTable },
                    { CourseDishesCookingMode.AtTheSameTime, IxteMexApiV10::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.AtTheSameTime },
                };

        /// <summary>
        /// Follows the same pattern for selection modes: Default, Group and Personal map straight
        /// across.
        /// </summary>
        private static readonly Dictionary<DishesSelectionMode, IxteMexApiV10::IxteMex.Api.Data.Kitchen.DishesSelectionMode> ServerSelectionModeToApiSelectionMode =
            new Dictionary<DishesSelectionMode, IxteMexApiV10::IxteMex.Api.Data.Kitchen.DishesSelectionMode>
                {
                    { DishesSelectionMode.Default, IxteMexApiV10::IxteMex.Api.Data.Kitchen.DishesSelectionMode.Default },
                    { DishesSelectionMode.Group, IxteMexApiV10::IxteMex.Api.Data.Kitchen.DishesSelectionMode.Group },
                    { DishesSelectionMode.Personal, IxteMexApiV10::IxteMex.Api.Data.Kitchen.DishesSelectionMode.Personal }
                };

        /// <summary>
        /// Uses the indexer rather than TryGetValue, so a missing mode surfaces as an exception at
        /// the call site and not as a silent default.
        /// </summary>
        public static IxteMexApiV10::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode ToApiCourseDishesCookingMode(this CourseDishesCookingMode mode)
        {
            return ServerCookingModeToApiCookingMode[mode];
        }

        public static IxteMexApiV10::IxteMex.Api.Data.Kitchen.DishesSelectionMode ToApiDishesSelectionMode(this DishesSelectionMode mode)
        {
            return ServerSelectionModeToApiSelectionMode[mode];
        }
    }
}
