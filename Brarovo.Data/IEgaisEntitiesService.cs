/*
 * Declares upkeep of EGAIS organization and product entities. Entities are deleted and restored by
 * collections of ids, each call returning an Int32 count. Updates are passed wrapped in ByValue,
 * and product mappings are keyed by String. Changes are fetched from a revision number and an
 * optional date. Each operation has the IServiceMethodCall, callback and Task shapes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IEgaisEntitiesService
    {
        /// <returns>Количество удаленных организаций</returns>
        IServiceMethodCall<Int32> DeleteEgaisOrganizationEntities(ICollection<Guid> ids);
        /// <returns>Количество удаленных продуктов</returns>
        IServiceMethodCall<Int32> DeleteEgaisProductEntities(ICollection<Guid> ids);
        /// <returns>Объект обновления сущностей со стороны сервера</returns>
        IServiceMethodCall<EgaisEntitiesUpdate> GetEgaisEntitiesUpdate(Int32 revisionFrom, DateTime? dateFrom);
        /// <returns>Количество возвращённых в рабочее состояние организаций</returns>
        IServiceMethodCall<Int32> UnDeleteEgaisOrganizationEntities(ICollection<Guid> ids);
        /// <returns>Количество возвращённых в рабочее состояние продуктов</returns>
        IServiceMethodCall<Int32> UnDeleteEgaisProductEntities(ICollection<Guid> ids);
        /// <summary>
        /// Organization updates take one ByValue-wrapped entity, while UpdateEgaisProductEntity on
        /// the next line takes a collection of them.
        /// </summary>
        IServiceMethodCall<Object> UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity);
        IServiceMethodCall<Object> UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities);
        /// <summary>
        /// Mappings are a Dictionary from String to ProductContainerKey, so each String key carries
        /// exactly one container key per call.
        /// </summary>
        IServiceMethodCall<Object> UpdateEgaisProductMappings(Dictionary<String, ProductContainerKey> values);

        /// <summary>
        /// Delete and UnDelete calls take an ICollection&lt;Guid&gt;, which, unlike a HashSet, may
        /// hold the same id more than once.
        /// </summary>
        void DeleteEgaisOrganizationEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler);

        void DeleteEgaisProductEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler);

        /// <summary>
        /// revisionFrom is a plain Int32 and cannot be null, unlike dateFrom, so callers always
        /// pass a revision.
        /// </summary>
        void GetEgaisEntitiesUpdate(Int32 revisionFrom, DateTime? dateFrom, AsyncErrorHandler errorHandler, Action<EgaisEntitiesUpdate> resultHandler);

        void UnDeleteEgaisOrganizationEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler);

        void UnDeleteEgaisProductEntities(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<Int32> resultHandler);

        void UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateEgaisProductMappings(Dictionary<string, ProductContainerKey> values, AsyncErrorHandler errorHandler, Action resultHandler);

        Task<Int32> DeleteEgaisOrganizationEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Int32> DeleteEgaisProductEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null);

        Task<EgaisEntitiesUpdate> GetEgaisEntitiesUpdate(Int32 revisionFrom, DateTime? dateFrom, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Int32> UnDeleteEgaisOrganizationEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Int32> UnDeleteEgaisProductEntities(ICollection<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> UpdateEgaisProductMappings(Dictionary<string, ProductContainerKey> values, Object asyncState, TimeSpan? requestTimeout = null);
    }
}
