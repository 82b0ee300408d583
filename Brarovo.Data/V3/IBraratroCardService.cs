/*
 * Client-side proxy for four operations of the remote "BraratroCardService": three that send only
 * a comment string, under fireBraratroCardObjectCreated, fireBraratroCardObjectDeleted and
 * fireBraratroCardObjectModified, and one that sends ByValue<BraratroCardSettings>. The
 * constructor builds one RemoteMethodCaller per operation, and every public overload forwards to
 * the readonly caller for its operation. Each operation has three forms: a CreateCall form
 * returning IServiceMethodCall<object>, a callback form through CallAsync, and a Task form through
 * Call<object>. All of them are typed to object, and the callback form takes a parameterless
 * Action.
 */
namespace Brarovo.Data.V3 {
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using Brarovo.Framework.Data;
  using System;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.Threading.Tasks;

  /// <summary>
  /// Every operation here has three overloads that differ only in how the result is delivered, so a
  /// parameter change to one operation has to be made in all three.
  /// </summary>
  public interface IBraratroCardService {
    IServiceMethodCall<object> FireBraratroCardObjectCreated(string comment);

    IServiceMethodCall<object> FireBraratroCardObjectDeleted(string comment);

    IServiceMethodCall<object> FireBraratroCardObjectModified(string comment);

    /// <summary>
    /// The constructor registers this argument under the wrapped
    /// ByValue&lt;BraratroCardSettings&gt; type rather than the bare settings type, so callers must
    /// wrap the settings before passing them.
    /// </summary>
    IServiceMethodCall<object> UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings);

    /// <summary> See the Server code documentation of this method. </summary>
    void FireBraratroCardObjectCreated(string comment, AsyncErrorHandler errorHandler, Action resultHandler);

    /// <summary> See the Server code documentation of this method. </summary>
    void FireBraratroCardObjectDeleted(string comment, AsyncErrorHandler errorHandler, Action resultHandler);

    /// <summary> See the Server code documentation of this method. </summary>
    void FireBraratroCardObjectModified(string comment, AsyncErrorHandler errorHandler, Action resultHandler);

    /// <summary> See the Server code documentation of this method. </summary>
    void UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings, AsyncErrorHandler errorHandler, Action resultHandler);

    /// <summary>
    /// In the Task form, asyncState and the optional requestTimeout go to Call alongside the
    /// arguments; leaving the timeout out passes null through unchanged.
    /// </summary>
    Task<object> FireBraratroCardObjectCreated(string comment, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> FireBraratroCardObjectDeleted(string comment, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> FireBraratroCardObjectModified(string comment, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings, object asyncState, TimeSpan? requestTimeout = null);
  }

  /// <summary>
  /// DebuggerNonUserCode makes the debugger treat these forwarding members as non-user code, so
  /// stepping passes over them when only user code is being debugged.
  /// </summary>
  [DebuggerNonUserCode]
  internal class BraratroCardService : IBraratroCardService {
    private readonly RemoteMethodCaller fireBraratroCardObjectCreatedCaller;
    private readonly RemoteMethodCaller fireBraratroCardObjectDeletedCaller;
    private readonly RemoteMethodCaller fireBraratroCardObjectModifiedCaller;
    private readonly RemoteMethodCaller updateBraratroCardSettingsCaller;

    /// <summary>
    /// Each caller gets the service name and the server-side method name, which starts in lower
    /// case, then one AddArg per parameter. The object arrays built below list arguments in the
    /// same order as these registrations, so adding or reordering a parameter means changing both
    /// places.
    /// </summary>
    internal BraratroCardService() {
      this.fireBraratroCardObjectCreatedCaller = new RemoteMethodCaller("BraratroCardService", "fireBraratroCardObjectCreated");
      this.fireBraratroCardObjectCreatedCaller.AddArg("comment", typeof(string));
      this.fireBraratroCardObjectDeletedCaller = new RemoteMethodCaller("BraratroCardService", "fireBraratroCardObjectDeleted");
      this.fireBraratroCardObjectDeletedCaller.AddArg("comment", typeof(string));
      this.fireBraratroCardObjectModifiedCaller = new RemoteMethodCaller("BraratroCardService", "fireBraratroCardObjectModified");
      this.fireBraratroCardObjectModifiedCaller.AddArg("comment", typeof(string));
      this.updateBraratroCardSettingsCaller = new RemoteMethodCaller("BraratroCardService", "updateBraratroCardSettings");
      this.updateBraratroCardSettingsCaller.AddArg("braratroCardSettings", typeof(ByValue<BraratroCardSettings>));
    }

    /// <summary>
    /// Builds the call from a one-element array holding the comment, which may be null; no handler,
    /// state or timeout is supplied in this form.
    /// </summary>
    public IServiceMethodCall<Object> FireBraratroCardObjectCreated(string comment) {
      return this.fireBraratroCardObjectCreatedCaller.CreateCall<object>(new object[] { comment });
    }

    public IServiceMethodCall<Object> FireBraratroCardObjectDeleted(string comment) {
      return this.fireBraratroCardObjectDeletedCaller.CreateCall<object>(new object[] { comment });
    }

    public IServiceMethodCall<Object> FireBraratroCardObjectModified(string comment) {
      return this.fireBraratroCardObjectModifiedCaller.CreateCall<object>(new object[] { comment });
    }

    public IServiceMethodCall<Object> UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings) {
      return this.updateBraratroCardSettingsCaller.CreateCall<object>(new object[] { braratroCardSettings });
    }

    /// <summary>
    /// The interface orders the handlers errorHandler then resultHandler, but CallAsync takes them
    /// result first; the named deserializationContext is passed explicitly as null.
    /// </summary>
    public void FireBraratroCardObjectCreated(string comment, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.fireBraratroCardObjectCreatedCaller.CallAsync(new object[] { comment }, resultHandler, errorHandler, deserializationContext: null);
    }

    public void FireBraratroCardObjectDeleted(string comment, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.fireBraratroCardObjectDeletedCaller.CallAsync(new object[] { comment }, resultHandler, errorHandler, deserializationContext: null);
    }

    public void FireBraratroCardObjectModified(string comment, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.fireBraratroCardObjectModifiedCaller.CallAsync(new object[] { comment }, resultHandler, errorHandler, deserializationContext: null);
    }

    public void UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateBraratroCardSettingsCaller.CallAsync(new object[] { braratroCardSettings }, resultHandler, errorHandler, deserializationContext: null);
    }

    public Task<object> FireBraratroCardObjectCreated(string comment, object asyncState, TimeSpan? requestTimeout = null) {
      return this.fireBraratroCardObjectCreatedCaller.Call<object>(new object[] { comment }, asyncState, requestTimeout);
    }

    public Task<object> FireBraratroCardObjectDeleted(string comment, object asyncState, TimeSpan? requestTimeout = null) {
      return this.fireBraratroCardObjectDeletedCaller.Call<object>(new object[] { comment }, asyncState, requestTimeout);
    }

    public Task<object> FireBraratroCardObjectModified(string comment, object asyncState, TimeSpan? requestTimeout = null) {
      return this.fireBraratroCardObjectModifiedCaller.Call<object>(new object[] { comment }, asyncState, requestTimeout);
    }

    public Task<object> UpdateBraratroCardSettings(ByValue<BraratroCardSettings> braratroCardSettings, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateBraratroCardSettingsCaller.Call<object>(new object[] { braratroCardSettings }, asyncState, requestTimeout);
    }
  }
}
