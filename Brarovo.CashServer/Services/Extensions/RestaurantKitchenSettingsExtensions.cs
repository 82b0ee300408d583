/*
 * Returns how long a dish of a given course waits before it is printed to the kitchen. The
 * settings argument is only checked for null, and every delay is read from
 * ServiceFactory.Instance.Config. Courses 2 to 4 have their own configured delays, and higher
 * courses extend the course 4 delay step by step.
 */
using System;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class RestaurantKitchenSettingsExtensions
    {
        /// <summary>
        /// Задержка печати на кухне для блюд определенного курса
        /// </summary>
        /// <param name="settings">Настройки кухни</param>
        /// <param name="course">Номер курса</param>
        /// <returns>Величина задержки для блюд курса</returns>
        /// <exception cref="ArgumentOutOfRangeException">Номер курса выходит за рамки</exception>
        /// <exception cref="ArgumentNullException">Настройки кухни пусты</exception>
        public static TimeSpan GetPrintToCookingDelayFor(this IRestaurantKitchenSettings settings, int course)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // Only courses 2 to 20 are accepted, so course 1 or 21 throws before any config is
            // read.
            if (course < 2 || course > 20)
            {
                throw new ArgumentOutOfRangeException(
                    "course",
                    course,
                    string.Format("Only [2; {0}] courses have print to cooking delay setting.",
                                  20));
            }
            if (course == 2)
            {
                return ServiceFactory.Instance.Config.Course2PrintToCookingDelay;
            }
            if (course == 3)
            {
                return ServiceFactory.Instance.Config.Course3PrintToCookingDelay;
            }
            if (course == 4)
            {
                return ServiceFactory.Instance.Config.Course4PrintToCookingDelay;
            }
            // For courses 5 to 20, the delay grows linearly by HighCourseDelayInterval per course
            // above 4. For example, course 7 gives the course 4 delay plus 3 ×
            // HighCourseDelayInterval.
            return ServiceFactory.Instance.Config.Course4PrintToCookingDelay
                    + TimeSpan.FromTicks(ServiceFactory.Instance.Config.HighCourseDelayInterval.Ticks * (course - 4));
        }
    }
}
