/*
 * Declares three creation operations around prepared registers. The first builds an
 * InternalTransfer from a prepared register id and a collection of item ids. The second builds one
 * PreparedRegisterDocument from a date, a target department and product amounts, and the third
 * builds a collection of PreparedRegisterDocument objects for given document ids. Each is offered
 * as an IServiceMethodCall, a callback pair, or a Task with an optional timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IPreparedRegisterService
    {
        IServiceMethodCall<InternalTransfer> CreateInternalTransfer(Guid? preparedRegisterId, ICollection<Guid> itemsIds);
        /// <summary>
        /// incomingMap pairs each Product with a decimal amount; as a Dictionary it holds at most
        /// one entry per product.
        /// </summary>
        IServiceMethodCall<PreparedRegisterDocument> CreatePreparedRegisterDocument(DateTime? date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap);
        IServiceMethodCall<ICollection<PreparedRegisterDocument>> CreatePreparedRegisterForDocuments(ICollection<Guid> documentIds, DateTime? date);
        void CreateInternalTransfer(Guid? preparedRegisterId, ICollection<Guid> itemsIds, AsyncErrorHandler errorHandler, Action<InternalTransfer> resultHandler);
        void CreatePreparedRegisterDocument(DateTime? date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap, AsyncErrorHandler errorHandler, Action<PreparedRegisterDocument> resultHandler);
        void CreatePreparedRegisterForDocuments(ICollection<Guid> documentIds, DateTime? date, AsyncErrorHandler errorHandler, Action<ICollection<PreparedRegisterDocument>> resultHandler);
        Task<InternalTransfer> CreateInternalTransfer(Guid? preparedRegisterId, ICollection<Guid> itemsIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<PreparedRegisterDocument> CreatePreparedRegisterDocument(DateTime? date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap, object asyncState, TimeSpan? requestTimeout = null);
        Task<ICollection<PreparedRegisterDocument>> CreatePreparedRegisterForDocuments(ICollection<Guid> documentIds, DateTime? date, object asyncState, TimeSpan? requestTimeout = null);
    }
}
