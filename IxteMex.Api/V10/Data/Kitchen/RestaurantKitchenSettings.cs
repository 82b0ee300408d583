/*
 * Holds kitchen-wide restaurant settings: delays before later courses print, overdue and pre-peak
 * intervals, dish selection and display flags, and a list of peak-load time windows. The object is
 * plain data with hand-written runtime serialization. GetObjectData writes every property under a
 * key equal to its name, and the private constructor reads the same keys back into the same
 * properties. No value is checked or derived here, so the delays, intervals and flags round-trip
 * exactly as they were set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10.Data.Kitchen
{
    /// <summary>
    /// Serializable together with ISerializable makes the formatter call GetObjectData and the
    /// private constructor instead of copying fields.
    /// </summary>
    [Serializable]
    internal sealed class RestaurantKitchenSettings : IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings, ISerializable
    {
        /// <summary>
        /// Every flag starts false, every TimeSpan starts at TimeSpan.Zero, and TimePeakIntervals
        /// stays null until code in the assembly assigns it.
        /// </summary>
        public RestaurantKitchenSettings()
        {
        }

        #region IRestaurantKitchenSettings Members

        // Флаг, указывающий, что необходимо выдавать блюда как можно быстрее
        public bool ServeDishesAsFastAsPossible { get; set; }

        // Способ подачи блюд (режим приготовления блюд)
        public CourseDishesCookingMode CourseDishesCookingMode { get; set; }

        // Автоматически подавать приготовленные блюда
        public bool AutoServeCompletedDishes { get; set; }

        // Задержка печати 2 блюда
        public TimeSpan Course2PrintToCookingDelay { get; set; }

        // Задержка печати 3 блюда
        public TimeSpan Course3PrintToCookingDelay { get; set; }

        // Задержка печати 4 блюда
        public TimeSpan Course4PrintToCookingDelay { get; set; }

        /// <summary>
        /// Round-trips under the key HighCourseDelayInterval in the same way as the numbered course
        /// delays, and starts at TimeSpan.Zero.
        /// </summary>
        public TimeSpan HighCourseDelayInterval { get; set; }

        // Интервал просрочки блюд
        public TimeSpan DishesOverdueInterval { get; set; }

        // Уведомлять официантов о готовности блюд
        public bool NotifyWaitersOnCookingComplete { get; set; }

        // Использовать промежуточный статус "Упаковка" для приготовления сущности
        public bool PackedStatusOnCookingEnabled { get; set; }

        // Метод выбора блюд для готовки
        public DishesSelectionMode DishesSelectionMode { get; set; }

        // Флаг группировки блюд на кухне по типу места приготовления
        public bool GroupKitchenProdutsByCookingPlace { get; set; }

        // Флаг отображения полного комментария в элементе заказа кухни
        public bool ShowFullKitchenProductComment { get; set; }

        // Флаг смены статуса блюда при нажатии на наименование блюда
        public bool AllowChangeStatusSpecificDishByClickingName { get; set; }

        // Флаг упорядочивания модификаторов по быстрому коду
        public bool OrderKitchenModifiersByFastCode { get; set; }

        // Интервалы пиковой загруженности
        public IReadOnlyList<ITimePeakInterval> TimePeakIntervals { get; internal set; }

        // Время до начала режима пиковой загрузки
        public TimeSpan BeforeTimePeakModeChangeInterval { get; set; }

        #endregion

        #region ISerializable
        /// <summary>
        /// Для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private RestaurantKitchenSettings(SerializationInfo info, StreamingContext context)
        {
            // Each GetValue throws SerializationException if its key is missing, so every key
            // written in GetObjectData must appear here with the same spelling.
            ServeDishesAsFastAsPossible = (bool)info.GetValue("ServeDishesAsFastAsPossible", typeof(bool));
            CourseDishesCookingMode = (CourseDishesCookingMode)info.GetValue("CourseDishesCookingMode", typeof(CourseDishesCookingMode));
            AutoServeCompletedDishes = (bool)info.GetValue("AutoServeCompletedDishes", typeof(bool));
            // TimeSpan values are stored boxed and unboxed by the cast; because these properties
            // are not nullable, a value written by GetObjectData is never null here.
            Course2PrintToCookingDelay = (TimeSpan)info.GetValue("Course2PrintToCookingDelay", typeof(TimeSpan));
            Course3PrintToCookingDelay = (TimeSpan)info.GetValue("Course3PrintToCookingDelay", typeof(TimeSpan));
            Course4PrintToCookingDelay = (TimeSpan)info.GetValue("Course4PrintToCookingDelay", typeof(TimeSpan));
            HighCourseDelayInterval = (TimeSpan)info.GetValue("HighCourseDelayInterval", typeof(TimeSpan));
            DishesOverdueInterval = (TimeSpan)info.GetValue("DishesOverdueInterval", typeof(TimeSpan));
            NotifyWaitersOnCookingComplete = (bool)info.GetValue("NotifyWaitersOnCookingComplete", typeof(bool));
            PackedStatusOnCookingEnabled = (bool)info.GetValue("PackedStatusOnCookingEnabled", typeof(bool));
            DishesSelectionMode = (DishesSelectionMode)info.GetValue("DishesSelectionMode", typeof(DishesSelectionMode));
            // This key must match the string in GetObjectData character for character, including
            // the spelling GroupKitchenProdutsByCookingPlace.
            GroupKitchenProdutsByCookingPlace = (bool)info.GetValue("GroupKitchenProdutsByCookingPlace", typeof(bool));
            ShowFullKitchenProductComment = (bool)info.GetValue("ShowFullKitchenProductComment", typeof(bool));
            AllowChangeStatusSpecificDishByClickingName = (bool)info.GetValue("AllowChangeStatusSpecificDishByClickingName", typeof(bool));
            OrderKitchenModifiersByFastCode = (bool)info.GetValue("OrderKitchenModifiersByFastCode", typeof(bool));
            // Comes back as the list object that was stored, and each element is rebuilt by its
            // own serialization code, such as TimePeakInterval's constructor. A null list that
            // GetObjectData wrote reads back as null.
            TimePeakIntervals = (IReadOnlyList<ITimePeakInterval>)info.GetValue("TimePeakIntervals", typeof(IReadOnlyList<ITimePeakInterval>));
            // This is the last key read. A property added to the class needs a read here and a
            // matching AddValue in GetObjectData.
            BeforeTimePeakModeChangeInterval = (TimeSpan)info.GetValue("BeforeTimePeakModeChangeInterval", typeof(TimeSpan));
        }

        /// <summary>
        /// Заполняет SerializationInfo данными, необходимыми для сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before anything is added.
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            // Reads look keys up by name, so the order of these writes need not follow the order
            // of the reads; only the names and types must agree.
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
            // Stores the list reference, so the formatter serializes its runtime type and every
            // element it reaches.
            info.AddValue("TimePeakIntervals", TimePeakIntervals);
            info.AddValue("BeforeTimePeakModeChangeInterval", BeforeTimePeakModeChangeInterval);
        }
        #endregion
    }
}
