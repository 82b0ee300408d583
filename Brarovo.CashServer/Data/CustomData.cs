using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Пользовательские данные
    /// </summary>
    [FrontRootEntity]
    public sealed class CustomData : SynchronizedFrontEntity, ICustomData
    {
        /// <summary>
        /// Идентификатор модуля
        /// </summary>
        public int ModuleId { get; init; }

        /// <summary>
        /// Ключ
        /// </summary>
        public string Key { get; init; }

        /// <summary>
        /// Значение
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Дата последнего доступа
        /// </summary>
        public DateTime LastAccessDate { get; private set; }

        /// <summary>
        /// Создание нового объекта <see cref="CustomData"/>
        /// </summary>
        public CustomData()
        {
        }

        /// <summary>
        /// Создание нового объекта <see cref="CustomData"/>
        /// </summary>
        /// <param name="moduleId">Идентификатор модуля</param>
        /// <param name="key">Ключ</param>
        /// <param name="value">Значение</param>
        public CustomData(int moduleId, string key, string value)
        {
            ModuleId = moduleId;
            // Key and value must be non-null when created this way, but UpdateValue accepts null
            // later.
            Key = key ?? throw new ArgumentNullException(nameof(key));
            Value = value ?? throw new ArgumentNullException(nameof(value));
            // Access date uses local time, not UTC; callers comparing dates must use the same
            // clock.
            LastAccessDate = DateTime.Now;
        }

        /// <summary>
        /// Поменять значение
        /// </summary>
        /// <param name="newValue">Новое значение</param>
        public void UpdateValue(string newValue)
        {
            Value = newValue;
        }

        /// <summary>
        /// Обновить дату последнего доступа к настройке на текущую
        /// </summary>
        public void UpdateAccessDate()
        {
            // Delegates to the overload so tests or callers can supply an explicit timestamp.
            UpdateAccessDate(DateTime.Now);
        }

        /// <summary>
        /// Обновить дату последнего доступа к настройке
        /// </summary>
        public void UpdateAccessDate(DateTime newLastAccessDate)
        {
            LastAccessDate = newLastAccessDate;
        }
    }
}
