/*
 * Holds a restaurant's kitchen settings: a course cooking mode, print-to-cooking delays for
 * courses 2 to 4, overdue and peak intervals, display flags and a list of peak time intervals.
 * GetObjectData writes each property under its own name, and the private constructor reads the
 * same names back. Neither side checks or defaults any value, so what is saved is exactly what is
 * restored.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview2.Data.Kitchen
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Настройки кухни ресторана
    /// </summary>
    [Serializable]
    sealed class RestaurantKitchenSettings : IRestaurantKitchenSettings, ISerializable
    {
        /// <inheritdoc />
        public RestaurantKitchenSettings()
        {
        }

        /// <inheritdoc />
        public bool ServeDishesAsFastAsPossible { get; set; }

        /// <inheritdoc />
        public CourseDishesCookingMode CourseDishesCookingMode { get; set; }

        /// <inheritdoc />
        public bool AutoServeCompletedDishes { get; set; }

        /// <inheritdoc />
        public TimeSpan Course2PrintToCookingDelay { get; set; }

        /// <inheritdoc />
        public TimeSpan Course3PrintToCookingDelay { get; set; }

        /// <inheritdoc />
        public TimeSpan Course4PrintToCookingDelay { get; set; }

        /// <inheritdoc />
        public TimeSpan HighCourseDelayInterval { get; set; }

        /// <inheritdoc />
        public TimeSpan DishesOverdueInterval { get; set; }

        /// <inheritdoc />
        public bool NotifyWaitersOnCookingComplete { get; set; }

        /// <inheritdoc />
        public bool PackedStatusOnCookingEnabled { get; set; }

        /// <inheritdoc />
        public DishesSelectionMode DishesSelectionMode { get; set; }

        /// <inheritdoc />
        public bool GroupKitchenProdutsByCookingPlace { get; set; }

        /// <inheritdoc />
        public bool ShowFullKitchenProductComment { get; set; }

        /// <inheritdoc />
        public bool AllowChangeStatusSpecificDishByClickingName { get; set; }

        /// <inheritdoc />
        public bool OrderKitchenModifiersByFastCode { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<ITimePeakInterval> TimePeakIntervals { get; internal set; }

        /// <inheritdoc />
        public TimeSpan BeforeTimePeakModeChangeInterval { get; set; }

        #region Сериализация и десериализация

        /// <summary>
        /// Callers must hold the SerializationFormatter permission to link to this method; a null
        /// info is rejected with ArgumentNullException before any value is written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("ServeDishesAsFastAsPossible", ServeDishesAsFastAsPossible);
            // Enum settings such as CourseDishesCookingMode and DishesSelectionMode are stored
            // boxed as their enum type and unboxed with a direct cast.
            info.AddValue("CourseDishesCookingMode", CourseDishesCookingMode);
            info.AddValue("AutoServeCompletedDishes", AutoServeCompletedDishes);
            // The delays are non-nullable TimeSpan values, so an unset delay round-trips as
            // TimeSpan.Zero, and a delay of 5 minutes is stored and restored as 00:05:00.
            info.AddValue("Course2PrintToCookingDelay", Course2PrintToCookingDelay);
            info.AddValue("Course3PrintToCookingDelay", Course3PrintToCookingDelay);
            info.AddValue("Course4PrintToCookingDelay", Course4PrintToCookingDelay);
            info.AddValue("HighCourseDelayInterval", HighCourseDelayInterval);
            info.AddValue("DishesOverdueInterval", DishesOverdueInterval);
            info.AddValue("NotifyWaitersOnCookingComplete", NotifyWaitersOnCookingComplete);
            info.AddValue("PackedStatusOnCookingEnabled", PackedStatusOnCookingEnabled);
            info.AddValue("DishesSelectionMode", DishesSelectionMode);
            // This key string and the one in the constructor must stay exactly as written,
            // spelling included, because stored data is read back by this name.
            info.AddValue("GroupKitchenProdutsByCookingPlace", GroupKitchenProdutsByCookingPlace);
            info.AddValue("ShowFullKitchenProductComment", ShowFullKitchenProductComment);
            info.AddValue("AllowChangeStatusSpecificDishByClickingName", AllowChangeStatusSpecificDishByClickingName);
            info.AddValue("OrderKitchenModifiersByFastCode", OrderKitchenModifiersByFastCode);
            // TimePeakIntervals is saved as the list object itself, so the concrete list and each
            // ITimePeakInterval in it must be serializable; TimePeakInterval in this namespace
            // writes its own fields through ISerializable.
            info.AddValue("TimePeakIntervals", TimePeakIntervals);
            info.AddValue("BeforeTimePeakModeChangeInterval", BeforeTimePeakModeChangeInterval);
        }

        /// <summary>
        /// Deserializing constructor reached by the formatter through reflection. Each key must
        /// exist in the stored data, because GetValue throws SerializationException for a missing
        /// name, so a new setting needs matching changes here and in GetObjectData.
        /// </summary>
        RestaurantKitchenSettings(SerializationInfo info, StreamingContext context)
        {
            ServeDishesAsFastAsPossible = (bool)info.GetValue("ServeDishesAsFastAsPossible", typeof(bool));
            CourseDishesCookingMode = (CourseDishesCookingMode)info.GetValue("CourseDishesCookingMode", typeof(CourseDishesCookingMode));
            AutoServeCompletedDishes = (bool)info.GetValue("AutoServeCompletedDishes", typeof(bool));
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
            // The internal setter lets this constructor and other code in the same assembly assign
            // the list, while public consumers can only read it.
            TimePeakIntervals = (IReadOnlyList<ITimePeakInterval>)info.GetValue("TimePeakIntervals", typeof(IReadOnlyList<ITimePeakInterval>));
            // Like the other intervals, this is unboxed as a plain TimeSpan, so 00:10:00 saved
            // here comes back as 00:10:00.
            BeforeTimePeakModeChangeInterval = (TimeSpan)info.GetValue("BeforeTimePeakModeChangeInterval", typeof(TimeSpan));
        }

        #endregion
    }
}
