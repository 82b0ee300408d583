#pragma warning disable 108, 162, 219, 414, 649, 693, 1591, 1998
using System;
using System.Threading.Tasks;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo;
using System.Reactive.Linq;
using Brarovo.Framework.Data.WPF;
using Brarovo.WPF;
using NodaTime;


namespace Brarovo.Data {
    ///<summary>Методы для работы с объектами SynchroEntity</summary>
internal  class SynchroEntityService : ISynchroEntityService {
      /// <summary>
      /// A single caller serves all three overloads of CreateSynchroEntity.
      /// </summary>
      private readonly RemoteMethodCaller createSynchroEntityCaller;
     internal  SynchroEntityService() {
        createSynchroEntityCaller = new RemoteMethodCaller("synchroEntity", "createSynchroEntity");
        // The entity must be wrapped in ByValue; the same wrapped value is sent by the deferred,
        // callback and task forms.
        createSynchroEntityCaller.AddArg("synchroEntity", typeof(ByValue<SynchroEntity>));
      }
      ///<summary>Сохранить существующую или создать новую SynchroEntity, если не существует сущности с таким именем типа и удалённым статусом</summary>
      ///<param name="synchroEntity">Данные о сохраняемой или создаваемой SynchroEntity</param>
      public IServiceMethodCall<SynchroEntity> CreateSynchroEntity(
      ByValue<SynchroEntity> synchroEntity) {
        // Per the summary, an existing entity is saved, and a new one is created only when none
        // exists with the same type name and deleted status.
        return createSynchroEntityCaller.CreateCall<SynchroEntity>(new object[]{synchroEntity});
      }

      ///<summary>Сохранить существующую или создать новую SynchroEntity, если не существует сущности с таким именем типа и удалённым статусом</summary>
      ///<param name="synchroEntity">Данные о сохраняемой или создаваемой SynchroEntity</param>

      ///<remarks>асинзронный, результат будет доставлен через resultHandler</remarks>
      public void CreateSynchroEntity(
      ByValue<SynchroEntity> synchroEntity, 
      AsyncErrorHandler errorHandler, 
      Action<SynchroEntity> resultHandler
      ) {
        createSynchroEntityCaller.CallAsync(new object[]{synchroEntity}, resultHandler, errorHandler);
      }

      ///<summary>Сохранить существующую или создать новую SynchroEntity, если не существует сущности с таким именем типа и удалённым статусом</summary>
      ///<param name="synchroEntity">Данные о сохраняемой или создаваемой SynchroEntity</param>
      ///<param name="asyncState">Асинхронное состояние</param>
      ///<param name="requestTimeout">Внутренний таймаут запроса, null --- запрос без таймаута</param>
      public new System.Threading.Tasks.Task<SynchroEntity> CreateSynchroEntity(
      ByValue<SynchroEntity> synchroEntity, 
      System.Object asyncState, 
      System.TimeSpan? requestTimeout = null) {
        // Task form; a null requestTimeout means no internal timeout.
        return createSynchroEntityCaller.Call<SynchroEntity>(new object[]{synchroEntity}, asyncState, requestTimeout);
      }
    }
}
