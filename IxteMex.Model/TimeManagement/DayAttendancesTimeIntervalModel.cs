using System;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// The accounting day that starts at the given moment: it ends a day later, and the previous
    /// and next days can be shown in its place.
    /// </summary>
    internal sealed class DayAttendancesTimeIntervalModel : AttendancesTimeIntervalModelBase
    {
        public DayAttendancesTimeIntervalModel(DateTime begin, bool isOperationalDayExplicit)
            : base(begin, isOperationalDayExplicit)
        {
        }

        public override DateTime End => Begin.AddDays(1);

        public override bool CanNavigateToOtherInterval => true;
    }
}
