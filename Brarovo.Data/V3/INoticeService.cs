/*
 * Client-side proxy for getNoticesByRevision on "NoticeService", which sends an int revision and
 * is typed to return an ICollection<Notice>. One RemoteMethodCaller is set up in the constructor,
 * and each of the three overloads forwards to it.
 */
namespace Brarovo.Data.V3 {
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using Brarovo.Framework.Data;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.Threading.Tasks;

  public interface INoticeService {
    IServiceMethodCall<ICollection<Notice>> GetNoticesByRevision(int revision);

    /// <summary> See the Server code documentation of this method. </summary>
    void GetNoticesByRevision(int revision, AsyncErrorHandler errorHandler, Action<ICollection<Notice>> resultHandler);

    Task<ICollection<Notice>> GetNoticesByRevision(int revision, object asyncState, TimeSpan? requestTimeout = null);
  }

  [DebuggerNonUserCode]
  internal class NoticeService : INoticeService {
    private readonly RemoteMethodCaller getNoticesByRevisionCaller;

    internal NoticeService() {
      this.getNoticesByRevisionCaller = new RemoteMethodCaller("NoticeService", "getNoticesByRevision");
      this.getNoticesByRevisionCaller.AddArg("revision", typeof(int));
    }

    public IServiceMethodCall<ICollection<Notice>> GetNoticesByRevision(int revision) {
      return this.getNoticesByRevisionCaller.CreateCall<ICollection<Notice>>(new object[] { revision });
    }

    public void GetNoticesByRevision(int revision, AsyncErrorHandler errorHandler, Action<ICollection<Notice>> resultHandler) {
      // The generic CallAsync<ICollection<Notice>> lets the result handler receive the notice
      // collection; the revision int is boxed into the argument array, and the handlers go result
      // first.
      this.getNoticesByRevisionCaller.CallAsync<ICollection<Notice>>(new object[] { revision }, resultHandler, errorHandler, deserializationContext: null);
    }

    public Task<ICollection<Notice>> GetNoticesByRevision(int revision, object asyncState, TimeSpan? requestTimeout = null) {
      // The Task form carries the same collection type, with asyncState and requestTimeout passed
      // straight to Call.
      return this.getNoticesByRevisionCaller.Call<ICollection<Notice>>(new object[] { revision }, asyncState, requestTimeout);
    }
  }
}
