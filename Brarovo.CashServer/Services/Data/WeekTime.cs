/*
 * Represents a point within a repeating week as a day plus a time of day, compared by value. Its
 * constructor keeps the time in the range from zero up to, but not including, one day.
 */
using System;

namespace Brarovo.CashServer.Services.Data {
  public struct WeekTime : IEquatable<WeekTime> {
    private readonly DayOfWeek dayOfWeek;
    private readonly TimeSpan timeOfDay;

    public WeekTime(DayOfWeek dayOfWeek, TimeSpan timeOfDay) {
      if (timeOfDay < TimeSpan.Zero) {
        throw new ArgumentOutOfRangeException(nameof(timeOfDay), timeOfDay, "time of day must be nonnegative");
      }
      if (timeOfDay >= TimeSpan.FromDays(1)) {
        throw new ArgumentOutOfRangeException(nameof(timeOfDay), timeOfDay, "time of day must be less than one day");
      }
      this.dayOfWeek = dayOfWeek;
      this.timeOfDay = timeOfDay;
    }

    /// <summary>
    /// A DateTime's TimeOfDay is always under one day, so this overload cannot trip the range
    /// checks.
    /// </summary>
    public WeekTime(DateTime dateTime) : this(dateTime.DayOfWeek, dateTime.TimeOfDay) {}

    public DayOfWeek DayOfWeek => dayOfWeek;

    public TimeSpan TimeOfDay => timeOfDay;

    #region IEquatable Members

    public bool Equals(WeekTime other) {
      return dayOfWeek == other.dayOfWeek && timeOfDay == other.timeOfDay;
    }

    #endregion

    public override bool Equals(object obj) {
      if (obj == null) {
        return false;
      }
      return obj is WeekTime && Equals((WeekTime)obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Multiplying the day by 397 before the XOR spreads it apart from the time hash, and
        // unchecked lets the product wrap without throwing.
        return ((int)dayOfWeek * 397) ^ timeOfDay.GetHashCode();
      }
    }

    public static bool operator ==(WeekTime left, WeekTime right) {
      return left.Equals(right);
    }

    public static bool operator !=(WeekTime left, WeekTime right) {
      return !left.Equals(right);
    }
  }
}
