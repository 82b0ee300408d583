using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Настройки кухни ресторана.
    /// </summary>
    internal sealed class RestaurantKitchenSettings : IRestaurantKitchenSettings
    {
        /// <summary>
        /// Признак, что блюда следует готовить и подавать как можно быстрее.
        /// </summary>
        private readonly Boolean serveDishesAsFastAsPossible;

        /// <summary>
        /// Режим приготовления блюд по курсам.
        /// </summary>
        private readonly CourseDishesCookingMode courseDishesCookingMode;

        /// <summary>
        /// Признак, что готовые блюда нужно автоматически подавать.
        /// </summary>
        private readonly Boolean autoServeCompletedDishes;

        /// <summary>
        /// Задержка между временем печати второго блюда и началом его приготовления.
        /// </summary>
        private readonly TimeSpan course2PrintToCookingDelay;

        /// <summary>
        /// Задержка между временем печати третьего блюда и началом его приготовления.
        /// </summary>
        private readonly TimeSpan course3PrintToCookingDelay;

        /// <summary>
        /// Задержка между временем печати четвертого блюда и началом его приготовления.
        /// </summary>
        private readonly TimeSpan course4PrintToCookingDelay;

        /// <summary>
        /// Промежуток времени для блюд из следующих курсов, в течение которого сервер не будет предлагать команды по их запуску в работу.
        /// </summary>
        private readonly TimeSpan highCourseDelayInterval;

        /// <summary>
        /// Время, спустя которое готовые блюда считаются просроченными и требуют обработки.
        /// </summary>
        private readonly TimeSpan dishesOverdueInterval;

        /// <summary>
        /// Нужно ли оповещать официанта при готовности блюд заказа.
        /// </summary>
        private readonly Boolean notifyWaitersOnCookingComplete;

        /// <summary>
        /// Режим упаковки блюд.
        /// </summary>
        private readonly Boolean packedStatusOnCookingEnabled;

        /// <summary>
        /// Способ выбора блюда.
        /// </summary>
        private readonly DishesSelectionMode dishesSelectionMode;

        /// <summary>
        /// Группировать блюда в мобильном дисплее кухни по рабочим местам
        /// </summary>
        private readonly Boolean groupKitchenProdutsByCookingPlace;

        /// <summary>
        /// Показывать полные комментарии к блюду на экранах подготовки и выдачи
        /// </summary>
        private readonly Boolean showFullKitchenProductComment;

        /// <summary>
        /// Разрешить смену статуса по нажатии на блюдо подготовки
        /// </summary>
        private readonly Boolean allowChangeStatusSpecificDishByClickingName;

        /// <summary>
        /// Сортировать модификаторы на кухонных бланках по fast-коду.
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly Boolean orderKitchenModifiersByFastCode;

        /// <summary>
        /// Установки пиковых окон.
        /// </summary>
        [DefaultCollectionItemType(typeof(TimePeakInterval))]
        private readonly List<ITimePeakInterval> timePeakIntervals;

        /// <summary>
        /// Промежуток времени в секундах за которое следует предупредить о добавлении блюда превышающего норму.
        /// </summary>
        private readonly TimeSpan beforeTimePeakModeChangeInterval;

        /// <summary>
        /// Private parameterless constructor for deserialization; fields then come from the
        /// serialized data, and timePeakIntervals may stay null.
        /// </summary>
        private RestaurantKitchenSettings()
        {
        }

        /// <summary>
        /// Создает настройки кухни.
        /// </summary>
        public RestaurantKitchenSettings(Brarovo.Data.CafeSetup cafeSetup)
        {
            // The source is dereferenced for every field below, so a null is rejected up front
            // with a clear argument name.
            if (cafeSetup == null)
            {
                throw new ArgumentNullException("cafeSetup");
            }

            this.serveDishesAsFastAsPossible = cafeSetup.ServeDishesAsFastAsPossible;
            // The enum is mapped case by case instead of cast, so a value added on the back office
            // side fails loudly here instead of turning into an undefined local value.
            this.courseDishesCookingMode = ConvertCourseDishesCookingModeEnum(cafeSetup.CourseDishesCookingMode);
            this.autoServeCompletedDishes = cafeSetup.AutoServeCompletedDishes;
            // Course delays arrive as whole minutes; for example 15 gives a 00:15:00 span.
            this.course2PrintToCookingDelay = TimeSpan.FromMinutes(cafeSetup.Course2PrintToCookingDelayMinutes);
            this.course3PrintToCookingDelay = TimeSpan.FromMinutes(cafeSetup.Course3PrintToCookingDelayMinutes);
            this.course4PrintToCookingDelay = TimeSpan.FromMinutes(cafeSetup.Course4PrintToCookingDelayMinutes);
            this.highCourseDelayInterval = TimeSpan.FromMinutes(cafeSetup.HighCourseDelayIntervalMinutes);
            // Unlike the course delays, the overdue interval arrives in seconds; for example 90
            // gives 00:01:30.
            this.dishesOverdueInterval = TimeSpan.FromSeconds(cafeSetup.DishesOverdueIntervalSeconds);
            this.notifyWaitersOnCookingComplete = cafeSetup.NotifyWaitersOnCookingComplete;
            this.packedStatusOnCookingEnabled = cafeSetup.PackedStatusOnCookingEnabled;
            this.dishesSelectionMode = ConvertDishesSelectionEnum(cafeSetup.DishesSelectionMode);
            this.groupKitchenProdutsByCookingPlace = cafeSetup.GroupKitchenProdutsByCookingPlace;
            this.showFullKitchenProductComment = cafeSetup.ShowFullKitchenProductComment;
            this.allowChangeStatusSpecificDishByClickingName = cafeSetup.AllowChangeStatusSpecificDishByClickingName;
            this.orderKitchenModifiersByFastCode = cafeSetup.OrderKitchenModifiersByFastCode;
            // Also in seconds, not minutes.
            beforeTimePeakModeChangeInterval = TimeSpan.FromSeconds(cafeSetup.BeforeTimePeakModeChangeIntervalSeconds);
            // With no peak intervals the list is left null rather than empty; the
            // TimePeakIntervals getter and GetHashCode both treat null as empty.
            if (!cafeSetup.TimePeakIntervals.IsEmpty())
            {
                // Capacity is preset from the source count because every source interval is copied
                // one to one.
                this.timePeakIntervals = new List<ITimePeakInterval>(cafeSetup.TimePeakIntervals.Count);
                foreach (var timePeakInterval in cafeSetup.TimePeakIntervals)
                {
                    this.timePeakIntervals.Add(new Brarovo.CashServer.Data.Entities.CashServerEntities.TimePeakInterval(timePeakInterval));
                }
            }
        }

        /// <summary>
        /// Признак, что блюда следует готовить и подавать как можно быстрее.
        /// </summary>
        public Boolean ServeDishesAsFastAsPossible
        {
            get { return serveDishesAsFastAsPossible; }
        }

        /// <summary>
        /// Режим приготовления блюд по курсам.
        /// </summary>
        public CourseDishesCookingMode CourseDishesCookingMode
        {
            get { return courseDishesCookingMode; }
        }

        /// <summary>
        /// Признак, что готовые блюда нужно автоматически подавать.
        /// </summary>
        public Boolean AutoServeCompletedDishes
        {
            get { return autoServeCompletedDishes; }
        }

        /// <summary>
        /// Задержка между временем печати второго блюда и началом его приготовления.
        /// </summary>
        public TimeSpan Course2PrintToCookingDelay
        {
            get { return course2PrintToCookingDelay; }
        }

        /// <summary>
        /// Задержка между временем печати третьего блюда и началом его приготовления.
        /// </summary>
        public TimeSpan Course3PrintToCookingDelay
        {
            get { return course3PrintToCookingDelay; }
        }

        /// <summary>
        /// Задержка между временем печати четвертого блюда и началом его приготовления.
        /// </summary>
        public TimeSpan Course4PrintToCookingDelay
        {
            get { return course4PrintToCookingDelay; }
        }

        /// <summary>
        /// Промежуток времени для блюд из следующих курсов, в течение которого сервер не будет предлагать команды по их запуску в работу.
        /// </summary>
        public TimeSpan HighCourseDelayInterval
        {
            get { return highCourseDelayInterval; }
        }

        /// <summary>
        /// Время, спустя которое готовые блюда считаются просроченными и требуют обработки.
        /// </summary>
        public TimeSpan DishesOverdueInterval
        {
            get { return dishesOverdueInterval; }
        }

        /// <summary>
        /// Нужно ли оповещать официанта при готовности блюд заказа.
        /// </summary>
        public Boolean NotifyWaitersOnCookingComplete
        {
            get { return notifyWaitersOnCookingComplete; }
        }

        /// <summary>
        /// Режим упаковки блюд.
        /// </summary>
        public Boolean PackedStatusOnCookingEnabled
        {
            get { return packedStatusOnCookingEnabled; }
        }

        /// <summary>
        /// Способ выбора блюда.
        /// </summary>
        public DishesSelectionMode DishesSelectionMode
        {
            get { return dishesSelectionMode; }
        }

        /// <summary>
        /// Группировать блюда в мобильном дисплее кухни по рабочим местам
        /// </summary>
        public Boolean GroupKitchenProdutsByCookingPlace
        {
            get { return groupKitchenProdutsByCookingPlace; }
        }

        public Boolean ShowFullKitchenProductComment
        {
            get { return showFullKitchenProductComment; }
        }

        /// <summary>
        /// Разрешить смену статуса по нажатии на блюдо подготовки
        /// </summary>
        public Boolean AllowChangeStatusSpecificDishByClickingName
        {
            get { return allowChangeStatusSpecificDishByClickingName; }
        }

        /// <summary>
        /// Сортировать модификаторы на кухонных бланках по fast-коду.
        /// </summary>
        public Boolean OrderKitchenModifiersByFastCode
        {
            get { return orderKitchenModifiersByFastCode; }
        }

        /// <summary>
        /// Установки пиковых окон.
        /// </summary>
        public IEnumerable<ITimePeakInterval> TimePeakIntervals
        {
            get
            {
                // Callers always get a sequence, never null, even when no peak intervals were
                // configured.
                return this.timePeakIntervals ?? Enumerable.Empty<ITimePeakInterval>();
            }
        }

        /// <summary>
        /// Промежуток времени в секундах за которое следует предупредить о добавлении блюда превышающего норму.
        /// </summary>
        public TimeSpan BeforeTimePeakModeChangeInterval
        {
            get { return beforeTimePeakModeChangeInterval; }
        }

        /// <summary>
        /// The grouping, full comment, click-to-change-status and fast-code sorting flags are not
        /// compared, so two settings differing only in them count as equal.
        /// </summary>
        private Boolean Equals(RestaurantKitchenSettings other)
        {
            return this.serveDishesAsFastAsPossible == other.serveDishesAsFastAsPossible
                    && this.courseDishesCookingMode == other.courseDishesCookingMode
                    && this.autoServeCompletedDishes == other.autoServeCompletedDishes
                    && this.course2PrintToCookingDelay == other.course2PrintToCookingDelay
                    && this.course3PrintToCookingDelay == other.course3PrintToCookingDelay
                    && this.course4PrintToCookingDelay == other.course4PrintToCookingDelay
                    && this.highCourseDelayInterval == other.highCourseDelayInterval
                    && this.dishesOverdueInterval == other.dishesOverdueInterval
                    && this.notifyWaitersOnCookingComplete == other.notifyWaitersOnCookingComplete
                    && this.packedStatusOnCookingEnabled == other.packedStatusOnCookingEnabled
                    && this.dishesSelectionMode == other.dishesSelectionMode
                    && this.beforeTimePeakModeChangeInterval == other.beforeTimePeakModeChangeInterval
                    && this.TimePeakIntervals.SequenceEqual(other.TimePeakIntervals);
        }

        public override Boolean Equals(Object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var other = obj as RestaurantKitchenSettings;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Uses the same fields as Equals, so equal objects hash alike.
        /// </summary>
        public override Int32 GetHashCode()
        {
            unchecked
            {
                var result = this.serveDishesAsFastAsPossible.GetHashCode();
                result = (result * 397) ^ this.courseDishesCookingMode.GetHashCode();
                result = (result * 397) ^ this.autoServeCompletedDishes.GetHashCode();
                result = (result * 397) ^ this.course2PrintToCookingDelay.GetHashCode();
                result = (result * 397) ^ this.course3PrintToCookingDelay.GetHashCode();
                result = (result * 397) ^ this.course4PrintToCookingDelay.GetHashCode();
                result = (result * 397) ^ this.highCourseDelayInterval.GetHashCode();
                result = (result * 397) ^ this.dishesOverdueInterval.GetHashCode();
                result = (result * 397) ^ this.notifyWaitersOnCookingComplete.GetHashCode();
                result = (result * 397) ^ this.packedStatusOnCookingEnabled.GetHashCode();
                result = (result * 397) ^ this.dishesSelectionMode.GetHashCode();
                result = (result * 397) ^ this.beforeTimePeakModeChangeInterval.GetHashCode();
                // Only the count of peak intervals is hashed, which stays consistent with the
                // order-sensitive SequenceEqual in Equals; null and empty both give 0.
                result = (result * 397) ^ (this.timePeakIntervals == null ? 0 : this.timePeakIntervals.Count);
                return result;
            }
        }

        /// <summary>
        /// Throws NotSupportedException for any value not listed, including values added to the
        /// back office enum later.
        /// </summary>
        private static CourseDishesCookingMode ConvertCourseDishesCookingModeEnum(
            Brarovo.Data.CourseDishesCookingMode courseDishesCookingMode)
        {
            switch (courseDishesCookingMode)
            {
                case Brarovo.Data.CourseDishesCookingMode.START_COOKING_AFTER_DELAY:
                    return CourseDishesCookingMode.StartCookingAfterDelay;
                case Brarovo.Data.CourseDishesCookingMode.FINISH_COOKING_AFTER_DELAY:
                    return CourseDishesCookingMode.FinishCookingAfterDelay;
                case Brarovo.Data.CourseDishesCookingMode.BY_SERVE_CHEQUE:
                    return CourseDishesCookingMode.ByServeCheque;
            }

            throw new NotSupportedException(string.Format("The mode of cooking course {0} is not supported.", courseDishesCookingMode));
        }

        /// <summary>
        /// Any selection mode other than the three listed throws NotSupportedException, so new back
        /// office values must be added here.
        /// </summary>
        private static DishesSelectionMode ConvertDishesSelectionEnum(
            Brarovo.Data.DishesSelectionMode dishesSelectionMode)
        {
            if (dishesSelectionMode == Brarovo.Data.DishesSelectionMode.SHORT_CLICK_WITH_POPUP)
            {
                return DishesSelectionMode.ShortClickWithPopup;
            }
            if (dishesSelectionMode == Brarovo.Data.DishesSelectionMode.LONG_CLICK_WITH_POPUP)
            {
                return DishesSelectionMode.LongClickWithPopup;
            }
            if (dishesSelectionMode == Brarovo.Data.DishesSelectionMode.SHORT_CLICK_NO_POPUP)
            {
                return DishesSelectionMode.ShortClickNoPopup;
            }

            throw new NotSupportedException(string.Format("The mode of dishes selection {0} is not supported.", dishesSelectionMode));
        }
    }
}
