/*
 * Immutable value for one switch between the kitchen's normal and peak modes: the moment of the
 * switch and whether to notify about it. Equality and hashing use both fields.
 */
using System;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Информация о переходе между режимами работы кухни, обычным и пик
    /// </summary>
    public sealed class ScheduleSwitchInfo : IEquatable<ScheduleSwitchInfo> {
        private readonly DateTime switchTime;
        private readonly bool showNotification;

        public ScheduleSwitchInfo(DateTime switchTime, bool showNotification) {
            this.switchTime = switchTime;
            this.showNotification = showNotification;
        }

        /// <summary>
        /// Время, когда произойдет переход (в пик или из пика)
        /// </summary>
        public DateTime SwitchTime => switchTime;

        /// <summary>
        /// Уведомлять ли о переходе
        /// </summary>
        public bool ShowNotification => showNotification;

        #region Equality-related members

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind, so a local and a UTC value with
        /// the same ticks count as equal here.
        /// </summary>
        public bool Equals(ScheduleSwitchInfo other) =>
            !ReferenceEquals(other, null) && switchTime == other.switchTime && showNotification == other.showNotification;

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            return obj is ScheduleSwitchInfo && Equals((ScheduleSwitchInfo) obj);
        }

        /// <summary>
        /// Multiplication binds tighter than XOR, so this is (switchTime hash × 397) XOR the flag's
        /// hash.
        /// </summary>
        public override int GetHashCode() => switchTime.GetHashCode() * 397 ^ showNotification.GetHashCode();

        /// <summary>
        /// Both operators go through the static object.Equals, so null operands are handled before
        /// any instance Equals is called.
        /// </summary>
        public static bool operator ==(ScheduleSwitchInfo left, ScheduleSwitchInfo right) => Equals(left, right);

        public static bool operator !=(ScheduleSwitchInfo left, ScheduleSwitchInfo right) => !Equals(left, right);

        #endregion
    }
}
