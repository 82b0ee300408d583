using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IRestaurantKitchenSettings
    {
        bool ServeDishesAsFastAsPossible { get; }
        CourseDishesCookingMode CourseDishesCookingMode { get; }
        bool AutoServeCompletedDishes { get; }
        TimeSpan Course2PrintToCookingDelay { get; }
        TimeSpan Course3PrintToCookingDelay { get; }
        TimeSpan Course4PrintToCookingDelay { get; }
        TimeSpan HighCourseDelayInterval { get; }
        TimeSpan DishesOverdueInterval { get; }
        bool NotifyWaitersOnCookingComplete { get; }
        bool PackedStatusOnCookingEnabled { get; }
        DishesSelectionMode DishesSelectionMode { get; }
        bool GroupKitchenProdutsByCookingPlace { get; }
        bool ShowFullKitchenProductComment { get; }
        bool AllowChangeStatusSpecificDishByClickingName { get; }
        bool OrderKitchenModifiersByFastCode { get; }
        IReadOnlyList<ITimePeakInterval> TimePeakIntervals { get; }
        TimeSpan BeforeTimePeakModeChangeInterval { get; }
    }
}
