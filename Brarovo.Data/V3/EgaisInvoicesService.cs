/*
 * Wraps two remote invoice operations as client calls: one sends an invoice with an optional date
 * and receives an invoice back, the other fetches an invoice by an optional id. The constructor
 * registers each argument's name and type on a dedicated RemoteMethodCaller. Every overload passes
 * an object array in that registration order through CreateCall, CallAsync or Call.
 */
namespace Brarovo.Data.V3 {
    using System;
    using System.Linq;
    using Brarovo.Framework.Data;
    //Generated from service IEgaisInvoicesService
    internal class EgaisInvoicesService : IEgaisInvoicesService {
    
        private readonly RemoteMethodCaller fillSupplierProductsCaller;
        private readonly RemoteMethodCaller getEgaisInvoiceCaller;
    
        /// <summary>
        /// fillSupplierProducts takes egaisInvoice first and date second, and the arrays in all
        /// three FillSupplierProducts overloads follow this order.
        /// </summary>
        internal EgaisInvoicesService() {
            fillSupplierProductsCaller = new RemoteMethodCaller("EgaisInvoicesService", "fillSupplierProducts");
            fillSupplierProductsCaller.AddArg("egaisInvoice", typeof(EgaisAbstractInvoice));
            fillSupplierProductsCaller.AddArg("date", typeof(Nullable<DateTime>));
            getEgaisInvoiceCaller = new RemoteMethodCaller("EgaisInvoicesService", "getEgaisInvoice");
            getEgaisInvoiceCaller.AddArg("id", typeof(Nullable<Guid>));
        }
    
        public IServiceMethodCall<EgaisAbstractInvoice> FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, Nullable<DateTime> date) {
            return fillSupplierProductsCaller.CreateCall<EgaisAbstractInvoice>(new Object[]{egaisInvoice, date});
        }
    
        /// <summary>
        /// id is a nullable Guid and is passed through as is, null included, because no check is
        /// made here before the call is built.
        /// </summary>
        public IServiceMethodCall<EgaisAbstractInvoice> GetEgaisInvoice(Nullable<Guid> id) {
            return getEgaisInvoiceCaller.CreateCall<EgaisAbstractInvoice>(new Object[]{id});
        }
    
        public void FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, Nullable<DateTime> date, AsyncErrorHandler errorHandler, Action<EgaisAbstractInvoice> resultHandler) {
            fillSupplierProductsCaller.CallAsync<EgaisAbstractInvoice>(new Object[]{egaisInvoice, date}, resultHandler, errorHandler, null);
        }
    
        public void GetEgaisInvoice(Nullable<Guid> id, AsyncErrorHandler errorHandler, Action<EgaisAbstractInvoice> resultHandler) {
            getEgaisInvoiceCaller.CallAsync<EgaisAbstractInvoice>(new Object[]{id}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// The Task form returns the same type it sends, EgaisAbstractInvoice, and leaving
        /// requestTimeout at its null default passes null on to Call.
        /// </summary>
        public System.Threading.Tasks.Task<EgaisAbstractInvoice> FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, Nullable<DateTime> date, Object asyncState, TimeSpan? requestTimeout = null) {
            return fillSupplierProductsCaller.Call<EgaisAbstractInvoice>(new Object[]{egaisInvoice, date}, asyncState, requestTimeout);
        }
    
        public System.Threading.Tasks.Task<EgaisAbstractInvoice> GetEgaisInvoice(Nullable<Guid> id, Object asyncState, TimeSpan? requestTimeout = null) {
            return getEgaisInvoiceCaller.Call<EgaisAbstractInvoice>(new Object[]{id}, asyncState, requestTimeout);
        }
    }
}
