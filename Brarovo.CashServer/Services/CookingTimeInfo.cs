/*
 * Immutable value describing whether the kitchen is in peak mode and whether that mode comes from
 * manual settings or from a schedule. Instances are built only through the two factory methods,
 * because the constructor is private. The schedule factory sets both peak flags to the same value
 * and may carry the next scheduled switch; that switch can be read only in schedule mode. Equality
 * compares all four fields, and the switch info is compared through ScheduleSwitchInfo's own value
 * equality.
 */
using System;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Данные о режиме работы кухни
    /// </summary>
    public sealed class CookingTimeInfo : IEquatable<CookingTimeInfo> {
        private readonly bool isTimePeak;
        private readonly bool isTimePeakBySchedule;
        private readonly bool bySchedule;
        private readonly ScheduleSwitchInfo nextScheduleSwitchInfo;

        private CookingTimeInfo(bool isTimePeak, bool isTimePeakBySchedule, bool bySchedule, ScheduleSwitchInfo nextScheduleSwitchInfo) {
            this.isTimePeak = isTimePeak;
            this.isTimePeakBySchedule = isTimePeakBySchedule;
            this.bySchedule = bySchedule;
            this.nextScheduleSwitchInfo = nextScheduleSwitchInfo;
        }

        /// <summary>
        /// Manual mode sets bySchedule to false and stores no switch info, so reading
        /// NextScheduleSwitchInfo on the result throws.
        /// </summary>
        public static CookingTimeInfo FromManualCookingTimeSettings(bool isTimePeak, bool isTimePeakBySchedule)
            => new CookingTimeInfo(isTimePeak, isTimePeakBySchedule, false, null);

        /// <summary>
        /// Schedule mode copies isTimePeak into IsTimePeakBySchedule, so the two flags always agree
        /// for these instances. The switch info may be left null.
        /// </summary>
        public static CookingTimeInfo FromSchedule(bool isTimePeak, ScheduleSwitchInfo nextScheduleSwitchInfo = null)
            => new CookingTimeInfo(isTimePeak, isTimePeak, true, nextScheduleSwitchInfo);

        public bool IsTimePeak => isTimePeak;

        public bool IsTimePeakBySchedule => isTimePeakBySchedule;

        public bool BySchedule => bySchedule;

        public ScheduleSwitchInfo NextScheduleSwitchInfo {
            get {
                // Throws InvalidOperationException for instances made by
                // FromManualCookingTimeSettings. In schedule mode it returns the stored value,
                // which can still be null.
                if(!bySchedule) {
                    throw new InvalidOperationException();
                }
                return nextScheduleSwitchInfo;
            }
        }

        #region Equality-related members

        public bool Equals(CookingTimeInfo other) {
            if(ReferenceEquals(other, null)) {
                return false;
            }
            if(ReferenceEquals(this, other)) {
                return true;
            }
            // The static object.Equals treats two null switch infos as equal. Otherwise it defers
            // to ScheduleSwitchInfo's value equality.
            return isTimePeak == other.isTimePeak
                && isTimePeakBySchedule == other.isTimePeakBySchedule
                && bySchedule == other.bySchedule
                && Equals(nextScheduleSwitchInfo, other.nextScheduleSwitchInfo);
        }

        public override bool Equals(object obj) {
            if(obj == null) {
                return false;
            }
            if(ReferenceEquals(this, obj)) {
                return true;
            }
            return obj is CookingTimeInfo && Equals((CookingTimeInfo) obj);
        }

        public override int GetHashCode() {
            unchecked {
                var hashCode = isTimePeak.GetHashCode();
                hashCode = (hashCode * 397) ^ isTimePeakBySchedule.GetHashCode();
                hashCode = (hashCode * 397) ^ bySchedule.GetHashCode();
                // Each field is folded in by multiplying the running hash by 397 and XOR-ing the
                // next field's hash. A null switch info adds 0, which stays consistent with Equals
                // treating two nulls as equal.
                hashCode = (hashCode * 397) ^ (nextScheduleSwitchInfo != null ? nextScheduleSwitchInfo.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Both operators go through object.Equals(left, right): two null operands compare equal,
        /// and a single null compares unequal.
        /// </summary>
        public static bool operator ==(CookingTimeInfo left, CookingTimeInfo right) => Equals(left, right);

        public static bool operator !=(CookingTimeInfo left, CookingTimeInfo right) => !Equals(left, right);

        #endregion
    }
}
