using System;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// Интервал текущих рабочих суток
    /// </summary>
    /// <remarks>Интервал постоянно изменяется, так как его конец - текущее время</remarks>
    internal sealed class OpenOperationalDayAttendancesTimeIntervalModel : OperationalDayAttendancesTimeIntervalModelBase
    {
        /// <summary>
        /// Создает экземпляр <see cref="OpenOperationalDayAttendancesTimeIntervalModel" />
        /// </summary>
        /// <param name="begin">Начало интервала</param>
        /// <remarks>Конец - считается текущим временем</remarks>
        public OpenOperationalDayAttendancesTimeIntervalModel(DateTime begin) : base(begin)
        {
            // Begin equal to now is allowed, giving a zero-length interval at construction. A
            // begin in the future would make End earlier than begin.
            if (begin > DateTime.Now)
            {
                throw new ArgumentOutOfRangeException(nameof(begin), "Begin must be less than current time.");
            }
        }

        /// <inheritdoc />
        public override DateTime End => DateTime.Now;
    }
}
