/*
 * Wraps four methods of the "images" remote service. Each method has one readonly caller, set up
 * in the constructor and used by a CreateCall form, a callback form and a Task form.
 * LoadImageAsBase64 and TryLoadImageByIdRevisionCheckSum yield a String, so their callers get
 * String as the type argument and their callbacks take Action<String>. The delete and save methods
 * yield Object and take a plain Action. Every form packs its parameters into an Object array in
 * the order the constructor registered them.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class ImageService : IImageService
    {
        private readonly RemoteMethodCaller deleteImageCaller;
        private readonly RemoteMethodCaller loadImageAsBase64Caller;
        private readonly RemoteMethodCaller saveOrUpdateImageCaller;
        private readonly RemoteMethodCaller tryLoadImageByIdRevisionCheckSumCaller;

        internal ImageService()
        {
            deleteImageCaller =
                new RemoteMethodCaller("images", "deleteImage");
            // The identifier is registered as a nullable Guid to match the Guid? parameters, so a
            // null identifier is accepted and passed on to the caller.
            deleteImageCaller.AddArg("imageID", typeof (Guid?));
            loadImageAsBase64Caller =
                new RemoteMethodCaller("images", "loadImageAsBase64");
            loadImageAsBase64Caller.AddArg("imageID", typeof (Guid?));
            saveOrUpdateImageCaller =
                new RemoteMethodCaller("images", "saveOrUpdateImage");
            // The registered argument name is "imageDto" although the C# type is
            // SavedImageRequest. The caller is given the registered name, not the class name.
            saveOrUpdateImageCaller.AddArg("imageDto", typeof (SavedImageRequest));
            tryLoadImageByIdRevisionCheckSumCaller =
                new RemoteMethodCaller("images", "tryLoadImageByIdRevisionCheckSum");
            // Three arguments are registered in this order: identifier, revision, check sum. The
            // arrays in the three TryLoad forms list the values in the same order, and reordering
            // only one side would pair values with the wrong names.
            tryLoadImageByIdRevisionCheckSumCaller.AddArg("imageID", typeof (Guid?));
            tryLoadImageByIdRevisionCheckSumCaller.AddArg("revision", typeof (Int32));
            tryLoadImageByIdRevisionCheckSumCaller.AddArg("checkSum", typeof (String));
        }

        public IServiceMethodCall<Object> DeleteImage (Guid? imageID)
        {
            return deleteImageCaller.CreateCall<Object>(
                new Object[] { imageID } );
        }

        public IServiceMethodCall<String> LoadImageAsBase64 (Guid? imageID)
        {
            return loadImageAsBase64Caller.CreateCall<String>(
                new Object[] { imageID } );
        }

        public IServiceMethodCall<Object> SaveOrUpdateImage (SavedImageRequest imageDto)
        {
            return saveOrUpdateImageCaller.CreateCall<Object>(
                new Object[] { imageDto } );
        }

        /// <summary>
        /// Builds a three-element array, with the Int32 revision boxed into it next to the nullable
        /// identifier and the string.
        /// </summary>
        public IServiceMethodCall<String> TryLoadImageByIdRevisionCheckSum (Guid? imageID, Int32 revision, String checkSum)
        {
            return tryLoadImageByIdRevisionCheckSumCaller.CreateCall<String>(
                new Object[] { imageID,
                revision,
                checkSum } );
        }

        public void DeleteImage (Guid? imageID, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            deleteImageCaller.CallAsync( new Object[] { imageID },
                resultHandler, errorHandler );
        }

        /// <summary>
        /// Uses the generic CallAsync&lt;String&gt; so the result handler receives the String
        /// result. The Object-returning methods use the non-generic overload with a plain Action.
        /// </summary>
        public void LoadImageAsBase64 (Guid? imageID, AsyncErrorHandler errorHandler, Action<String> resultHandler)
        {
            loadImageAsBase64Caller.CallAsync<String>( new Object[] { imageID },
                resultHandler, errorHandler );
        }

        public void SaveOrUpdateImage (SavedImageRequest imageDto, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveOrUpdateImageCaller.CallAsync( new Object[] { imageDto },
                resultHandler, errorHandler );
        }

        public void TryLoadImageByIdRevisionCheckSum (Guid? imageID, Int32 revision, String checkSum, 
            AsyncErrorHandler errorHandler, Action<String> resultHandler)
        {
            tryLoadImageByIdRevisionCheckSumCaller.CallAsync<String>( new Object[] { imageID,
                revision,
                checkSum },
                resultHandler, errorHandler );
        }

        public Task<Object> DeleteImage(Guid? imageID, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return deleteImageCaller.Call<Object>( new Object[] { imageID }, asyncState, requestTimeout);
        }

        public Task<String> LoadImageAsBase64(Guid? imageID, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return loadImageAsBase64Caller.Call<String>( new Object[] { imageID }, asyncState, requestTimeout);
        }

        public Task<Object> SaveOrUpdateImage(SavedImageRequest imageDto, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveOrUpdateImageCaller.Call<Object>( new Object[] { imageDto }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form of the three-argument lookup. asyncState and the optional requestTimeout go to
        /// Call unchanged.
        /// </summary>
        public Task<String> TryLoadImageByIdRevisionCheckSum(Guid? imageID, Int32 revision, String checkSum, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return tryLoadImageByIdRevisionCheckSumCaller.Call<String>( new Object[] { imageID,
                revision,
                checkSum }, asyncState, requestTimeout);
        }
    }
}
