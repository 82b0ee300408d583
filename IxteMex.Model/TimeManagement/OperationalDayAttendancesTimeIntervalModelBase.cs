using System;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// Базовый класс для интервала рабочих суток
    /// </summary>
    internal abstract class OperationalDayAttendancesTimeIntervalModelBase : AttendancesTimeIntervalModelBase
    {
        /// <summary>
        /// Инициализирует экземпляр класса класса <see cref="OperationalDayAttendancesTimeIntervalModelBase" />
        /// </summary>
        /// <param name="begin">Начало интервала</param>
        protected OperationalDayAttendancesTimeIntervalModelBase(DateTime begin) : base(begin, true)
        {
        }

        /// <inheritdoc />
        /// <remarks>
        /// Считается, что навигация выключена
        /// Для открытого интервала нет смысла ее включать
        /// Для закрытого она выключена явно
        /// </remarks>
        public sealed override bool CanNavigateToOtherInterval => false;
    }
}
