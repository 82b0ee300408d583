/*
 * Settings for the working day: a close time and a flag for displaying the employee. The public
 * constructor sets both, and plain properties can reassign them.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Настройки рабочего дня.
    /// </summary>
    [DataClass("OperationalDaySettings")]
    public class OperationalDaySettings
    {
        /// <summary>
        /// Unlike the start time in BusinessDateSettings, this field has no null check in either
        /// the constructor or the setter.
        /// </summary>
        private DayTime dayCloseTime;
        private bool displayEmployee;

        protected OperationalDaySettings()
        { }

        public OperationalDaySettings(DayTime dayCloseTime, bool displayEmployee)
        {
            this.dayCloseTime = dayCloseTime;
            this.displayEmployee = displayEmployee;
        }

        /// <summary>
        /// Время закрытия рабочего дня.
        /// </summary>
        public DayTime DayCloseTime
        {
            get { return dayCloseTime; }
            set { dayCloseTime = value; }
        }

        public bool DisplayEmployee
        {
            get { return displayEmployee; }
            set { displayEmployee = value; }
        }
    }
}
