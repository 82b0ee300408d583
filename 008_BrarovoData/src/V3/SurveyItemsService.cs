/*
 * Exposes two remote survey-item operations under the service name "SurveyItemsService": saving an
 * item wrapped in ByValue, and setting a deleted flag by id. Each has one RemoteMethodCaller built
 * in the constructor. Each is offered in CreateCall, callback and Task forms that share that
 * caller and pass arguments in the order the constructor registered them. Both remote methods
 * return System.Object, so the callback forms take a parameterless Action.
 */
using System.Threading.Tasks;
using Brarovo.Data.V3;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
  internal class SurveyItemsService : ISurveyItemsService
  {
    private readonly RemoteMethodCaller saveSurveyItemCaller; // (city : Brarovo.Framework.Data.ByValue'1<Brarovo.Data.V3.SurveyItem>) : System.Object

    private readonly RemoteMethodCaller setSurveyItemDeletedCaller; // (cityId : System.Nullable'1<System.Guid>, deleted : System.Boolean) : System.Object

    internal SurveyItemsService()
    {
      this.saveSurveyItemCaller = new RemoteMethodCaller("SurveyItemsService", "saveSurveyItem");
      this.saveSurveyItemCaller.AddArg("city", typeof(Brarovo.Framework.Data.ByValue<SurveyItem>));
      // Two arguments are registered, in order: the nullable id, then the bool flag. A Guid? with
      // no value becomes a null array element.
      this.setSurveyItemDeletedCaller = new RemoteMethodCaller("SurveyItemsService", "setSurveyItemDeleted");
      this.setSurveyItemDeletedCaller.AddArg("cityId", typeof(System.Nullable<System.Guid>));
      this.setSurveyItemDeletedCaller.AddArg("deleted", typeof(bool));
    }

    public IServiceMethodCall<object> SaveSurveyItem(Brarovo.Framework.Data.ByValue<SurveyItem> city)
    {
      return this.saveSurveyItemCaller.CreateCall<object>(new object[]
      {
        city
      });
    }

    /// <summary>
    /// deleted is boxed as Boolean and placed second. For example, an id with deleted false yields
    /// the array {id, false}.
    /// </summary>
    public IServiceMethodCall<object> SetSurveyItemDeleted(System.Nullable<System.Guid> cityId, bool deleted)
    {
      return this.setSurveyItemDeletedCaller.CreateCall<object>(new object[]
      {
        cityId,
        deleted
      });
    }

    /// <summary>
    /// The callback form returns void, and success is signalled only by calling resultHandler.
    /// errorHandler is listed first but forwarded after resultHandler.
    /// </summary>
    public void SaveSurveyItem(Brarovo.Framework.Data.ByValue<SurveyItem> city, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.saveSurveyItemCaller.CallAsync(new object[]
      {
        city
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The id and the flag go in the same order as in the other two forms, with the handlers
    /// swapped into CallAsync's order.
    /// </summary>
    public void SetSurveyItemDeleted(System.Nullable<System.Guid> cityId, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.setSurveyItemDeletedCaller.CallAsync(new object[]
      {
        cityId,
        deleted
      }, resultHandler, errorHandler, null);
    }

    public System.Threading.Tasks.Task<object> SaveSurveyItem(Brarovo.Framework.Data.ByValue<SurveyItem> city, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.saveSurveyItemCaller.Call<object>(new object[]
      {
        city
      }, asyncState, requestTimeout);
    }

    /// <summary>
    /// This returns Call's Task&lt;object&gt;, and requestTimeout is null unless the caller
    /// supplies one.
    /// </summary>
    public System.Threading.Tasks.Task<object> SetSurveyItemDeleted(System.Nullable<System.Guid> cityId, bool deleted, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.setSurveyItemDeletedCaller.Call<object>(new object[]
      {
        cityId,
        deleted
      }, asyncState, requestTimeout);
    }
  }
}
