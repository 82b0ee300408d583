using System;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Сервис для работы со схемами модификаторов.
    /// </summary>
    public interface IModifierSchemasService
    {
        /// <summary>
        /// Создает или обновляет схему модификаторов.
        /// </summary>
        /// <param name="modifierSchema">Обновляемая схема модификаторов</param>
        IServiceMethodCall<ModifierSchema> CreateOrUpdateModifierSchema(ByValue<ModifierSchema> modifierSchema);

        /// <summary>
        /// Удаляет или восстанавливает схему модификаторов.
        /// </summary>
        /// <param name="modifierSchema">Схема модификаторов на удаление/возрат</param>
        /// <param name="delete">true - схема будет удалена, false - схема будет возвращена</param>
        IServiceMethodCall<object> DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete);

        /// <summary>
        /// Создает или обновляет схему модификаторов. Тот же метод что и <see cref="CreateOrUpdateModifierSchema(ByValue{ModifierSchema} modifierSchema)"/>, но исполняется асинхронно.
        /// <para/>Для часто повторяющихся событий рекомендуется использовать <see cref="CreateOrUpdateModifierSchema(ByValue{ModifierSchema} modifierSchema)"/>
        /// </summary>        
        /// <param name="modifierSchema">Обновляемая схема модификаторов</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void CreateOrUpdateModifierSchema(ByValue<ModifierSchema> modifierSchema, AsyncErrorHandler errorHandler, System.Action<ModifierSchema> resultHandler);

        /// <summary>
        /// Удаляет или восстанавливает схему модификаторов. Тот же метод что и <see cref="DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete)"/>, но исполняется асинхронно.
        /// <para/> Для часто повторяющихся событий рекомендуется использовать <see cref="DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete)"/>
        /// </summary>        
        /// <param name="modifierSchema">Схема модификаторов на удаление/возрат</param>
        /// <param name="delete">true - схема будет удалена, false - схема будет возвращена</param>
        /// <param name="errorHandler">Если во время выполнения метода будет получена ошибка, то данный делегат будет вызван. В этот момент код ([<see cref="ServiceErrorCode"/>]) ошибки будет синхронизирован с текущим потоком.</param>
        /// <param name="resultHandler">В случае успешного исполнения точный такой же делегат распространяется на метод осмысленного возврата значения. Синхронизирован с текущим потоком, если не указано иное.</param>
        void DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete, AsyncErrorHandler errorHandler, System.Action resultHandler);

        /// <summary>
        /// Создает или обновляет схему модификаторов. Тот же метод что и <see cref="CreateOrUpdateModifierSchema(ByValue{ModifierSchema} modifierSchema, AsyncErrorHandler errorHandler, System.Action{ModifierSchema} resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="modifierSchema">Обновляемая схема модификаторов</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<ModifierSchema> CreateOrUpdateModifierSchema(ByValue<ModifierSchema> modifierSchema, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Удаляет или восстанавливает схему модификаторов. Тот же метод что и <see cref="DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete, AsyncErrorHandler errorHandler, System.Action resultHandler)"/>,
        /// но предоставляет дополнительные возможности по отслеживанию состояния запроса и установке таймаута.
        /// </summary>        
        /// <param name="modifierSchema">Схема модификаторов на удаление/возрат</param>
        /// <param name="delete">true - схема будет удалена, false - схема будет возвращена</param>
        /// <param name="asyncState">Данные, полученные в <see cref="System.Threading.Tasks.Task.AsyncState" />.</param>
        /// <param name="requestTimeout">Таймаут запроса. При выставлении меньше чем <see cref="IFrontApi.RequestTimeout" /> не будет иметь эффекта.</param>
        Task<object> DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete, object asyncState, TimeSpan? requestTimeout = null);
    }
}
