/*
 * Forwards requests to create and update cash flow categories, and to set their deleted flag, to a
 * remote "CashFlowService" endpoint. The constructor builds one RemoteMethodCaller per remote
 * operation and registers each argument's name and type. Every public method packs its parameters
 * into an object array and hands it to the matching caller. Each operation comes in three forms:
 * one returns an IServiceMethodCall from CreateCall, one takes error and result handlers and goes
 * through CallAsync, and one returns a Task from Call with an async state and an optional timeout.
 */
namespace Brarovo.Data.V3 {
  #pragma warning disable 219, 162

  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ServiceModel;
  using System.Threading.Tasks;

  using Brarovo.Framework.Attributes.JetBrains;
  using Brarovo.Framework.Common;
  using Brarovo.Framework.Common.DataContracts;
  using Brarovo.Framework.Common.Diagnostics;
  using Brarovo.Framework.Common.IO;
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using Brarovo.Framework.Common.XmlSerialization.DeserializationRules;
  using Brarovo.Framework.Data;
  using Brarovo.Framework.Data.CollectionsWithDeletionInfo;
  using Brarovo.Framework.Data.CollectionsWithDeletionInfo.Transactional;
  using Brarovo.Framework.Data.LocalStorage;
  using Brarovo.Framework.Data.LocalStorage.Contracts;
  using Brarovo.Framework.Data.Notifications;
  using Brarovo.Framework.Data.SyncEncoding;
  using Brarovo.Framework.Data.Synchronization;
  using Brarovo.Framework.Data.TransactionSupport;
  using Brarovo.Framework.Server.Triggers;
  using Brarovo.Framework.ServerFramework.Triggers;
  using Brarovo.Framework.SoftwareRestrictions;
  using Brarovo.Framework.WcfBrarovoEncoder;

  internal class CashFlowService : ICashFlowService {

    /// <summary>
    /// Built once in the constructor and shared by all three CreateCashFlowCategory overloads, so
    /// its registered argument list must match the array each of those overloads passes.
    /// </summary>
    private readonly RemoteMethodCaller createCashFlowCategoryCaller;
    private readonly RemoteMethodCaller setCashFlowCategoriesDeletedCaller;
    private readonly RemoteMethodCaller updateCashFlowCategoryCaller;

    internal CashFlowService() {
      createCashFlowCategoryCaller = new RemoteMethodCaller("CashFlowService", "createCashFlowCategory");
      // The AddArg order sets the positions used in the object arrays below. A plain object array
      // carries no names, so position is the only link between a value and its registered name.
      createCashFlowCategoryCaller.AddArg("categoryByValue", typeof(ByValue<CashFlowCategory>));

      setCashFlowCategoriesDeletedCaller = new RemoteMethodCaller("CashFlowService", "setCashFlowCategoriesDeleted");
      setCashFlowCategoriesDeletedCaller.AddArg("categories", typeof(ICollection<CashFlowCategory>));
      // Two arguments in this order: the collection first, then the flag. This matches the
      // {categories, deleted} arrays in the three SetCashFlowCategoriesDeleted overloads.
      setCashFlowCategoriesDeletedCaller.AddArg("deleted", typeof(bool));

      updateCashFlowCategoryCaller = new RemoteMethodCaller("CashFlowService", "updateCashFlowCategory");
      updateCashFlowCategoryCaller.AddArg("categoryByValue", typeof(ByValue<CashFlowCategory>));
    }

    public IServiceMethodCall<CashFlowCategory> CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue) {
      // The result of CreateCall<T> is cast explicitly. A result that is not an
      // IServiceMethodCall<CashFlowCategory> would throw InvalidCastException here rather than
      // return null.
      return (IServiceMethodCall<CashFlowCategory>)createCashFlowCategoryCaller.CreateCall<CashFlowCategory>(new object[]{categoryByValue});
    }

    /// <summary>
    /// The result type is object. To match that, the handler overload below takes a parameterless
    /// Action instead of an Action&lt;T&gt;.
    /// </summary>
    public IServiceMethodCall<object> SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted) {
      return (IServiceMethodCall<object>)setCashFlowCategoriesDeletedCaller.CreateCall<object>(new object[]{categories, deleted});
    }

    public IServiceMethodCall<CashFlowCategory> UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue) {
      return (IServiceMethodCall<CashFlowCategory>)updateCashFlowCategoryCaller.CreateCall<CashFlowCategory>(new object[]{categoryByValue});
    }

    public void CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, AsyncErrorHandler errorHandler, Action<CashFlowCategory> resultHandler) {
      // In this form the result or failure reaches the caller through the handlers, not a return
      // value. Every CallAsync use in this class passes null as the fourth argument.
      createCashFlowCategoryCaller.CallAsync(new object[]{categoryByValue}, resultHandler, errorHandler, null);
    }

    public void SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler) {
      setCashFlowCategoriesDeletedCaller.CallAsync(new object[]{categories, deleted}, resultHandler, errorHandler, null);
    }

    public void UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, AsyncErrorHandler errorHandler, Action<CashFlowCategory> resultHandler) {
      updateCashFlowCategoryCaller.CallAsync(new object[]{categoryByValue}, resultHandler, errorHandler, null);
    }

    public Task<CashFlowCategory> CreateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, object asyncState, TimeSpan? requestTimeout = null) {
      // asyncState is passed to Call unchanged, and requestTimeout is null when the caller omits
      // it. The returned value is cast to Task<CashFlowCategory>.
      return (Task<CashFlowCategory>)createCashFlowCategoryCaller.Call<CashFlowCategory>(new object[]{categoryByValue}, asyncState, requestTimeout);
    }

    public Task<object> SetCashFlowCategoriesDeleted(ICollection<CashFlowCategory> categories, bool deleted, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<object>)setCashFlowCategoriesDeletedCaller.Call<object>(new object[]{categories, deleted}, asyncState, requestTimeout);
    }

    public Task<CashFlowCategory> UpdateCashFlowCategory(ByValue<CashFlowCategory> categoryByValue, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<CashFlowCategory>)updateCashFlowCategoryCaller.Call<CashFlowCategory>(new object[]{categoryByValue}, asyncState, requestTimeout);
    }

  }

}
