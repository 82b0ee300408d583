using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// NEVER turns the backup timer off. The other values set how often it runs.
    /// </summary>
    [DataClassAttribute("BackupTimerSchedule")]
    public enum BackupTimerSchedule {
        /// <summary>
        /// Одного раза в день
        /// </summary>
        ONE_PER_DAY,
        /// <summary>
        /// Одного раза в неделю
        /// </summary>
        ONE_PER_WEEK,
        /// <summary>
        /// Отключен
        /// </summary>
        NEVER,
    }
}
