/*
 * Sends image data, passed as a string, to two operations of the findFaceService endpoint,
 * identifyPhoto and registerGuestPhoto, and each returns a string. The constructor gives each
 * operation its own caller and declares the same argument, imageData, on both. Every public method
 * wraps the string in a one-element array and forwards it. Each operation has three overloads: a
 * call object, a callback pair and a Task.
 */
namespace Brarovo.Data {

    internal class FindFaceService : Brarovo.Data.IFindFaceService {

        private readonly Brarovo.Data.RemoteMethodCaller identifyPhotoCaller;

        private readonly Brarovo.Data.RemoteMethodCaller registerGuestPhotoCaller;

        internal FindFaceService() {
            // The two callers differ only in their remote method name and declare the same single
            // string argument, so mixing up the two fields would send an image to the other
            // operation with no type error to catch it.
            this.identifyPhotoCaller = new Brarovo.Data.RemoteMethodCaller("findFaceService", "identifyPhoto");
            this.identifyPhotoCaller.AddArg("imageData", typeof(string));
            this.registerGuestPhotoCaller = new Brarovo.Data.RemoteMethodCaller("findFaceService", "registerGuestPhoto");
            this.registerGuestPhotoCaller.AddArg("imageData", typeof(string));
        }

        public Brarovo.Data.IServiceMethodCall<string> IdentifyPhoto(string imageData) {
            return this.identifyPhotoCaller.CreateCall<string>(new object[] {
                        imageData});
        }

        public Brarovo.Data.IServiceMethodCall<string> RegisterGuestPhoto(string imageData) {
            return this.registerGuestPhotoCaller.CreateCall<string>(new object[] {
                        imageData});
        }

        /// <summary>
        /// CallAsync takes the result handler before the error handler, the reverse of this
        /// method's parameters; the registerGuestPhoto overload does the same.
        /// </summary>
        public void IdentifyPhoto(string imageData, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<string> resultHandler) {
            this.identifyPhotoCaller.CallAsync<string>(new object[] {
                        imageData}, resultHandler, errorHandler);
        }

        public void RegisterGuestPhoto(string imageData, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<string> resultHandler) {
            this.registerGuestPhotoCaller.CallAsync<string>(new object[] {
                        imageData}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The optional requestTimeout is forwarded as null when omitted, and asyncState goes
        /// through unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<string> IdentifyPhoto(string imageData, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.identifyPhotoCaller.Call<string>(new object[] {
                        imageData}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<string> RegisterGuestPhoto(string imageData, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.registerGuestPhotoCaller.Call<string>(new object[] {
                        imageData}, asyncState, requestTimeout);
        }
    }
}
