using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Order alerts: each alert has a Show flag, off by default, and a threshold. Thresholds are
    /// minutes except LargeTotalSumThreshold, which is a sum and defaults to 2000.
    /// </summary>
    [DataClass( "OrderAlertSettings" )]
    public class OrderAlertSettings {

        /// <summary>
        /// Показывать предупреждение о времени с открытия заказа.
        /// </summary>
        [HasDefaultValue]
        private bool timeSinceOpeningShow = false;

        /// <summary>
        /// Порог предупреждения о времени с момента открытия заказа, минут.
        /// </summary>
        [HasDefaultValue]
        private int timeSinceOpeningThresholdMinutes = 180;

        public bool TimeSinceOpeningShow {
            get {
                return timeSinceOpeningShow;
            }
            set {
                timeSinceOpeningShow = value;
            }
        }

        /// <summary>
        /// Defaults to 180 minutes, i.e. three hours after the order is opened.
        /// </summary>
        public int TimeSinceOpeningThresholdMinutes {
            get {
                return timeSinceOpeningThresholdMinutes;
            }
            set {
                timeSinceOpeningThresholdMinutes = value;
            }
        }


        /// <summary>
        /// Показывать предупреждение о большой сумме заказа.
        /// </summary>
        [HasDefaultValue]
        private bool largeTotalSumShow = false;

        /// <summary>
        /// Порог предупреждения о большой сумме заказа.
        /// </summary>
        [HasDefaultValue]
        private int largeTotalSumThreshold = 2000;

        public bool LargeTotalSumShow {
            get {
                return largeTotalSumShow;
            }
            set {
                largeTotalSumShow = value;
            }
        }

        /// <summary>
        /// The threshold is an int, so only whole amounts can be stored; no range check.
        /// </summary>
        public int LargeTotalSumThreshold {
            get {
                return largeTotalSumThreshold;
            }
            set {
                largeTotalSumThreshold = value;
            }
        }


        /// <summary>
        /// Показывать предупреждение о времени с момента печати пречека.
        /// </summary>
        [HasDefaultValue]
        private bool longPrechequeShow = false;

        /// <summary>
        /// Порог предупреждения о времени с момента печати пречека, минут.
        /// </summary>
        [HasDefaultValue]
        private int longPrechequeThresholdMinutes = 20;

        public bool LongPrechequeShow {
            get {
                return longPrechequeShow;
            }
            set {
                longPrechequeShow = value;
            }
        }

        /// <summary>
        /// Defaults to 20 minutes after the precheque is printed.
        /// </summary>
        public int LongPrechequeThresholdMinutes {
            get {
                return longPrechequeThresholdMinutes;
            }
            set {
                longPrechequeThresholdMinutes = value;
            }
        }

        /// <summary>
        /// Показывать предупреждение о времени ожидания оформления заказа на кухне.
        /// </summary>
        [HasDefaultValue]
        private bool cookingDelayShow = false;

        /// <summary>
        /// Порог предупреждения о времени ожидания оформления заказа на кухне, минут.
        /// </summary>
        [HasDefaultValue]
        private int cookingDelayThresholdMinutes = 10;

        public bool CookingDelayShow {
            get {
                return cookingDelayShow;
            }
            set {
                cookingDelayShow = value;
            }
        }

        /// <summary>
        /// Defaults to 10 minutes, the same as ServingDelayThresholdMinutes.
        /// </summary>
        public int CookingDelayThresholdMinutes {
            get {
                return cookingDelayThresholdMinutes;
            }
            set {
                cookingDelayThresholdMinutes = value;
            }
        }

        /// <summary>
        /// Показывать предупреждение о времени выполнения заказа на кухне.
        /// </summary>
        [HasDefaultValue]
        private bool servingDelayShow = false;

        /// <summary>
        /// Порог предупреждения о времени выполнения заказа на кухне, минут.
        /// </summary>
        [HasDefaultValue]
        private int servingDelayThresholdMinutes = 10;

        public bool ServingDelayShow {
            get {
                return servingDelayShow;
            }
            set {
                servingDelayShow = value;
            }
        }

        public int ServingDelayThresholdMinutes {
            get {
                return servingDelayThresholdMinutes;
            }
            set {
                servingDelayThresholdMinutes = value;
            }
        }

        /// <summary>
        /// Показывать предупреждение о времени без официанта.
        /// </summary>
        [HasDefaultValue]
        private bool unattendedTimeShow = false;

        /// <summary>
        /// Порог предупреждения о времени без официанта, минут.
        /// </summary>
        [HasDefaultValue]
        private int unattendedTimeThresholdMinutes = 30;

        public bool UnattendedTimeShow {
            get {
                return unattendedTimeShow;
            }
            set {
                unattendedTimeShow = value;
            }
        }

        /// <summary>
        /// Defaults to 30 minutes. None of the threshold setters check for zero or negative values.
        /// </summary>
        public int UnattendedTimeThresholdMinutes {
            get {
                return unattendedTimeThresholdMinutes;
            }
            set {
                unattendedTimeThresholdMinutes = value;
            }
        }

    }
}
