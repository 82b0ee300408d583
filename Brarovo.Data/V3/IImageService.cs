/*
 * Client-side proxy for four remote image operations on "ImageService": delete, load as Base64,
 * save or update, and a load that also sends a revision and checksum. The constructor builds one
 * RemoteMethodCaller per operation with its argument names and types, and each operation's three
 * overloads forward to that caller. The two load operations are typed to string, so their callback
 * form takes Action<String> and uses CallAsync<string>. Delete and save are typed to object and
 * take a parameterless Action.
 */
namespace Brarovo.Data.V3 {
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using Brarovo.Framework.Data;
  using System;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.Threading.Tasks;

  public interface IImageService {
    /// <summary>
    /// imageID is a nullable Guid; a null value is placed as null into the argument array and
    /// passed on as-is, since this proxy does no check.
    /// </summary>
    IServiceMethodCall<object> DeleteImage(Guid? imageID);

    IServiceMethodCall<string> LoadImageAsBase64(Guid? imageID);

    IServiceMethodCall<object> SaveOrUpdateImage(SavedImageRequest imageDto);

    IServiceMethodCall<string> TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum);

    /// <summary> See the Server code documentation of this method. </summary>
    void DeleteImage(Guid? imageID, AsyncErrorHandler errorHandler, Action resultHandler);

    /// <summary> See the Server code documentation of this method. </summary>
    void LoadImageAsBase64(Guid? imageID, AsyncErrorHandler errorHandler, Action<String> resultHandler);

    /// <summary> See the Server code documentation of this method. </summary>
    void SaveOrUpdateImage(SavedImageRequest imageDto, AsyncErrorHandler errorHandler, Action resultHandler);

    /// <summary> See the Server code documentation of this method. </summary>
    void TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum, AsyncErrorHandler errorHandler, Action<String> resultHandler);

    Task<object> DeleteImage(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null);

    Task<String> LoadImageAsBase64(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> SaveOrUpdateImage(SavedImageRequest imageDto, object asyncState, TimeSpan? requestTimeout = null);

    Task<String> TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum, object asyncState, TimeSpan? requestTimeout = null);
  }

  [DebuggerNonUserCode]
  internal class ImageService : IImageService {
    private readonly RemoteMethodCaller deleteImageCaller;
    private readonly RemoteMethodCaller loadImageAsBase64Caller;
    private readonly RemoteMethodCaller saveOrUpdateImageCaller;
    private readonly RemoteMethodCaller tryLoadImageByIdRevisionCheckSumCaller;

    /// <summary>
    /// tryLoadImageByIdRevisionCheckSum is the only caller here with more than one argument; its
    /// three AddArg calls fix the order imageID, revision, checkSum that the object arrays below
    /// repeat.
    /// </summary>
    internal ImageService() {
      this.deleteImageCaller = new RemoteMethodCaller("ImageService", "deleteImage");
      this.deleteImageCaller.AddArg("imageID", typeof(Guid?));
      this.loadImageAsBase64Caller = new RemoteMethodCaller("ImageService", "loadImageAsBase64");
      this.loadImageAsBase64Caller.AddArg("imageID", typeof(Guid?));
      this.saveOrUpdateImageCaller = new RemoteMethodCaller("ImageService", "saveOrUpdateImage");
      this.saveOrUpdateImageCaller.AddArg("imageDto", typeof(SavedImageRequest));
      this.tryLoadImageByIdRevisionCheckSumCaller = new RemoteMethodCaller("ImageService", "tryLoadImageByIdRevisionCheckSum");
      this.tryLoadImageByIdRevisionCheckSumCaller.AddArg("imageID", typeof(Guid?));
      this.tryLoadImageByIdRevisionCheckSumCaller.AddArg("revision", typeof(int));
      this.tryLoadImageByIdRevisionCheckSumCaller.AddArg("checkSum", typeof(string));
    }

    public IServiceMethodCall<Object> DeleteImage(Guid? imageID) {
      return this.deleteImageCaller.CreateCall<object>(new object[] { imageID });
    }

    public IServiceMethodCall<String> LoadImageAsBase64(Guid? imageID) {
      return this.loadImageAsBase64Caller.CreateCall<string>(new object[] { imageID });
    }

    /// <summary>
    /// The SavedImageRequest is passed as the only argument, matching the single SavedImageRequest
    /// registration in the constructor.
    /// </summary>
    public IServiceMethodCall<Object> SaveOrUpdateImage(SavedImageRequest imageDto) {
      return this.saveOrUpdateImageCaller.CreateCall<object>(new object[] { imageDto });
    }

    public IServiceMethodCall<String> TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum) {
      // revision is an int and is boxed when placed in the object array; the element order matches
      // the constructor's registration.
      return this.tryLoadImageByIdRevisionCheckSumCaller.CreateCall<string>(new object[] { imageID, revision, checkSum });
    }

    public void DeleteImage(Guid? imageID, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deleteImageCaller.CallAsync(new object[] { imageID }, resultHandler, errorHandler, deserializationContext: null);
    }

    /// <summary>
    /// Uses the generic CallAsync&lt;string&gt; so the result handler receives the loaded string;
    /// the non-generic CallAsync used for delete and save takes a handler with no value.
    /// </summary>
    public void LoadImageAsBase64(Guid? imageID, AsyncErrorHandler errorHandler, Action<String> resultHandler) {
      this.loadImageAsBase64Caller.CallAsync<string>(new object[] { imageID }, resultHandler, errorHandler, deserializationContext: null);
    }

    public void SaveOrUpdateImage(SavedImageRequest imageDto, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.saveOrUpdateImageCaller.CallAsync(new object[] { imageDto }, resultHandler, errorHandler, deserializationContext: null);
    }

    /// <summary>
    /// Uses the same argument array as the other overloads of this operation, with resultHandler
    /// passed before errorHandler as CallAsync takes them.
    /// </summary>
    public void TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum, AsyncErrorHandler errorHandler, Action<String> resultHandler) {
      this.tryLoadImageByIdRevisionCheckSumCaller.CallAsync<string>(new object[] { imageID, revision, checkSum }, resultHandler, errorHandler, deserializationContext: null);
    }

    public Task<object> DeleteImage(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null) {
      return this.deleteImageCaller.Call<object>(new object[] { imageID }, asyncState, requestTimeout);
    }

    /// <summary>
    /// The Task result type string matches the CreateCall&lt;string&gt; and CallAsync&lt;string&gt;
    /// forms of the same operation.
    /// </summary>
    public Task<String> LoadImageAsBase64(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null) {
      return this.loadImageAsBase64Caller.Call<string>(new object[] { imageID }, asyncState, requestTimeout);
    }

    public Task<object> SaveOrUpdateImage(SavedImageRequest imageDto, object asyncState, TimeSpan? requestTimeout = null) {
      return this.saveOrUpdateImageCaller.Call<object>(new object[] { imageDto }, asyncState, requestTimeout);
    }

    public Task<String> TryLoadImageByIdRevisionCheckSum(Guid? imageID, int revision, string checkSum, object asyncState, TimeSpan? requestTimeout = null) {
      return this.tryLoadImageByIdRevisionCheckSumCaller.Call<string>(new object[] { imageID, revision, checkSum }, asyncState, requestTimeout);
    }
  }
}
