namespace Brarovo.Data.V3 {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.Framework.Data;
    //Generated from service IEgaisEntitiesService
    internal class EgaisEntitiesService : IEgaisEntitiesService {
    
        /// <summary>
        /// Each caller holds one remote operation, addressed by the service name and the method
        /// name, which must match the server exactly. The callers are built once in the constructor
        /// and shared by all three call styles.
        /// </summary>
        private readonly RemoteMethodCaller deleteEgaisOrganizationEntitiesCaller;
        private readonly RemoteMethodCaller deleteEgaisProductEntitiesCaller;
        private readonly RemoteMethodCaller getEgaisEntitiesUpdateCaller;
        private readonly RemoteMethodCaller unDeleteEgaisOrganizationEntitiesCaller;
        private readonly RemoteMethodCaller unDeleteEgaisProductEntitiesCaller;
        private readonly RemoteMethodCaller updateEgaisOrganizationEntityCaller;
        private readonly RemoteMethodCaller updateEgaisProductEntityCaller;
        private readonly RemoteMethodCaller updateEgaisProductMappingsCaller;
    
        /// <summary>
        /// The AddArg calls declare each remote parameter by name and type, in order. Every object
        /// array passed later must list its values in that same order, because the callers receive
        /// the values by position and not by name.
        /// </summary>
        internal EgaisEntitiesService() {
            deleteEgaisOrganizationEntitiesCaller = new RemoteMethodCaller("EgaisEntitiesService", "deleteEgaisOrganizationEntities");
            deleteEgaisOrganizationEntitiesCaller.AddArg("ids", typeof(ICollection<Guid>));
            deleteEgaisProductEntitiesCaller = new RemoteMethodCaller("EgaisEntitiesService", "deleteEgaisProductEntities");
            deleteEgaisProductEntitiesCaller.AddArg("ids", typeof(ICollection<Guid>));
            getEgaisEntitiesUpdateCaller = new RemoteMethodCaller("EgaisEntitiesService", "getEgaisEntitiesUpdate");
            // revisionFrom comes before dateFrom here, so the object arrays for
            // GetEgaisEntitiesUpdate below must also put the revision first.
            getEgaisEntitiesUpdateCaller.AddArg("revisionFrom", typeof(Int32));
            getEgaisEntitiesUpdateCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            unDeleteEgaisOrganizationEntitiesCaller = new RemoteMethodCaller("EgaisEntitiesService", "unDeleteEgaisOrganizationEntities");
            unDeleteEgaisOrganizationEntitiesCaller.AddArg("ids", typeof(ICollection<Guid>));
            unDeleteEgaisProductEntitiesCaller = new RemoteMethodCaller("EgaisEntitiesService", "unDeleteEgaisProductEntities");
            unDeleteEgaisProductEntitiesCaller.AddArg("ids", typeof(ICollection<Guid>));
            updateEgaisOrganizationEntityCaller = new RemoteMethodCaller("EgaisEntitiesService", "updateEgaisOrganizationEntity");
            // Organizations are sent one at a time, wrapped in ByValue. Products, by contrast, go
            // as a collection of ByValue wrappers, so the two update methods are not symmetric.
            updateEgaisOrganizationEntityCaller.AddArg("newEntity", typeof(ByValue<EgaisOrganizationEntity>));
            updateEgaisProductEntityCaller = new RemoteMethodCaller("EgaisEntitiesService", "updateEgaisProductEntity");
            updateEgaisProductEntityCaller.AddArg("newEntities", typeof(ICollection<ByValue<EgaisProductEntity>>));
            updateEgaisProductMappingsCaller = new RemoteMethodCaller("EgaisEntitiesService", "updateEgaisProductMappings");
            // The keys are fs_rar_id strings, not Guids, unlike the ids taken by the delete and
            // undelete methods. Because a Dictionary allows only one mapping per fs_rar_id, a
            // single call cannot send duplicate keys.
            updateEgaisProductMappingsCaller.AddArg("values", typeof(Dictionary<String, ProductContainerKey>));
        }
    
        /// <summary>
        /// Удаляет собственные данные об организации, по коллекции идентификаторов rar.
        /// Пример заполнения полей:
        /// ids = [36d56f42-dcd0-45b8-8e90-9f28f17eb0fd, 
        /// 3075aa05-de8b-4d5e-a7a8-1fa13b17a51b]
        /// </summary>
        /// <param name="ids">Коллекция идентфикаторов rar организаций</param>
        public IServiceMethodCall<Int32> DeleteEgaisOrganizationEntities(ICollection<Guid> ids) {
            // This builds a deferred call object and sends nothing yet. The Int32 result is
            // whatever count the server returns.
            return deleteEgaisOrganizationEntitiesCaller.CreateCall<Int32>(new Object[]{ids});
        }
    
        /// <summary>
        /// Удаляет собственные данные о продукции, по коллекции идентификатоов fsRarId.
        /// Пример заполнения полей:
        /// ids = [47979e7b-b7ff-4f67-9b6a-d2c9adc33605, 
        /// 80ffcd3e-3e3a-4bb9-b61d-c128f791e71e]
        /// </summary>
        /// <param name="ids">Коллекция fsRarId продуктов</param>
        public IServiceMethodCall<Int32> DeleteEgaisProductEntities(ICollection<Guid> ids) {
            return deleteEgaisProductEntitiesCaller.CreateCall<Int32>(new Object[]{ids});
        }

        /// <summary>
        /// Получение обновлений собственного списка организаций
        /// </summary>
        /// <param name="revisionFrom">Ревизия, начиная с которой необходимо взять обновления</param>
        /// <param name="dateFrom">Дата, с которой необходимо взять обновления</param>
        public IServiceMethodCall<EgaisEntitiesUpdate> GetEgaisEntitiesUpdate(Int32 revisionFrom, Nullable<DateTime> dateFrom) {
            // The argument order revisionFrom, dateFrom must match the AddArg order in the
            // constructor.
            return getEgaisEntitiesUpdateCaller.CreateCall<EgaisEntitiesUpdate>(new Object[]{revisionFrom, dateFrom});
        }
    
        /// <summary>
        /// Возвращает собственные данные об организации в базу (см. EgaisOrganizationEntity#deleted).
        /// Пример заполнения полей:
        /// ids = [36d56f42-dcd0-45b8-8e90-9f28f17eb0fd, 
        /// 3075aa05-de8b-4d5e-a7a8-1fa13b17a51b]
        /// </summary>
        /// <param name="ids">Коллекция идентфикаторов rar организаций</param>
        public IServiceMethodCall<Int32> UnDeleteEgaisOrganizationEntities(ICollection<Guid> ids) {
            return unDeleteEgaisOrganizationEntitiesCaller.CreateCall<Int32>(new Object[]{ids});
        }
    
        /// <summary>
        /// Возвращает собственные данные о продукции в базу (см. EgaisProductEntity#deleted).
        /// Пример заполнения полей:
        /// ids = [47979e7b-b7ff-4f67-9b6a-d2c9adc33605, 
        /// 80ffcd3e-3e3a-4bb9-b61d-c128f791e71e]
        /// </summary>
        /// <param name="ids">Коллекция fsRarId продуктов</param>
        public IServiceMethodCall<Int32> UnDeleteEgaisProductEntities(ICollection<Guid> ids) {
            return unDeleteEgaisProductEntitiesCaller.CreateCall<Int32>(new Object[]{ids});
        }
    
        /// <summary>
        /// Обновляет собственную информацию об организации ЕГАИС (id должен быть задан, все поля обязательны).
        /// </summary>
        /// <param name="newEntity">Организация</param>
        public IServiceMethodCall<Object> UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity) {
            // The server returns no value, so the result is typed as Object.
            return updateEgaisOrganizationEntityCaller.CreateCall<Object>(new Object[]{newEntity});
        }
    
        /// <summary>
        /// Обновляет собственные данные о продукте в базе (id не могут быть null, некоторые поля обязательны к заполнению, надо изучить другую div.doc).
        /// </summary>
        /// <param name="newEntities">Новые данные о продуктах</param>
        public IServiceMethodCall<Object> UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities) {
            return updateEgaisProductEntityCaller.CreateCall<Object>(new Object[]{newEntities});
        }

        /// <summary>
        /// Метод обновляет привязки продукции к карточкам продуктов.
        /// </summary>
        /// <param name="values">Пары формата (fs_rar_id, ProductContainerKey).</param>
        public IServiceMethodCall<Object> UpdateEgaisProductMappings(Dictionary<String, ProductContainerKey> values) {
            // The whole dictionary travels as the single "values" argument.
            return updateEgaisProductMappingsCaller.CreateCall<Object>(new Object[]{values});
        }
    
        /// <summary>
        /// Удаляет собственные данные об организации, по коллекции идентификаторов rar.
        /// Пример заполнения полей:
        /// ids = [36d56f42-dcd0-45b8-8e90-9f28f17eb0fd, 
        /// 3075aa05-de8b-4d5e-a7a8-1fa13b17a51b]
        /// </summary>
        /// <param name="ids">Коллекция идентфикаторов rar организаций</param>
        public void DeleteEgaisOrganizationEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler) {
            // The trailing null fills the remaining parameter of CallAsync. Note that the success
            // handler comes before the error handler here, which is the reverse of the order in
            // this method's own signature.
            deleteEgaisOrganizationEntitiesCaller.CallAsync<Int32>(new Object[]{ids}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Удаляет собственные данные о продукции, по коллекции идентификатоов fsRarId.
        /// Пример заполнения полей:
        /// ids = [47979e7b-b7ff-4f67-9b6a-d2c9adc33605, 
        /// 80ffcd3e-3e3a-4bb9-b61d-c128f791e71e]
        /// </summary>
        /// <param name="ids">Коллекция fsRarId продуктов</param>
        public void DeleteEgaisProductEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler) {
            deleteEgaisProductEntitiesCaller.CallAsync<Int32>(new Object[]{ids}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Получение обновлений собственного списка организаций
        /// </summary>
        /// <param name="revisionFrom">Ревизия, начиная с которой необходимо взять обновления</param>
        /// <param name="dateFrom">Дата, с которой необходимо взять обновления</param>
        public void GetEgaisEntitiesUpdate(Int32 revisionFrom, Nullable<DateTime> dateFrom, AsyncErrorHandler errorHandler, Action<EgaisEntitiesUpdate> resultHandler) {
            getEgaisEntitiesUpdateCaller.CallAsync<EgaisEntitiesUpdate>(new Object[]{revisionFrom, dateFrom}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Возвращает собственные данные об организации в базу (см. EgaisOrganizationEntity#deleted).
        /// Пример заполнения полей:
        /// ids = [36d56f42-dcd0-45b8-8e90-9f28f17eb0fd, 
        /// 3075aa05-de8b-4d5e-a7a8-1fa13b17a51b]
        /// </summary>
        /// <param name="ids">Коллекция идентфикаторов rar организаций</param>
        public void UnDeleteEgaisOrganizationEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler) {
            unDeleteEgaisOrganizationEntitiesCaller.CallAsync<Int32>(new Object[]{ids}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Возвращает собственные данные о продукции в базу (см. EgaisProductEntity#deleted).
        /// Пример заполнения полей:
        /// ids = [47979e7b-b7ff-4f67-9b6a-d2c9adc33605, 
        /// 80ffcd3e-3e3a-4bb9-b61d-c128f791e71e]
        /// </summary>
        /// <param name="ids">Коллекция fsRarId продуктов</param>
        public void UnDeleteEgaisProductEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler) {
            unDeleteEgaisProductEntitiesCaller.CallAsync<Int32>(new Object[]{ids}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Обновляет собственную информацию об организации ЕГАИС (id должен быть задан, все поля обязательны).
        /// </summary>
        /// <param name="newEntity">Организация</param>
        public void UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity, AsyncErrorHandler errorHandler, Action resultHandler) {
            // This uses the non-generic CallAsync because the handler is a plain Action with no
            // result value.
            updateEgaisOrganizationEntityCaller.CallAsync(new Object[]{newEntity}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Обновляет собственные данные о продукте в базе (id не могут быть null, некоторые поля обязательны к заполнению, надо изучить другую div.doc).
        /// </summary>
        /// <param name="newEntities">Новые данные о продуктах</param>
        public void UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities, AsyncErrorHandler errorHandler, Action resultHandler) {
            updateEgaisProductEntityCaller.CallAsync(new Object[]{newEntities}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Метод обновляет привязки продукции к карточкам продуктов.
        /// </summary>
        /// <param name="values">Пары формата (fs_rar_id, ProductContainerKey).</param>
        public void UpdateEgaisProductMappings(Dictionary<String, ProductContainerKey> values, AsyncErrorHandler errorHandler, Action resultHandler) {
            updateEgaisProductMappingsCaller.CallAsync(new Object[]{values}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Удаляет собственные данные об организации, по коллекции идентификаторов rar.
        /// Пример заполнения полей:
        /// ids = [36d56f42-dcd0-45b8-8e90-9f28f17eb0fd, 
        /// 3075aa05-de8b-4d5e-a7a8-1fa13b17a51b]
        /// </summary>
        /// <param name="ids">Коллекция идентфикаторов rar организаций</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<Int32> DeleteEgaisOrganizationEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null) {
            // Passing a null requestTimeout leaves the timeout to the transport default, as the
            // parameter doc states. The asyncState object is handed through unchanged.
            return deleteEgaisOrganizationEntitiesCaller.Call<Int32>(new Object[]{ids}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Удаляет собственные данные о продукции, по коллекции идентификатоов fsRarId.
        /// Пример заполнения полей:
        /// ids = [47979e7b-b7ff-4f67-9b6a-d2c9adc33605, 
        /// 80ffcd3e-3e3a-4bb9-b61d-c128f791e71e]
        /// </summary>
        /// <param name="ids">Коллекция fsRarId продуктов</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<Int32> DeleteEgaisProductEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null) {
            return deleteEgaisProductEntitiesCaller.Call<Int32>(new Object[]{ids}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Получение обновлений собственного списка организаций
        /// </summary>
        /// <param name="revisionFrom">Ревизия, начиная с которой необходимо взять обновления</param>
        /// <param name="dateFrom">Дата, с которой необходимо взять обновления</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<EgaisEntitiesUpdate> GetEgaisEntitiesUpdate(Int32 revisionFrom, Nullable<DateTime> dateFrom, Object asyncState, TimeSpan? requestTimeout = null) {
            // The Task variant must list arguments in the same order as the deferred and callback
            // variants of this method.
            return getEgaisEntitiesUpdateCaller.Call<EgaisEntitiesUpdate>(new Object[]{revisionFrom, dateFrom}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Возвращает собственные данные об организации в базу (см. EgaisOrganizationEntity#deleted).
        /// Пример заполнения полей:
        /// ids = [36d56f42-dcd0-45b8-8e90-9f28f17eb0fd, 
        /// 3075aa05-de8b-4d5e-a7a8-1fa13b17a51b]
        /// </summary>
        /// <param name="ids">Коллекция идентфикаторов rar организаций</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<Int32> UnDeleteEgaisOrganizationEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null) {
            return unDeleteEgaisOrganizationEntitiesCaller.Call<Int32>(new Object[]{ids}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Возвращает собственные данные о продукции в базу (см. EgaisProductEntity#deleted).
        /// Пример заполнения полей:
        /// ids = [47979e7b-b7ff-4f67-9b6a-d2c9adc33605, 
        /// 80ffcd3e-3e3a-4bb9-b61d-c128f791e71e]
        /// </summary>
        /// <param name="ids">Коллекция fsRarId продуктов</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<Int32> UnDeleteEgaisProductEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null) {
            return unDeleteEgaisProductEntitiesCaller.Call<Int32>(new Object[]{ids}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Обновляет собственную информацию об организации ЕГАИС (id должен быть задан, все поля обязательны).
        /// </summary>
        /// <param name="newEntity">Организация</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<Object> UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity, Object asyncState, TimeSpan? requestTimeout = null) {
            // The Task completes with an Object result even though the server sends back no
            // meaningful value.
            return updateEgaisOrganizationEntityCaller.Call<Object>(new Object[]{newEntity}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Обновляет собственные данные о продукте в базе (id не могут быть null, некоторые поля обязательны к заполнению, надо изучить другую div.doc).
        /// </summary>
        /// <param name="newEntities">Новые данные о продуктах</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<Object> UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities, Object asyncState, TimeSpan? requestTimeout = null) {
            return updateEgaisProductEntityCaller.Call<Object>(new Object[]{newEntities}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Метод обновляет привязки продукции к карточкам продуктов.
        /// </summary>
        /// <param name="values">Пары формата (fs_rar_id, ProductContainerKey).</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<Object> UpdateEgaisProductMappings(Dictionary<String, ProductContainerKey> values, Object asyncState, TimeSpan? requestTimeout = null) {
            return updateEgaisProductMappingsCaller.Call<Object>(new Object[]{values}, asyncState, requestTimeout);
        }
    }
}
