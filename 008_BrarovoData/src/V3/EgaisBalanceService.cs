/*
 * Client-side proxy for the remote EgaisBalanceService and its two operations, each bound in the
 * constructor to a RemoteMethodCaller with one registered argument. Both operations come in three
 * forms sharing that caller: CreateCall returning an IServiceMethodCall, a callback form with an
 * AsyncErrorHandler and a result handler, and a Task form with async state and an optional
 * timeout.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Runtime.Serialization; using System.Xml;

using System.Threading.Tasks;
using Brarovo.Framework.Common.Streams;
namespace Brarovo.Data.V3 {
    internal class EgaisBalanceService : IEgaisBalanceService {

        private readonly RemoteMethodCaller saveNewBalanceRequestCaller;

        private readonly RemoteMethodCaller sendBalanceRequestCaller;

        internal EgaisBalanceService() {
            // Saving registers whole EgaisBalanceDocument objects as newDocuments, while sending
            // registers only Guid ids as documentIds.
            this.saveNewBalanceRequestCaller = new RemoteMethodCaller("EgaisBalanceService", "saveNewBalanceRequest");
            this.saveNewBalanceRequestCaller.AddArg("newDocuments", typeof(System.Collections.Generic.ICollection<EgaisBalanceDocument>));
            this.sendBalanceRequestCaller = new RemoteMethodCaller("EgaisBalanceService", "sendBalanceRequest");
            this.sendBalanceRequestCaller.AddArg("documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
        }

        /// <summary>
        /// The result is a List of DocumentValidationResult, the only typed result in this service;
        /// sending yields object.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<DocumentValidationResult>> SaveNewBalanceRequest(System.Collections.Generic.ICollection<EgaisBalanceDocument> newDocuments) {
            return this.saveNewBalanceRequestCaller.CreateCall<System.Collections.Generic.List<DocumentValidationResult>>(newDocuments);
        }

        public IServiceMethodCall<object> SendBalanceRequest(System.Collections.Generic.ICollection<System.Guid> documentIds) {
            return this.sendBalanceRequestCaller.CreateCall<object>(documentIds);
        }

        public void SaveNewBalanceRequest(System.Collections.Generic.ICollection<EgaisBalanceDocument> newDocuments, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<DocumentValidationResult>> resultHandler) {
            // Passes resultHandler before errorHandler to CallAsync, the reverse of this method's
            // parameter order, with a null deserialization context cast to
            // IDeserializationContext.
            saveNewBalanceRequestCaller.CallAsync<System.Collections.Generic.List<DocumentValidationResult>>(new object[] { newDocuments }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// Sending yields no value, so the non-generic CallAsync and a parameterless Action are
        /// used.
        /// </summary>
        public void SendBalanceRequest(System.Collections.Generic.ICollection<System.Guid> documentIds, AsyncErrorHandler errorHandler, Action resultHandler) {
            sendBalanceRequestCaller.CallAsync(new object[] { documentIds }, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// The requestTimeout defaults to null when omitted, and the Task from Call is returned as
        /// is.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<DocumentValidationResult>> SaveNewBalanceRequest(System.Collections.Generic.ICollection<EgaisBalanceDocument> newDocuments, object asyncState, TimeSpan? requestTimeout = default) {
            return saveNewBalanceRequestCaller.Call<System.Collections.Generic.List<DocumentValidationResult>>(new object[] { newDocuments }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SendBalanceRequest(System.Collections.Generic.ICollection<System.Guid> documentIds, object asyncState, TimeSpan? requestTimeout = default) {
            return sendBalanceRequestCaller.Call<object>(new object[] { documentIds }, asyncState, requestTimeout);
        }


    }
}
