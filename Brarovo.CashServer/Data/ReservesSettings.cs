using System;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Настройки бронирования столиков.
    /// </summary>
    public sealed class ReservesSettings : IReservesSettings
    {
        /// <summary>
        /// Fields are readonly: values are fixed at construction, and the parameterless constructor
        /// leaves both at zero.
        /// </summary>
        private readonly TimeSpan defaultReserveStart;
        private readonly TimeSpan tablePrepareTime;

        /// <summary>
        /// Конструктор для сериализации/десериализации
        /// </summary>
        public ReservesSettings()
        {
        }

        /// <summary>
        /// Основной конструктор.
        /// </summary>
        /// <param name="reservesSettings">Серверные настройки резервирования.</param>
        public ReservesSettings(Brarovo.Data.ReservesSettings reservesSettings)
        {
            // Head-office settings are required; both values are derived from them.
            if (reservesSettings == null)
                throw new ArgumentNullException(nameof(reservesSettings));
            // The default start is a time-of-day value converted to a TimeSpan, e.g. 19:30 becomes
            // 19h30m.
            defaultReserveStart = reservesSettings.DefaultReserveStart.ToTimeSpan();
            // Preparation time arrives in minutes, e.g. 45 becomes a 45-minute TimeSpan.
            tablePrepareTime = TimeSpan.FromMinutes(reservesSettings.PreparedTimeMinutes);
        }

        /// <summary>
        /// Время резервирования столика по умолчанию.
        /// </summary>
        public TimeSpan DefaultReserveStart
        {
            get { return defaultReserveStart; }
        }

        /// <summary>
        /// Время, за которое столик необходимо приготовить
        /// </summary>
        public TimeSpan TablePrepareTime
        {
            get { return tablePrepareTime; }
        }
    }
}
