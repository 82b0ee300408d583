using System;
using System.Collections.Generic;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для хранения и передачи пользовательских данных на кассе.
    /// </summary>
    public interface ICustomDataService : IInitable, IDisposable, IExternalIpcService
    {
        /// <summary>
        /// Добавление нового элемента или обновление существующего пользовательских данных
        /// </summary>
        void AddOrUpdate(int moduleId, string key, string value);
        
        /// <summary>
        /// Удаление пользовательских данных по ключу
        /// </summary>
        bool TryRemove(int moduleId, string key);

        /// <summary>
        /// Получение пользовательских данных
        /// </summary>
        string TryGetValue(int moduleId, string key);

        /// <summary>
        /// Получение всех пользовательских данных
        /// </summary>
        IDictionary<string, string> GetAll(int moduleId,  DateTime? threshold = null);

        /// <summary>
        /// Очищение всех пользовательских данных
        /// </summary>
        void Clear(int moduleId);

        /// <summary>
        /// Обновление данных о последнем обращении к данным
        /// </summary>
        void UpdateAccessDate(IDictionary<int, IReadOnlyCollection<string>> items);

        /// <summary>
        /// Вызывается перед регистрацией подписчика на очистку пользовательских данных модуля.
        /// </summary>
        void OnBeforeCustomDataClearSubscriberRegistered(int moduleId);

        /// <summary>
        /// Событие изменения пользовательских данных
        /// </summary>
        IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
    }
}
