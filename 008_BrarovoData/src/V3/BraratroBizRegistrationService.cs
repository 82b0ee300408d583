/*
 * Wraps the single sendRegistrationRequest operation of BraratroBizRegistrationService, which
 * sends one BraratroBizRegistrationDto as its only argument. The constructor registers that
 * argument once on a shared RemoteMethodCaller. The three SendRegistrationRequest overloads differ
 * only in how the BraratroBizRegistrationStatus result is delivered: as a call object, through
 * callbacks, or as a Task.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Client stub that sends one BraratroBizRegistrationDto and returns an
    /// BraratroBizRegistrationStatus.
    /// </summary>
    internal class BraratroBizRegistrationService : IBraratroBizRegistrationService
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the stub.
        /// </summary>
        internal BraratroBizRegistrationService()
        {
            // The argument name "braratroBizRegistrationDto" is part of the wire contract. Renaming
            // the C# parameter is harmless, but changing this string is not.
            this.sendRegistrationRequestCaller = new RemoteMethodCaller("BraratroBizRegistrationService", "sendRegistrationRequest");
            // Only one argument is registered, so each overload below builds a one-element array.
            this.sendRegistrationRequestCaller.AddArg("braratroBizRegistrationDto", typeof(BraratroBizRegistrationDto));
        }

        /// <summary>
        /// The DTO is placed in the array exactly as received. A null DTO is put there too, because
        /// no check is made here.
        /// </summary>
        public IServiceMethodCall<BraratroBizRegistrationStatus> SendRegistrationRequest(BraratroBizRegistrationDto braratroBizRegistrationDto)
        {
            return
              this.sendRegistrationRequestCaller.CreateCall<BraratroBizRegistrationStatus>(new object[]
                                              {
                                                braratroBizRegistrationDto
                                              });
        }

        /// <summary>
        /// resultHandler is an Action&lt;BraratroBizRegistrationStatus&gt;, so the status value is
        /// handed to it rather than returned.
        /// </summary>
        public void SendRegistrationRequest(BraratroBizRegistrationDto braratroBizRegistrationDto, AsyncErrorHandler errorHandler, Action<BraratroBizRegistrationStatus> resultHandler)
        {
            this.sendRegistrationRequestCaller.CallAsync<BraratroBizRegistrationStatus>(
                new object[]
                {
                    braratroBizRegistrationDto
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// When only the DTO and asyncState are given, requestTimeout stays null and is handed to
        /// Call unchanged.
        /// </summary>
        public Task<BraratroBizRegistrationStatus> SendRegistrationRequest(BraratroBizRegistrationDto braratroBizRegistrationDto, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.sendRegistrationRequestCaller.Call<BraratroBizRegistrationStatus>(new object[]
            {
                braratroBizRegistrationDto
            }, asyncState, requestTimeout);
        }

        private readonly RemoteMethodCaller sendRegistrationRequestCaller;
    }
}
