/*
 * Holds restaurant-wide kitchen settings as flat values: behaviour switches, mode enums,
 * per-course delays for courses 2 to 4, overdue and peak-change intervals, and a list of peak time
 * intervals. Unlike the assortment types, it has no entity Id. GetObjectData writes each property
 * under a key spelled exactly as the property name, and the private constructor reads the same
 * keys. These key strings form the stored format, so renaming a property without keeping its key
 * changes what older payloads can supply.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V9.Data.Kitchen
{
    [Serializable]
    sealed class RestaurantKitchenSettings : IRestaurantKitchenSettings, ISerializable
    {
        /// <summary>
        /// The parameterless constructor leaves every TimeSpan at zero, every flag false and
        /// TimePeakIntervals null until they are assigned.
        /// </summary>
        public RestaurantKitchenSettings() { }

        public bool ServeDishesAsFastAsPossible { get; set; }

        public CourseDishesCookingMode CourseDishesCookingMode { get; set; }

        public bool AutoServeCompletedDishes { get; set; }

        /// <summary>
        /// The three course delays are separate TimeSpan properties, not a collection, so a setting
        /// for another course would need a new property and key on both serialization paths.
        /// </summary>
        public TimeSpan Course2PrintToCookingDelay { get; set; }

        public TimeSpan Course3PrintToCookingDelay { get; set; }

        public TimeSpan Course4PrintToCookingDelay { get; set; }

        public TimeSpan HighCourseDelayInterval { get; set; }

        public TimeSpan DishesOverdueInterval { get; set; }

        public bool NotifyWaitersOnCookingComplete { get; set; }

        public bool PackedStatusOnCookingEnabled { get; set; }

        public DishesSelectionMode DishesSelectionMode { get; set; }

        public bool GroupKitchenProdutsByCookingPlace { get; set; }

        public bool ShowFullKitchenProductComment { get; set; }

        public bool AllowChangeStatusSpecificDishByClickingName { get; set; }

        public bool OrderKitchenModifiersByFastCode { get; set; }

        /// <summary>
        /// The internal setter means only this assembly or deserialization can replace the list;
        /// outside callers only read it.
        /// </summary>
        public IReadOnlyList<ITimePeakInterval> TimePeakIntervals { get; internal set; }

        public TimeSpan BeforeTimePeakModeChangeInterval { get; set; }

        /// <summary>
        /// The formatter calls this. Lookups go by name, so the order of the reads does not matter,
        /// but each value-type key must be present or GetValue throws.
        /// </summary>
        RestaurantKitchenSettings(SerializationInfo info, StreamingContext context)
        {
            ServeDishesAsFastAsPossible = (bool)info.GetValue("ServeDishesAsFastAsPossible", typeof(bool));
            CourseDishesCookingMode = (CourseDishesCookingMode)info.GetValue("CourseDishesCookingMode", typeof(CourseDishesCookingMode));
            AutoServeCompletedDishes = (bool)info.GetValue("AutoServeCompletedDishes", typeof(bool));
            // TimeSpan is a struct, so a stored null cannot be unboxed here; each delay must be
            // written with a real value, for example TimeSpan.FromMinutes(5).
            Course2PrintToCookingDelay = (TimeSpan)info.GetValue("Course2PrintToCookingDelay", typeof(TimeSpan));
            Course3PrintToCookingDelay = (TimeSpan)info.GetValue("Course3PrintToCookingDelay", typeof(TimeSpan));
            Course4PrintToCookingDelay = (TimeSpan)info.GetValue("Course4PrintToCookingDelay", typeof(TimeSpan));
            HighCourseDelayInterval = (TimeSpan)info.GetValue("HighCourseDelayInterval", typeof(TimeSpan));
            DishesOverdueInterval = (TimeSpan)info.GetValue("DishesOverdueInterval", typeof(TimeSpan));
            NotifyWaitersOnCookingComplete = (bool)info.GetValue("NotifyWaitersOnCookingComplete", typeof(bool));
            PackedStatusOnCookingEnabled = (bool)info.GetValue("PackedStatusOnCookingEnabled", typeof(bool));
            DishesSelectionMode = (DishesSelectionMode)info.GetValue("DishesSelectionMode", typeof(DishesSelectionMode));
            GroupKitchenProdutsByCookingPlace = (bool)info.GetValue("GroupKitchenProdutsByCookingPlace", typeof(bool));
            ShowFullKitchenProductComment = (bool)info.GetValue("ShowFullKitchenProductComment", typeof(bool));
            AllowChangeStatusSpecificDishByClickingName = (bool)info.GetValue("AllowChangeStatusSpecificDishByClickingName", typeof(bool));
            OrderKitchenModifiersByFastCode = (bool)info.GetValue("OrderKitchenModifiersByFastCode", typeof(bool));
            // The list comes back as whatever serializable list was written, and its
            // TimePeakInterval elements are restored through their own constructor. A null list
            // stays null.
            TimePeakIntervals = (IReadOnlyList<ITimePeakInterval>)info.GetValue("TimePeakIntervals", typeof(IReadOnlyList<ITimePeakInterval>));
            BeforeTimePeakModeChangeInterval = (TimeSpan)info.GetValue("BeforeTimePeakModeChangeInterval", typeof(TimeSpan));
        }

        /// <summary>
        /// Under code access security, the LinkDemand limits direct callers to those holding
        /// SerializationFormatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected with ArgumentNullException before any value is written.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("ServeDishesAsFastAsPossible", ServeDishesAsFastAsPossible);
            info.AddValue("CourseDishesCookingMode", CourseDishesCookingMode);
            info.AddValue("AutoServeCompletedDishes", AutoServeCompletedDishes);
            info.AddValue("Course2PrintToCookingDelay", Course2PrintToCookingDelay);
            info.AddValue("Course3PrintToCookingDelay", Course3PrintToCookingDelay);
            info.AddValue("Course4PrintToCookingDelay", Course4PrintToCookingDelay);
            info.AddValue("HighCourseDelayInterval", HighCourseDelayInterval);
            info.AddValue("DishesOverdueInterval", DishesOverdueInterval);
            info.AddValue("NotifyWaitersOnCookingComplete", NotifyWaitersOnCookingComplete);
            info.AddValue("PackedStatusOnCookingEnabled", PackedStatusOnCookingEnabled);
            info.AddValue("DishesSelectionMode", DishesSelectionMode);
            info.AddValue("GroupKitchenProdutsByCookingPlace", GroupKitchenProdutsByCookingPlace);
            info.AddValue("ShowFullKitchenProductComment", ShowFullKitchenProductComment);
            info.AddValue("AllowChangeStatusSpecificDishByClickingName", AllowChangeStatusSpecificDishByClickingName);
            info.AddValue("OrderKitchenModifiersByFastCode", OrderKitchenModifiersByFastCode);
            // The list is added as one object, and the formatter then serializes each
            // ITimePeakInterval element in turn.
            info.AddValue("TimePeakIntervals", TimePeakIntervals);
            info.AddValue("BeforeTimePeakModeChangeInterval", BeforeTimePeakModeChangeInterval);
        }
    }
}
