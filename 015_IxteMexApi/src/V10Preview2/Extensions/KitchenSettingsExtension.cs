using System.Collections.Generic;
using CourseDishesCookingMode = Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode;
using DishesSelectionMode = Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode;

namespace IxteMex.Api.V10Preview2.Extensions
{
    internal static class KitchenSettingsExtension
    {
        /// <summary>
        /// Only these three modes are mapped; any other value makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<CourseDishesCookingMode, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode> ServerCookingModeToApiCookingMode =
            new Dictionary<CourseDishesCookingMode, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode>
                {
                    { CourseDishesCookingMode.NoSplit, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.BySchedule },
                    { CourseDishesCookingMode.SplitDishesWithSimilarPrefixes, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.AfterPreviousCourseInTable },
                    { CourseDishesCookingMode.SplitDishesWithTagMarkers, IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.AtTheSameTime },
                };

        /// <summary>
        /// As above, an unlisted selection mode throws KeyNotFoundException rather than getting a
        /// default.
        /// </summary>
        private static readonly Dictionary<DishesSelectionMode, IxteMex.Api.Data.Kitchen.DishesSelectionMode> ServerSelectionModeToApiSelectionMode =
            new Dictionary<DishesSelectionMode, IxteMex.Api.Data.Kitchen.DishesSelectionMode>
                {
                    { DishesSelectionMode.NoSelection, IxteMex.Api.Data.Kitchen.DishesSelectionMode.Default },
                    { DishesSelectionMode.ChoiceByKitchen, IxteMex.Api.Data.Kitchen.DishesSelectionMode.Group },
                    { DishesSelectionMode.ChoiceByTags, IxteMex.Api.Data.Kitchen.DishesSelectionMode.Personal }
                };

        /// <summary>
        /// The server and API enums share a name, so the Data.Kitchen qualifier picks the API type.
        /// </summary>
        public static IxteMex.Api.Data.Kitchen.CourseDishesCookingMode ToApiCourseDishesCookingMode(this CourseDishesCookingMode mode)
        {
            return ServerCookingModeToApiCookingMode[mode];
        }

        public static IxteMex.Api.Data.Kitchen.DishesSelectionMode ToApiDishesSelectionMode(this DishesSelectionMode mode)
        {
            return ServerSelectionModeToApiSelectionMode[mode];
        }
    }
}
