/*
 * Holds one scheduled shift of an employee, its unpaid break time, and the schedule violations
 * computed from the employee's attendances. The first constructor reads a schedule item and
 * computes violations at once. The second copies another shift under a fresh Id, creating new
 * violation objects with the same type and length. UpdateViolations can be called again when the
 * attendances change, and it replaces the whole violation list.
 */
namespace IxteMex.Model.TimeManagement {
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Common.Ui.Core.Collections;
  using Brarovo.CashServer.Services.Core;

  using Brarovo.Common.Extensions;
  using Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
  using Brarovo.Framework.Data;
  using Common.Ui.MvcFramework;
  using Brarovo.Data;
  using DateInterval = Brarovo.CashServer.Services.Core.DateInterval;

  internal sealed class ShiftModel : ModelBase<ShiftModel>, IShiftModel {
    private readonly Guid id;
    private readonly DateTime begin;
    private readonly DateTime end;
    private readonly TimeSpan breaksLength;
    private readonly ObservableCollectionEx<IShiftScheduleViolationModel> violations;

    public ShiftModel(EmployeeScheduleItem employeeScheduleItem, IEnumerable<IAttendanceModel> attendances) {
      if (employeeScheduleItem == null) throw new ArgumentNullException(nameof(employeeScheduleItem));
      if (attendances == null) throw new ArgumentNullException(nameof(attendances));

      id = employeeScheduleItem.Id;
      violations = new ObservableCollectionEx<IShiftScheduleViolationModel>();
      begin = employeeScheduleItem.DateFrom.GetValueOrFakeDefault();
      end = employeeScheduleItem.DateTo.GetValueOrFakeDefault();
      // NonPaidMinutes becomes the break length that is subtracted from the shift length when an
      // absence is reported.
      breaksLength = TimeSpan.FromMinutes(employeeScheduleItem.NonPaidMinutes);
      UpdateViolations(attendances);
    }

    public ShiftModel(IShiftModel source) {
      // The copy gets a new Id; CompareTo does not look at Id, so the copy compares equal to its
      // source.
      id = Guid.NewGuid();
      violations = new ObservableCollectionEx<IShiftScheduleViolationModel>();
      begin = source.Begin;
      end = source.End;
      breaksLength = source.BreaksLength;
      violations.Set(source.Violations.Select(v => (IShiftScheduleViolationModel)new ShiftScheduleViolationModel(v.ViolationType, v.Length)));
    }

    public Guid Id => id;

    public DateTime Begin => begin;

    public DateTime End => end;

    public TimeSpan BreaksLength => breaksLength;

    public IReadOnlyObservableCollection<IShiftScheduleViolationModel> Violations => violations.ReadOnlyView;

    public void UpdateViolations(IEnumerable<IAttendanceModel> attendances) {
      var now = DateTime.Now;
      violations.Clear();
      // Violations are computed only once the shift has begun by local time; a shift that starts
      // in the future keeps an empty list.
      if (begin < now) {
        var confirmedAttendances = attendances.Select(a => new DateInterval(a.Confirmed.Begin, GetEndTimeFor(a)));
        violations.AddRange(ShiftScheduleViolationModel.CreateScheduleViolations(new DateInterval(Begin, End), breaksLength, confirmedAttendances));
      }
    }

    private static DateTime GetEndTimeFor(IAttendanceModel attendance) {
      // An attendance with no confirmed end is still open, so it is treated as lasting
      // indefinitely and can count as covering the shift end.
      return attendance.Confirmed.End.HasValue ? attendance.Confirmed.End.Value : DateTime.MaxValue;
    }

    public int CompareTo(IShiftModel other) {
      // A null shift sorts before any shift. Ties on Begin fall back to End, and then to
      // BreaksLength.
      if (other == null) return 1;
      var result = Begin.CompareTo(other.Begin);
      if (result != 0) return result;
      result = End.CompareTo(other.End);
      if (result != 0) return result;
      return BreaksLength.CompareTo(other.BreaksLength);
    }
  }
}
