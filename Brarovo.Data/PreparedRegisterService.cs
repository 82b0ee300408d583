/*
 * Exposes three remote operations of the preparedRegister service: creating an internal transfer
 * from a prepared register, creating a prepared register document from a date, target department
 * and product-quantity map, and creating prepared registers for a set of documents. The
 * constructor builds one RemoteMethodCaller per operation and registers each argument's name and
 * type. Every public method then packs its parameters into an object array and hands it to the
 * matching caller. Each operation comes in three forms: CreateCall yields an IServiceMethodCall,
 * CallAsync reports through result and error callbacks, and Call returns a Task with an async
 * state and an optional timeout.
 */
using System;
using Brarovo.Framework.Data;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class PreparedRegisterService: IPreparedRegisterService
    {
        /// <summary>
        /// One caller per remote method, created once in the constructor and shared by all three
        /// overloads of that method; being readonly, each field keeps the instance set up there.
        /// </summary>
        readonly RemoteMethodCaller createInternalTransferCaller;
        readonly RemoteMethodCaller createPreparedRegisterDocumentCaller;
        readonly RemoteMethodCaller createPreparedRegisterForDocumentsCaller;
        
        internal PreparedRegisterService()
        {
            // The first string names the remote service, which is the same for all three callers
            // here, and the second names the method on it; the AddArg calls that follow give
            // argument names and types in the order values are later passed.
            createInternalTransferCaller = new RemoteMethodCaller(@"preparedRegister", @"createInternalTransfer");
            createInternalTransferCaller.AddArg(@"preparedRegisterId", typeof(System.Nullable<System.Guid>));
            createInternalTransferCaller.AddArg(@"itemsIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            createPreparedRegisterDocumentCaller = new RemoteMethodCaller(@"preparedRegister", @"createPreparedRegisterDocument");
            createPreparedRegisterDocumentCaller.AddArg(@"date", typeof(Nullable<DateTime>));
            createPreparedRegisterDocumentCaller.AddArg(@"departmentTo", typeof(DepartmentEntity));
            // incomingMap pairs each Product with a decimal quantity; because Product is the
            // dictionary key, a product can appear at most once per call.
            createPreparedRegisterDocumentCaller.AddArg(@"incomingMap", typeof(Dictionary<Product, decimal>));
            createPreparedRegisterForDocumentsCaller = new RemoteMethodCaller(@"preparedRegister", @"createPreparedRegisterForDocuments");
            createPreparedRegisterForDocumentsCaller.AddArg(@"documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            createPreparedRegisterForDocumentsCaller.AddArg(@"date", typeof(System.Nullable<System.DateTime>));
        }
        
        /// <summary>
        /// The object array is positional, preparedRegisterId then itemsIds, matching the AddArg
        /// order above, so reordering the registration needs the same change in all three
        /// overloads.
        /// </summary>
        public IServiceMethodCall<InternalTransfer> CreateInternalTransfer(System.Nullable<System.Guid> preparedRegisterId, System.Collections.Generic.ICollection<System.Guid> itemsIds)
        {return createInternalTransferCaller.CreateCall<InternalTransfer>(new object[] { preparedRegisterId, itemsIds });}

        public IServiceMethodCall<PreparedRegisterDocument> CreatePreparedRegisterDocument(Nullable<DateTime> date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap)
        {return createPreparedRegisterDocumentCaller.CreateCall<PreparedRegisterDocument>(new object[] { date, departmentTo, incomingMap });}

        public IServiceMethodCall<System.Collections.Generic.ICollection<PreparedRegisterDocument>> CreatePreparedRegisterForDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds, System.Nullable<System.DateTime> date)
        {return createPreparedRegisterForDocumentsCaller.CreateCall<System.Collections.Generic.ICollection<PreparedRegisterDocument>>(new object[] { documentIds, date });}
        
        
        /// <summary>
        /// Returns nothing directly; the outcome goes to the handlers given to CallAsync, which
        /// takes resultHandler before errorHandler, the reverse of this method's parameter order.
        /// </summary>
        public void CreateInternalTransfer(System.Nullable<System.Guid> preparedRegisterId, System.Collections.Generic.ICollection<System.Guid> itemsIds, AsyncErrorHandler errorHandler, Action<InternalTransfer> resultHandler)
        {createInternalTransferCaller.CallAsync<InternalTransfer>(new object[] { preparedRegisterId, itemsIds }, resultHandler, errorHandler);}

        public void CreatePreparedRegisterDocument(Nullable<DateTime> date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap, AsyncErrorHandler errorHandler, Action<PreparedRegisterDocument> resultHandler)
        {createPreparedRegisterDocumentCaller.CallAsync<PreparedRegisterDocument>(new object[] { date, departmentTo, incomingMap }, resultHandler, errorHandler);}

        public void CreatePreparedRegisterForDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds, System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<PreparedRegisterDocument>> resultHandler)
        {createPreparedRegisterForDocumentsCaller.CallAsync<System.Collections.Generic.ICollection<PreparedRegisterDocument>>(new object[] { documentIds, date }, resultHandler, errorHandler);}
        
        
        /// <summary>
        /// asyncState and requestTimeout go straight to Call; when the timeout is omitted it is
        /// passed through as null.
        /// </summary>
        public Task<InternalTransfer> CreateInternalTransfer(System.Nullable<System.Guid> preparedRegisterId, System.Collections.Generic.ICollection<System.Guid> itemsIds, object asyncState, TimeSpan? requestTimeout = null)
        {return createInternalTransferCaller.Call<InternalTransfer>(new object[] { preparedRegisterId, itemsIds }, asyncState, requestTimeout);}

        public Task<PreparedRegisterDocument> CreatePreparedRegisterDocument(Nullable<DateTime> date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap, object asyncState, TimeSpan? requestTimeout = null)
        {return createPreparedRegisterDocumentCaller.Call<PreparedRegisterDocument>(new object[] { date, departmentTo, incomingMap }, asyncState, requestTimeout);}

        /// <summary>
        /// Sends the whole documentIds collection in one remote call and gets back one collection
        /// of PreparedRegisterDocument.
        /// </summary>
        public Task<System.Collections.Generic.ICollection<PreparedRegisterDocument>> CreatePreparedRegisterForDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds, System.Nullable<System.DateTime> date, object asyncState, TimeSpan? requestTimeout = null)
        {return createPreparedRegisterForDocumentsCaller.Call<System.Collections.Generic.ICollection<PreparedRegisterDocument>>(new object[] { documentIds, date }, asyncState, requestTimeout);}
    }
}
