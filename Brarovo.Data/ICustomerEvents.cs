/*
 * Declares one parameterless call for the customers-list Excel export event, in
 * IServiceMethodCall, callback and Task forms.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICustomerEvents
    {
        IServiceMethodCall<Object> FireCustomersListExcelExported();
        void FireCustomersListExcelExported( AsyncErrorHandler errorHandler, Action resultHandler );
        Task<Object> FireCustomersListExcelExported( object asyncState, TimeSpan? requestTimeout = null );
    }
}
