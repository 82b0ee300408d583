/*
 * Client-side proxies for four remote services, named entities, update, compositeUpdate and
 * documentGroupOperation. Each class builds one RemoteMethodCaller per remote method in its
 * constructor, naming the service and method and registering each argument's name and type. Each
 * method is then exposed in three forms, and all three go through that same caller. The CreateCall
 * form returns an IServiceMethodCall<T> built from the arguments. The callback form passes an
 * argument array with result and error handlers to CallAsync, and the Task form passes the array
 * with an async state object and an optional request timeout to Call. The callers are the only
 * state: each is assigned once per instance and shared by all three forms, and every argument
 * array lists its values in the same order the constructor registered them.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Disposables;
using System.Collections.Generic;
using System.Data.Linq;
using System.Runtime.InteropServices;
using NodaTime;
// ReSharper disable RedundantNameQualifier
// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable ArrangeTypeModifiers
// ReSharper disable ArrangeRedundantParentheses
// ReSharper disable UnusedMember.Local

namespace Brarovo.Data
{
    // Представляет класс-прокси для вызова методов сервиса entities.
    internal class EntitiesService : IEntitiesService
    {
        /// <summary>
        /// Caller bound to entities.getEntitiesByIds with one argument, a list of Guid ids. The
        /// CreateCall, callback and Task overloads of GetEntitiesByIds all use this one caller.
        /// </summary>
        private readonly RemoteMethodCaller getEntitiesByIdsCaller;
        
        /// <summary>
        /// Caller for entities.getEntitiesByLocalRevision. Its three arguments are a class name, a
        /// 64-bit local revision and an int batch size, registered in that order.
        /// </summary>
        private readonly RemoteMethodCaller getEntitiesByLocalRevisionCaller;
        
        /// <summary>
        /// Caller for entities.getEntitiesUpdate. Its starting point is a 32-bit fromRevision,
        /// unlike the 64-bit localRevision of the batch variant below.
        /// </summary>
        private readonly RemoteMethodCaller getEntitiesUpdateCaller;
        
        /// <summary>
        /// Caller for entities.getEntitiesUpdateBatch, taking a long localRevision followed by the
        /// list of class names.
        /// </summary>
        private readonly RemoteMethodCaller getEntitiesUpdateBatchCaller;
        
        /// <summary>
        /// Caller for entities.waitEntitiesUpdate, taking fromRevision, a wait time in milliseconds
        /// and the class names, in that order.
        /// </summary>
        private readonly RemoteMethodCaller waitEntitiesUpdateCaller;
        
        /// <summary>
        /// Caller for entities.waitEntitiesUpdateBatch. It registers the same three argument names
        /// and types as waitEntitiesUpdateCaller and differs only in the remote method name it
        /// carries.
        /// </summary>
        private readonly RemoteMethodCaller waitEntitiesUpdateBatchCaller;
        
        // Создает экземпляр класса.
        internal EntitiesService()
        {
            // Each caller is created with the service name first and the remote method name
            // second, then given its arguments one AddArg at a time. The registration order here
            // is the order in which every overload below places its values in the argument array.
            this.getEntitiesByIdsCaller = new RemoteMethodCaller("entities", "getEntitiesByIds");
            // The declared type is the concrete List<Guid>, the same type the public
            // GetEntitiesByIds overloads accept.
            this.getEntitiesByIdsCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
            
            this.getEntitiesByLocalRevisionCaller = new RemoteMethodCaller("entities", "getEntitiesByLocalRevision");
            this.getEntitiesByLocalRevisionCaller.AddArg("className", typeof(System.String));
            // localRevision is registered as Int64. The overloads take a long parameter, so the
            // value boxed into the argument array is an Int64 that agrees with this registration.
            this.getEntitiesByLocalRevisionCaller.AddArg("localRevision", typeof(System.Int64));
            this.getEntitiesByLocalRevisionCaller.AddArg("batchSize", typeof(System.Int32));
            
            this.getEntitiesUpdateCaller = new RemoteMethodCaller("entities", "getEntitiesUpdate");
            // fromRevision is Int32 here, while getEntitiesUpdateBatch below registers an Int64
            // localRevision. The public overload signatures follow these two different types.
            this.getEntitiesUpdateCaller.AddArg("fromRevision", typeof(System.Int32));
            this.getEntitiesUpdateCaller.AddArg("classNames", typeof(System.Collections.Generic.List<System.String>));
            
            this.getEntitiesUpdateBatchCaller = new RemoteMethodCaller("entities", "getEntitiesUpdateBatch");
            this.getEntitiesUpdateBatchCaller.AddArg("localRevision", typeof(System.Int64));
            this.getEntitiesUpdateBatchCaller.AddArg("classNames", typeof(System.Collections.Generic.List<System.String>));
            
            this.waitEntitiesUpdateCaller = new RemoteMethodCaller("entities", "waitEntitiesUpdate");
            this.waitEntitiesUpdateCaller.AddArg("fromRevision", typeof(System.Int32));
            // timeoutMillis is a plain Int32 count of milliseconds sent as an argument of the
            // remote method. It is separate from the optional requestTimeout TimeSpan that the
            // Task overloads hand to Call.
            this.waitEntitiesUpdateCaller.AddArg("timeoutMillis", typeof(System.Int32));
            this.waitEntitiesUpdateCaller.AddArg("classNames", typeof(System.Collections.Generic.List<System.String>));
            
            // Registers the same argument list as waitEntitiesUpdateCaller above, so the wait
            // overloads for the two methods build identical arrays.
            this.waitEntitiesUpdateBatchCaller = new RemoteMethodCaller("entities", "waitEntitiesUpdateBatch");
            this.waitEntitiesUpdateBatchCaller.AddArg("fromRevision", typeof(System.Int32));
            this.waitEntitiesUpdateBatchCaller.AddArg("timeoutMillis", typeof(System.Int32));
            this.waitEntitiesUpdateBatchCaller.AddArg("classNames", typeof(System.Collections.Generic.List<System.String>));
        }
        
        // Создает вызов метода GetEntitiesByIds.
        public IServiceMethodCall<System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity>>> GetEntitiesByIds(System.Collections.Generic.List<System.Guid> ids)
        {
            // Passes ids as the only argument. The type parameter is
            // ICollection<ByValue<PersistedEntity>>, the same result type the callback and Task
            // overloads of this method use.
            return this.getEntitiesByIdsCaller.CreateCall<System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity>>>(ids);
        }
        
        // Создает вызов метода GetEntitiesByLocalRevision.
        public IServiceMethodCall<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesByLocalRevision(string className, long localRevision, int batchSize)
        {
            // Values go to CreateCall in registration order: className, then localRevision, then
            // batchSize.
            return this.getEntitiesByLocalRevisionCaller.CreateCall<Brarovo.Framework.Data.EntitiesUpdate>(className, localRevision, batchSize);
        }
        
        // Создает вызов метода GetEntitiesUpdate.
        public IServiceMethodCall<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdate(int fromRevision, System.Collections.Generic.List<string> classNames)
        {
            // Builds the call from fromRevision and the class name list, in the order the
            // constructor registered them.
            return this.getEntitiesUpdateCaller.CreateCall<Brarovo.Framework.Data.EntitiesUpdate>(fromRevision, classNames);
        }
        
        // Создает вызов метода GetEntitiesUpdateBatch.
        public IServiceMethodCall<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdateBatch(long localRevision, System.Collections.Generic.List<string> classNames)
        {
            return this.getEntitiesUpdateBatchCaller.CreateCall<Brarovo.Framework.Data.EntitiesUpdate>(localRevision, classNames);
        }
        
        // Создает вызов метода WaitEntitiesUpdate.
        public IServiceMethodCall<Brarovo.Framework.Data.EntitiesUpdate> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames)
        {
            // timeoutMillis goes to the remote method as an ordinary argument, in the middle
            // position where the constructor registered it.
            return this.waitEntitiesUpdateCaller.CreateCall<Brarovo.Framework.Data.EntitiesUpdate>(fromRevision, timeoutMillis, classNames);
        }
        
        // Создает вызов метода WaitEntitiesUpdateBatch.
        public IServiceMethodCall<Brarovo.Framework.Data.EntitiesUpdate> WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames)
        {
            // Same three values as WaitEntitiesUpdate; only the caller, and so the remote method
            // name, differs.
            return this.waitEntitiesUpdateBatchCaller.CreateCall<Brarovo.Framework.Data.EntitiesUpdate>(fromRevision, timeoutMillis, classNames);
        }
        
        // Возвращает сущности, соответствующие запрошенным идентификаторам.
        public void GetEntitiesByIds(System.Collections.Generic.List<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity>>> resultHandler)
        {
            // The array is built as new object[] {ids}, so a null list is sent as one null element
            // rather than as an empty array. The handlers reach CallAsync result first and error
            // second, the reverse of this method's parameter order.
            this.getEntitiesByIdsCaller.CallAsync<System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity>>>(new object[] {ids}, resultHandler, errorHandler);
        }
        
        // Возвращает измененные сущности указанного типа, начиная с указанного номера локальной редакции.
        // Размер возвращаемого пакета равен не более, чем 'batchSize'.
        public void GetEntitiesByLocalRevision(string className, long localRevision, int batchSize, AsyncErrorHandler errorHandler, System.Action<Brarovo.Framework.Data.EntitiesUpdate> resultHandler)
        {
            // className, localRevision and batchSize are boxed into the array in registration
            // order. Because localRevision is a long parameter, it stays an Int64 inside the
            // array.
            this.getEntitiesByLocalRevisionCaller.CallAsync<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {className, localRevision, batchSize}, resultHandler, errorHandler);
        }
        
        // Возвращает обновления сущностей, начиная с указанной редакции.
        public void GetEntitiesUpdate(int fromRevision, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<Brarovo.Framework.Data.EntitiesUpdate> resultHandler)
        {
            // classNames occupies a single array element, so the whole list is one argument and is
            // not spread across positions.
            this.getEntitiesUpdateCaller.CallAsync<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, classNames}, resultHandler, errorHandler);
        }
        
        // Возвращает очереди изменений для указанных типов, начиная с указанного локального номера редакции.
        public void GetEntitiesUpdateBatch(long localRevision, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<Brarovo.Framework.Data.EntitiesUpdate> resultHandler)
        {
            // Same shape as the callback form of GetEntitiesUpdate, except that the first element
            // is a boxed long matching the Int64 registration of localRevision.
            this.getEntitiesUpdateBatchCaller.CallAsync<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {localRevision, classNames}, resultHandler, errorHandler);
        }
        
        // Ожидает появления изменений сущностей Front-Office (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        // Если же изменения были, то возвращены будут изменения в виде EntitiesUpdate.
        public void WaitEntitiesUpdate(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<Brarovo.Framework.Data.EntitiesUpdate> resultHandler)
        {
            // The wait time is an argument of the remote method itself. This callback overload has
            // no client-side requestTimeout parameter, unlike the Task form below.
            this.waitEntitiesUpdateCaller.CallAsync<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, timeoutMillis, classNames}, resultHandler, errorHandler);
        }
        
        // Ожидает появления изменений сущностей Front-Office (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        // Если же изменения были, то возвращены будут изменения в виде EntitiesUpdate.
        public void WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<Brarovo.Framework.Data.EntitiesUpdate> resultHandler)
        {
            // Builds the same three-element array as the callback form of WaitEntitiesUpdate; only
            // the caller differs.
            this.waitEntitiesUpdateBatchCaller.CallAsync<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, timeoutMillis, classNames}, resultHandler, errorHandler);
        }
        
        // Возвращает сущности, соответствующие запрошенным идентификаторам.
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity>>> GetEntitiesByIds(System.Collections.Generic.List<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // asyncState is forwarded to Call unchanged. When requestTimeout is omitted, its
            // default of null is forwarded, leaving the choice of timeout to Call.
            return this.getEntitiesByIdsCaller.Call<System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<Brarovo.Framework.Data.PersistedEntity>>>(new object[] {ids}, asyncState, requestTimeout);
        }
        
        // Возвращает измененные сущности указанного типа, начиная с указанного номера локальной редакции.
        // Размер возвращаемого пакета равен не более, чем 'batchSize'.
        public System.Threading.Tasks.Task<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesByLocalRevision(string className, long localRevision, int batchSize, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // The array is identical to the callback form's, so both forms reach the remote method
            // with the same three arguments.
            return this.getEntitiesByLocalRevisionCaller.Call<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {className, localRevision, batchSize}, asyncState, requestTimeout);
        }
        
        // Возвращает обновления сущностей, начиная с указанной редакции.
        public System.Threading.Tasks.Task<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdate(int fromRevision, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of GetEntitiesUpdate; the two-element array is followed by asyncState and
            // requestTimeout.
            return this.getEntitiesUpdateCaller.Call<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, classNames}, asyncState, requestTimeout);
        }
        
        // Возвращает очереди изменений для указанных типов, начиная с указанного локального номера редакции.
        public System.Threading.Tasks.Task<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdateBatch(long localRevision, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of GetEntitiesUpdateBatch; localRevision is boxed as a long, as in the
            // callback form.
            return this.getEntitiesUpdateBatchCaller.Call<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {localRevision, classNames}, asyncState, requestTimeout);
        }
        
        // Ожидает появления изменений сущностей Front-Office (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        // Если же изменения были, то возвращены будут изменения в виде EntitiesUpdate.
        public System.Threading.Tasks.Task<Brarovo.Framework.Data.EntitiesUpdate> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Two separate limits can apply here. timeoutMillis is sent as an argument of the
            // remote wait, while requestTimeout goes to Call alongside the array. Nothing here
            // relates the two: for example, timeoutMillis of 30000 with a requestTimeout of 10
            // seconds is passed on exactly as given.
            return this.waitEntitiesUpdateCaller.Call<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, timeoutMillis, classNames}, asyncState, requestTimeout);
        }
        
        // Ожидает появления изменений сущностей Front-Office (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        // Если же изменения были, то возвращены будут изменения в виде EntitiesUpdate.
        public System.Threading.Tasks.Task<Brarovo.Framework.Data.EntitiesUpdate> WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Same arguments and the same two limits as the Task form of WaitEntitiesUpdate, sent
            // through the batch caller.
            return this.waitEntitiesUpdateBatchCaller.Call<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, timeoutMillis, classNames}, asyncState, requestTimeout);
        }
    }
    // Представляет класс-прокси для вызова методов сервиса update.
    internal class UpdateService : IUpdateService
    {
        /// <summary>
        /// Caller for update.getEntitiesUpdate. Although it shares a method name with the entities
        /// service, it is a separate remote method with different arguments: fromRevision,
        /// timeoutMillis and useRawEntities.
        /// </summary>
        private readonly RemoteMethodCaller getEntitiesUpdateCaller;
        
        /// <summary>
        /// Caller for update.waitEntitiesUpdate. It has the same argument list as
        /// getEntitiesUpdateCaller, but the overloads that use it expose no EntitiesUpdate result.
        /// </summary>
        private readonly RemoteMethodCaller waitEntitiesUpdateCaller;
        
        // Создает экземпляр класса.
        internal UpdateService()
        {
            this.getEntitiesUpdateCaller = new RemoteMethodCaller("update", "getEntitiesUpdate");
            this.getEntitiesUpdateCaller.AddArg("fromRevision", typeof(System.Int32));
            this.getEntitiesUpdateCaller.AddArg("timeoutMillis", typeof(System.Int32));
            // useRawEntities is registered as Nullable<Boolean>, so the overloads accept null as a
            // third state besides true and false. A null value lands in the argument array as a
            // null element.
            this.getEntitiesUpdateCaller.AddArg("useRawEntities", typeof(System.Nullable<System.Boolean>));
            
            this.waitEntitiesUpdateCaller = new RemoteMethodCaller("update", "waitEntitiesUpdate");
            this.waitEntitiesUpdateCaller.AddArg("fromRevision", typeof(System.Int32));
            this.waitEntitiesUpdateCaller.AddArg("timeoutMillis", typeof(System.Int32));
            this.waitEntitiesUpdateCaller.AddArg("useRawEntities", typeof(System.Nullable<System.Boolean>));
        }
        
        // Создает вызов метода GetEntitiesUpdate.
        public IServiceMethodCall<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities)
        {
            // Built with EntitiesUpdate as its result type, whereas the WaitEntitiesUpdate call
            // object below uses object.
            return this.getEntitiesUpdateCaller.CreateCall<Brarovo.Framework.Data.EntitiesUpdate>(fromRevision, timeoutMillis, useRawEntities);
        }
        
        // Создает вызов метода WaitEntitiesUpdate.
        public IServiceMethodCall<object> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities)
        {
            // The result type is object, so code holding this call object gets no typed
            // EntitiesUpdate from it.
            return this.waitEntitiesUpdateCaller.CreateCall<object>(fromRevision, timeoutMillis, useRawEntities);
        }
        
        // Ожидает появления изменений сущностей бэк-офиса (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        // Если же изменения были, то возвращены будут изменения в виде EntitiesUpdate.
        public void GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, AsyncErrorHandler errorHandler, System.Action<Brarovo.Framework.Data.EntitiesUpdate> resultHandler)
        {
            // Handlers go to CallAsync result first, error second. A null useRawEntities is boxed
            // as a null third element.
            this.getEntitiesUpdateCaller.CallAsync<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, timeoutMillis, useRawEntities}, resultHandler, errorHandler);
        }
        
        // Ожидает появления изменений сущностей бэк-офиса (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        public void WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // Uses the non-generic CallAsync with a parameterless System.Action. The result
            // handler therefore receives no value, and any data the remote method returns is not
            // passed to it.
            this.waitEntitiesUpdateCaller.CallAsync(new object[] {fromRevision, timeoutMillis, useRawEntities}, resultHandler, errorHandler);
        }
        
        // Ожидает появления изменений сущностей бэк-офиса (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        // Если же изменения были, то возвращены будут изменения в виде EntitiesUpdate.
        public System.Threading.Tasks.Task<Brarovo.Framework.Data.EntitiesUpdate> GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of GetEntitiesUpdate; asyncState and requestTimeout follow the
            // three-element array into Call.
            return this.getEntitiesUpdateCaller.Call<Brarovo.Framework.Data.EntitiesUpdate>(new object[] {fromRevision, timeoutMillis, useRawEntities}, asyncState, requestTimeout);
        }
        
        // Ожидает появления изменений сущностей бэк-офиса (с редакции fromRevision) в течение указанного количества миллисекунд.
        // Если же за это время не произошло ни одного изменения, то вызов сервиса закончится.
        public System.Threading.Tasks.Task<object> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Returns Task<object>, matching the object result type of the CreateCall form rather
            // than EntitiesUpdate. The callback form above exposes no result at all.
            return this.waitEntitiesUpdateCaller.Call<object>(new object[] {fromRevision, timeoutMillis, useRawEntities}, asyncState, requestTimeout);
        }
    }
    // Представляет класс-прокси для вызова методов сервиса compositeUpdate.
    internal class CompositeUpdateService : ICompositeUpdateService
    {
        /// <summary>
        /// Caller for compositeUpdate.getBackOfficeNomenclatureUpdateCached, taking an Int32
        /// revision and a DepartmentEntity.
        /// </summary>
        private readonly RemoteMethodCaller getBackOfficeNomenclatureUpdateCachedCaller;
        
        /// <summary>
        /// Caller for the Forced variant. It registers the same two arguments as the Cached caller,
        /// so the two differ only in the remote method they name.
        /// </summary>
        private readonly RemoteMethodCaller getBackOfficeNomenclatureUpdateForcedCaller;
        
        /// <summary>
        /// Caller for compositeUpdate.getFrontCompositeUpdateCached, which takes a revision only
        /// and no department.
        /// </summary>
        private readonly RemoteMethodCaller getFrontCompositeUpdateCachedCaller;
        
        // Создает экземпляр класса.
        internal CompositeUpdateService()
        {
            this.getBackOfficeNomenclatureUpdateCachedCaller = new RemoteMethodCaller("compositeUpdate", "getBackOfficeNomenclatureUpdateCached");
            this.getBackOfficeNomenclatureUpdateCachedCaller.AddArg("revision", typeof(System.Int32));
            // The department is registered with its entity type, so the whole DepartmentEntity
            // object is the argument rather than an identifier.
            this.getBackOfficeNomenclatureUpdateCachedCaller.AddArg("department", typeof(Brarovo.Data.DepartmentEntity));
            
            this.getBackOfficeNomenclatureUpdateForcedCaller = new RemoteMethodCaller("compositeUpdate", "getBackOfficeNomenclatureUpdateForced");
            this.getBackOfficeNomenclatureUpdateForcedCaller.AddArg("revision", typeof(System.Int32));
            this.getBackOfficeNomenclatureUpdateForcedCaller.AddArg("department", typeof(Brarovo.Data.DepartmentEntity));
            
            this.getFrontCompositeUpdateCachedCaller = new RemoteMethodCaller("compositeUpdate", "getFrontCompositeUpdateCached");
            // The only argument is the Int32 revision; the front composite update has no
            // department parameter.
            this.getFrontCompositeUpdateCachedCaller.AddArg("revision", typeof(System.Int32));
        }
        
        // Создает вызов метода GetBackOfficeNomenclatureUpdateCached.
        public IServiceMethodCall<Brarovo.Data.BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateCached(int revision, Brarovo.Data.DepartmentEntity department)
        {
            // Builds a call typed to BackOfficeNomenclatureUpdate from revision and department, in
            // registration order.
            return this.getBackOfficeNomenclatureUpdateCachedCaller.CreateCall<Brarovo.Data.BackOfficeNomenclatureUpdate>(revision, department);
        }
        
        // Создает вызов метода GetBackOfficeNomenclatureUpdateForced.
        public IServiceMethodCall<Brarovo.Data.BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateForced(int revision, Brarovo.Data.DepartmentEntity department)
        {
            // Identical to the Cached CreateCall form apart from the caller used.
            return this.getBackOfficeNomenclatureUpdateForcedCaller.CreateCall<Brarovo.Data.BackOfficeNomenclatureUpdate>(revision, department);
        }
        
        // Создает вызов метода GetFrontCompositeUpdateCached.
        public IServiceMethodCall<Brarovo.Data.FrontCompositeUpdate> GetFrontCompositeUpdateCached(int revision)
        {
            // Builds a call typed to FrontCompositeUpdate from the revision alone.
            return this.getFrontCompositeUpdateCachedCaller.CreateCall<Brarovo.Data.FrontCompositeUpdate>(revision);
        }
        
        // Возвращает обновления номенклатуры с указанной редакции по указанному департаменту.
        public void GetBackOfficeNomenclatureUpdateCached(int revision, Brarovo.Data.DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.BackOfficeNomenclatureUpdate> resultHandler)
        {
            // Revision and department go into the array in registration order. A null department
            // becomes a null second element.
            this.getBackOfficeNomenclatureUpdateCachedCaller.CallAsync<Brarovo.Data.BackOfficeNomenclatureUpdate>(new object[] {revision, department}, resultHandler, errorHandler);
        }
        
        // Выполняет принудительный сброс кэша и собирает все обновления заново
        public void GetBackOfficeNomenclatureUpdateForced(int revision, Brarovo.Data.DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.BackOfficeNomenclatureUpdate> resultHandler)
        {
            // Builds the same array as the Cached overload. Choosing this method over
            // GetBackOfficeNomenclatureUpdateCached changes only which remote method is called.
            this.getBackOfficeNomenclatureUpdateForcedCaller.CallAsync<Brarovo.Data.BackOfficeNomenclatureUpdate>(new object[] {revision, department}, resultHandler, errorHandler);
        }
        
        // Возвращает обновления фронт-офисных сущностей начиная с указанной редакции
        public void GetFrontCompositeUpdateCached(int revision, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.FrontCompositeUpdate> resultHandler)
        {
            // Single-element array holding the boxed revision; handlers are passed result first,
            // error second.
            this.getFrontCompositeUpdateCachedCaller.CallAsync<Brarovo.Data.FrontCompositeUpdate>(new object[] {revision}, resultHandler, errorHandler);
        }
        
        // Возвращает обновления номенклатуры с указанной редакции по указанному департаменту.
        public System.Threading.Tasks.Task<Brarovo.Data.BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateCached(int revision, Brarovo.Data.DepartmentEntity department, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of the Cached request; asyncState and the optional requestTimeout follow
            // the two-element array.
            return this.getBackOfficeNomenclatureUpdateCachedCaller.Call<Brarovo.Data.BackOfficeNomenclatureUpdate>(new object[] {revision, department}, asyncState, requestTimeout);
        }
        
        // Выполняет принудительный сброс кэша и собирает все обновления заново
        public System.Threading.Tasks.Task<Brarovo.Data.BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateForced(int revision, Brarovo.Data.DepartmentEntity department, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of the Forced request, with the same array shape as the Cached form.
            return this.getBackOfficeNomenclatureUpdateForcedCaller.Call<Brarovo.Data.BackOfficeNomenclatureUpdate>(new object[] {revision, department}, asyncState, requestTimeout);
        }
        
        // Возвращает обновления фронт-офисных сущностей начиная с указанной редакции
        public System.Threading.Tasks.Task<Brarovo.Data.FrontCompositeUpdate> GetFrontCompositeUpdateCached(int revision, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of the front composite request, sending only the revision.
            return this.getFrontCompositeUpdateCachedCaller.Call<Brarovo.Data.FrontCompositeUpdate>(new object[] {revision}, asyncState, requestTimeout);
        }
    }
    /// <summary>
    /// Proxy for the documentGroupOperation service. Four of its five remote methods take a
    /// Dictionary from Guid to DocumentType, while updateDocuments takes a list of AbstractDocument
    /// objects. All five return a Dictionary from Guid to DocumentValidationResult.
    /// </summary>
    internal class DocumentGroupOperationService : IDocumentGroupOperationService
    {
        /// <summary>
        /// Caller for documentGroupOperation.deleteIncomingDocuments, taking the id-to-type
        /// dictionary.
        /// </summary>
        private readonly RemoteMethodCaller deleteIncomingDocumentsCaller;
        
        /// <summary>
        /// Caller for documentGroupOperation.processDocuments, taking the same dictionary argument.
        /// </summary>
        private readonly RemoteMethodCaller processDocumentsCaller;
        
        /// <summary>
        /// Caller for documentGroupOperation.unDeleteIncomingDocuments, taking the same dictionary
        /// argument.
        /// </summary>
        private readonly RemoteMethodCaller unDeleteIncomingDocumentsCaller;
        
        /// <summary>
        /// Caller for documentGroupOperation.undoProcessDocuments, taking the same dictionary
        /// argument.
        /// </summary>
        private readonly RemoteMethodCaller undoProcessDocumentsCaller;
        
        /// <summary>
        /// Caller for documentGroupOperation.updateDocuments, the only one here that takes full
        /// document objects.
        /// </summary>
        private readonly RemoteMethodCaller updateDocumentsCaller;
        
        /// <summary>
        /// Registers exactly one argument per caller: documentIds for the four dictionary-based
        /// methods and documents for updateDocuments.
        /// </summary>
        internal DocumentGroupOperationService()
        {
            this.deleteIncomingDocumentsCaller = new RemoteMethodCaller("documentGroupOperation", "deleteIncomingDocuments");
            // The declared type is the concrete Dictionary<Guid, DocumentType>, so each document
            // id travels together with its DocumentType inside one argument.
            this.deleteIncomingDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType>));
            
            this.processDocumentsCaller = new RemoteMethodCaller("documentGroupOperation", "processDocuments");
            this.processDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType>));
            
            this.unDeleteIncomingDocumentsCaller = new RemoteMethodCaller("documentGroupOperation", "unDeleteIncomingDocuments");
            this.unDeleteIncomingDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType>));
            
            this.undoProcessDocumentsCaller = new RemoteMethodCaller("documentGroupOperation", "undoProcessDocuments");
            this.undoProcessDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType>));
            
            this.updateDocumentsCaller = new RemoteMethodCaller("documentGroupOperation", "updateDocuments");
            // A list of AbstractDocument, so whole documents are sent here rather than ids paired
            // with types.
            this.updateDocumentsCaller.AddArg("documents", typeof(System.Collections.Generic.List<Brarovo.Data.AbstractDocument>));
        }
        
        // Создает вызов метода DeleteIncomingDocuments.
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, Brarovo.Data.DocumentType> documentIds)
        {
            // Builds a call from the dictionary, typed to the Guid-keyed validation result
            // dictionary.
            return this.deleteIncomingDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(documentIds);
        }
        
        // Создает вызов метода ProcessDocuments.
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, Brarovo.Data.DocumentType> documentIds)
        {
            // Same argument and result types as DeleteIncomingDocuments, sent through
            // processDocumentsCaller.
            return this.processDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(documentIds);
        }
        
        // Создает вызов метода UnDeleteIncomingDocuments.
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, Brarovo.Data.DocumentType> documentIds)
        {
            // Same argument and result types as DeleteIncomingDocuments, sent through
            // unDeleteIncomingDocumentsCaller.
            return this.unDeleteIncomingDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(documentIds);
        }
        
        // Создает вызов метода UndoProcessDocuments.
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, Brarovo.Data.DocumentType> documentIds)
        {
            // Same argument and result types as ProcessDocuments, sent through
            // undoProcessDocumentsCaller.
            return this.undoProcessDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(documentIds);
        }
        
        // Создает вызов метода UpdateDocuments.
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> UpdateDocuments(System.Collections.Generic.List<Brarovo.Data.AbstractDocument> documents)
        {
            // The documents list is the sole argument; the result type matches the other four
            // methods.
            return this.updateDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(documents);
        }
        
        // Удаляет коллекцию документов.
        public void DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> resultHandler)
        {
            // The dictionary is one array element. Its Guid keys are unique by the Dictionary's
            // own rule, so a single request cannot carry the same id twice.
            this.deleteIncomingDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, resultHandler, errorHandler);
        }
        
        // Закрывает коллекцию документов.
        public void ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> resultHandler)
        {
            // Same array shape as DeleteIncomingDocuments; handlers are passed result first, error
            // second.
            this.processDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, resultHandler, errorHandler);
        }
        
        // Восстанавливает коллекцию документов.
        public void UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> resultHandler)
        {
            // Takes the same dictionary shape and returns the same result type as
            // DeleteIncomingDocuments.
            this.unDeleteIncomingDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, resultHandler, errorHandler);
        }
        
        // Отменяет закрытие коллекции документов.
        public void UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> resultHandler)
        {
            // Takes the same dictionary shape and returns the same result type as
            // ProcessDocuments.
            this.undoProcessDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, resultHandler, errorHandler);
        }
        
        // Сохраняет измененные документы.
        public void UpdateDocuments(System.Collections.Generic.List<Brarovo.Data.AbstractDocument> documents, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> resultHandler)
        {
            // A list, unlike the dictionaries, can hold the same document object more than once.
            // The list goes into the array as one element, as given.
            this.updateDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documents}, resultHandler, errorHandler);
        }
        
        // Удаляет коллекцию документов.
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of DeleteIncomingDocuments; asyncState and the optional requestTimeout
            // follow the one-element array.
            return this.deleteIncomingDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, asyncState, requestTimeout);
        }
        
        // Закрывает коллекцию документов.
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of ProcessDocuments, with the same one-element array.
            return this.processDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, asyncState, requestTimeout);
        }
        
        // Восстанавливает коллекцию документов.
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of UnDeleteIncomingDocuments, with the same one-element array.
            return this.unDeleteIncomingDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, asyncState, requestTimeout);
        }
        
        // Отменяет закрытие коллекции документов.
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of UndoProcessDocuments, with the same one-element array.
            return this.undoProcessDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documentIds}, asyncState, requestTimeout);
        }
        
        // Сохраняет измененные документы.
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>> UpdateDocuments(System.Collections.Generic.List<Brarovo.Data.AbstractDocument> documents, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of UpdateDocuments. A null list is sent as a single null element, not as
            // an empty array.
            return this.updateDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid,Brarovo.Data.DocumentValidationResult>>(new object[] {documents}, asyncState, requestTimeout);
        }
    }
}
