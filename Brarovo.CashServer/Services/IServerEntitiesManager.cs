using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Предоставлет методы для управления текущим экземпляром серверных объектов
    /// </summary>
    public interface IServerEntitiesManager
    {
        /// <summary>
        /// Проверяет наличие объекта по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор объекта</param>
        /// <returns>True - объект существует в системе</returns>
        bool Contains(Guid id);

        /// <summary>
        /// Возвращает объект по идентификатору
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="id">Идентификатор объекта</param>
        /// <returns>Объект с указанным идентификатором</returns>
        /// <exception cref="ArgumentException">Показывает, что объекта с таким идентификатором нет в БД</exception>
        T Get<T>(Guid id) where T : class, IServerEntity;

        /// <summary>
        /// Возвращает объект по идентификатору
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="id">Идентификатор объекта</param>
        T TryGet<T>(Guid id) where T : class, IServerEntity;

        /// <summary>
        /// Возвращает все объекты требуемого типа
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <returns>Список объектов</returns>
        IReadOnlyList<T> GetAll<T>() where T : class, IServerEntity;

        /// <summary>
        /// Возвращает все объекты требуемого типа, удовлетворяющие условию
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="filter">Условие, которому должны удовлетворять объекты</param>
        /// <returns>Список объектов</returns>
        IReadOnlyList<T> GetAll<T>(Func<T, bool> filter) where T : class, IServerEntity;

        /// <summary>
        /// Unlike Get, ids without a matching entity are skipped rather than throwing, so the
        /// result can be shorter than the input.
        /// </summary>
        IReadOnlyList<T> TryGetByIds<T>(IReadOnlyCollection<Guid> ids) where T : class, IServerEntity;

        /// <summary>
        /// Возвращает объект-синглтон требуемого типа
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <returns>Объект (если таких объектов нет - возвращает null)</returns>
        T TryGetSingleton<T>() where T : class, IServerEntity;

        /// <summary>
        /// Возвращает объект-синглтон требуемого типа
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <returns>Объект</returns>
        /// <exception cref="InvalidOperationException">Если объекта-синглтона в системе нет</exception>
        T GetSingleton<T>() where T : class, IServerEntity;

        /// <summary>
        /// Возвращает <see cref="IObservable{T}"/> для данного типа сущностей
        /// </summary>
        IObservable<EntityChangedEventArgs<T>> GetObserverableFor<T>() where T : class, IServerEntity;

        /// <summary>
        /// Подписывается на события обновления сущностей указанного типа
        /// </summary>
        /// <typeparam name="T">Тип сущностей</typeparam>
        /// <param name="listener">Обработчик</param>
        void AddListener<T>(Action<EntityChangedEventArgs<T>> listener) where T : class, IServerEntity;

        /// <summary>
        /// Отписывается от события обновления сущностей указанного типа
        /// </summary>
        /// <typeparam name="T">Тип сущностей</typeparam>
        /// <param name="listener">Обработчик</param>
        void RemoveListener<T>(Action<EntityChangedEventArgs<T>> listener) where T : class, IServerEntity;

        /// <summary>
        /// Возвращает список всех не удаленных объектов требуемого типа
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <returns>Список объектов</returns>
        IReadOnlyList<T> GetAllNotDeleted<T>() where T : class, IServerEntity;

        /// <summary>
        /// Возвращает список не удаленных объектов требуемого типа, удовлетворяющих условию
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="filter">Условие, которому должны удовлетворять объекты</param>
        /// <returns>Список объектов</returns>
        IReadOnlyList<T> GetAllNotDeleted<T>(Func<T, bool> filter) where T : class, IServerEntity;

        /// <summary>Актуальная ревизия БД</summary>
        int EntitiesUpdateRevision { get; }

        /// <summary>Измененение ревизии БД</summary>
        IObservable<int> EntitiesUpdateRevisionChanged { get; }

        /// <summary>
        /// Ожидать до наступления указанной ревизии
        /// </summary>
        /// <remarks>
        /// Может брасывать ObjectDisposedException, если CashServer.IsRunning равен false
        /// </remarks>
        System.Threading.Tasks.Task WaitForRevision(int requiredRevision, System.Threading.CancellationToken cancellation = default(System.Threading.CancellationToken));
    }
}
