/*
 * Wraps two remote methods of the "egaisBalances" service. saveNewBalanceRequest takes a
 * collection of EgaisBalanceDocument and yields a list of DocumentValidationResult.
 * sendBalanceRequest takes a collection of Guid ids and yields no typed value. Each method has
 * three overloads that share one readonly caller: an IServiceMethodCall from CreateCall, a
 * callback form through CallAsync, and a Task form through Call with asyncState and an optional
 * timeout. The constructor registers one argument per caller, matching the single-element arrays
 * the methods build.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class EgaisBalanceService : IEgaisBalanceService
    {
        private readonly RemoteMethodCaller saveNewBalanceRequestCaller;
        private readonly RemoteMethodCaller sendBalanceRequestCaller;

        internal EgaisBalanceService()
        {
            this.saveNewBalanceRequestCaller = new RemoteMethodCaller("egaisBalances", "saveNewBalanceRequest");
            this.saveNewBalanceRequestCaller.AddArg("newDocuments", typeof(ICollection<EgaisBalanceDocument>));

            this.sendBalanceRequestCaller = new RemoteMethodCaller("egaisBalances", "sendBalanceRequest");
            this.sendBalanceRequestCaller.AddArg("documentIds", typeof(ICollection<Guid>));
        }
        public IServiceMethodCall<List<DocumentValidationResult>> SaveNewBalanceRequest(ICollection<EgaisBalanceDocument> newDocuments)
        {
            return this.saveNewBalanceRequestCaller.CreateCall<List<DocumentValidationResult>>(new object[] { newDocuments });
        }
        /// <summary>
        /// Takes ids rather than documents, and its result is typed as object because the remote
        /// method yields no typed value.
        /// </summary>
        public IServiceMethodCall<object> SendBalanceRequest(ICollection<Guid> documentIds)
        {
            return this.sendBalanceRequestCaller.CreateCall<object>(new object[] { documentIds });
        }
        public void SaveNewBalanceRequest(ICollection<EgaisBalanceDocument> newDocuments, AsyncErrorHandler errorHandler, Action<List<DocumentValidationResult>> resultHandler)
        {
            this.saveNewBalanceRequestCaller.CallAsync<List<DocumentValidationResult>>(new object[] { newDocuments }, resultHandler, errorHandler);
        }
        /// <summary>
        /// No result value here: the non-generic CallAsync is given a plain Action, placed after
        /// the argument array and before the error handler.
        /// </summary>
        public void SendBalanceRequest(ICollection<Guid> documentIds, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.sendBalanceRequestCaller.CallAsync(new object[] { documentIds }, resultHandler, errorHandler);
        }
        public Task<List<DocumentValidationResult>> SaveNewBalanceRequest(ICollection<EgaisBalanceDocument> newDocuments, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.saveNewBalanceRequestCaller.Call<List<DocumentValidationResult>>(new object[] { newDocuments }, asyncState, requestTimeout);
        }
        public Task<object> SendBalanceRequest(ICollection<Guid> documentIds, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.sendBalanceRequestCaller.Call<object>(new object[] { documentIds }, asyncState, requestTimeout);
        }
    }
}
