/*
 * Client-side proxy for the single remote operation saveNews on "BraratroNewsService", which sends
 * a list of ByValue<BraratroNewsItem> entries. The constructor sets up one RemoteMethodCaller, and
 * the three SaveNews overloads all forward to it: one returns an IServiceMethodCall<object>, one
 * reports through error and result callbacks, and one returns a Task with optional state and
 * timeout.
 */
namespace Brarovo.Data.V3 {
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using Brarovo.Framework.Data;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.Threading.Tasks;

  public interface IBraratroNewsService {
    IServiceMethodCall<object> SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems);

    /// <summary> See the Server code documentation of this method. </summary>
    void SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems, AsyncErrorHandler errorHandler, Action resultHandler);

    Task<object> SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems, object asyncState, TimeSpan? requestTimeout = null);
  }

  [DebuggerNonUserCode]
  internal class BraratroNewsService : IBraratroNewsService {
    private readonly RemoteMethodCaller saveNewsCaller;

    /// <summary>
    /// The argument name and its List&lt;ByValue&lt;BraratroNewsItem&gt;&gt; type must match the
    /// server's saveNews signature.
    /// </summary>
    internal BraratroNewsService() {
      this.saveNewsCaller = new RemoteMethodCaller("BraratroNewsService", "saveNews");
      this.saveNewsCaller.AddArg("braratroNewsItems", typeof(List<ByValue<BraratroNewsItem>>));
    }

    public IServiceMethodCall<Object> SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems) {
      return this.saveNewsCaller.CreateCall<object>(new object[] { braratroNewsItems });
    }

    /// <summary>
    /// The whole list goes as the single element of the argument array, not spread out item by
    /// item; resultHandler is handed to CallAsync before errorHandler, the reverse of this method's
    /// parameter order.
    /// </summary>
    public void SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.saveNewsCaller.CallAsync(new object[] { braratroNewsItems }, resultHandler, errorHandler, deserializationContext: null);
    }

    public Task<object> SaveNews(List<ByValue<BraratroNewsItem>> braratroNewsItems, object asyncState, TimeSpan? requestTimeout = null) {
      return this.saveNewsCaller.Call<object>(new object[] { braratroNewsItems }, asyncState, requestTimeout);
    }
  }
}
