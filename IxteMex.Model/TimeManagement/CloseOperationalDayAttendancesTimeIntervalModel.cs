using System;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// Интервал закрытых рабочих суток
    /// </summary>
    /// <remarks>No operational day is open, so the interval is empty: it ends where it begins</remarks>
    internal sealed class CloseOperationalDayAttendancesTimeIntervalModel : OperationalDayAttendancesTimeIntervalModelBase
    {
        public CloseOperationalDayAttendancesTimeIntervalModel(DateTime begin) : base(begin)
        {
        }

        /// <inheritdoc />
        public override DateTime End => Begin;
    }
}
