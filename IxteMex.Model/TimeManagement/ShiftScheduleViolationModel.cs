/*
 * Represents one kind of deviation from a shift together with its length, and computes a shift's
 * deviations from its attendance intervals.
 */
namespace IxteMex.Model.TimeManagement {
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Common.Ui.MvcFramework;
  using Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

  using Brarovo.CashServer.Services.Core;

  internal sealed class ShiftScheduleViolationModel : ModelBase<ShiftScheduleViolationModel>, IShiftScheduleViolationModel {
    private readonly ScheduleViolationType violationType;
    private readonly TimeSpan length;

    public ShiftScheduleViolationModel(ScheduleViolationType violationType, TimeSpan length) {
      this.violationType = violationType;
      this.length = length;
    }

    public ScheduleViolationType ViolationType => violationType;

    public TimeSpan Length => length;

    public static IEnumerable<IShiftScheduleViolationModel> CreateScheduleViolations(DateInterval shift, TimeSpan breaksLength, IEnumerable<DateInterval> attendances) {
      // Only attendance intervals that intersect the shift are considered; because the method is
      // an iterator, this runs only when the result is enumerated.
      var intervals = attendances.Where(ti => ti.IntersectWith(shift)).ToArray();
      if (intervals.Length == 0) {
        // With no intersecting attendance, one absence is reported for the shift length minus
        // unpaid breaks; for example, 9:00–18:00 with 60 minutes of breaks gives 8 hours.
        yield return new ShiftScheduleViolationModel(ScheduleViolationType.Absence, shift.Length - breaksLength);
        yield break;
      }

      // Lateness is reported when no interval spans the shift start, measured up to the earliest
      // start; for example, a 9:00 shift with a first attendance at 9:20 gives 20 minutes. The
      // early-end check is independent, so both can be reported.
      if (!intervals.Any(ti => ti.Begin <= shift.Begin && ti.End > shift.Begin)) {
        yield return new ShiftScheduleViolationModel(ScheduleViolationType.ComingLate, intervals.Min(ti => ti.Begin) - shift.Begin);
      }

      if (!intervals.Any(ti => ti.Begin < shift.End && ti.End >= shift.End)) {
        // Measured back from the shift end to the latest attendance end; for example, a shift
        // ending at 18:00 with the last attendance ending at 17:30 gives 30 minutes.
        yield return new ShiftScheduleViolationModel(ScheduleViolationType.EarlyEnd, shift.End - intervals.Max(ti => ti.End));
      }
    }
  }
}
