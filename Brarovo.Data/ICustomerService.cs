/*
 * Declares server calls for customer records. They fetch one customer by id into a
 * BrdDataLoadingResponse or several by a list of ids, save, search, mark one or many as deleted,
 * force an exchange run that yields a CustomerImporterResult, and bulk-set consent and processing
 * dates. Each operation appears in three forms sharing its leading parameters: a Task form with an
 * extra asyncState and optional requestTimeout, an IServiceMethodCall form, and a callback form
 * with an AsyncErrorHandler and result Action. The three bulk date setters select customers
 * through a CustomerIdsFilterInfo and return an int.
 */
using Brarovo.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface ICustomerService
    {
        /// <summary>
        /// The nullable id is paired with a BrdDataLoadingRequest. The result is a loading response
        /// wrapper rather than a Customer, unlike GetCustomers and SearchCustomer.
        /// </summary>
        System.Threading.Tasks.Task<BrdDataLoadingResponse> GetCustomerById(Nullable<System.Guid> customerId, BrdDataLoadingRequest request, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<BrdDataLoadingResponse> GetCustomerById(Nullable<System.Guid> customerId, BrdDataLoadingRequest request);

        void GetCustomerById(Nullable<System.Guid> customerId, BrdDataLoadingRequest request, AsyncErrorHandler errorHandler, Action<BrdDataLoadingResponse> resultHandler);


        /// <summary>
        /// This is a batch lookup: ids go in as a List&lt;Guid&gt; and customers come back as a
        /// List&lt;Customer&gt;. The signature itself does not tie positions in one list to
        /// positions in the other.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.List<Customer>> GetCustomers(System.Collections.Generic.List<System.Guid> customersIds, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<System.Collections.Generic.List<Customer>> GetCustomers(System.Collections.Generic.List<System.Guid> customersIds);

        void GetCustomers(System.Collections.Generic.List<System.Guid> customersIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<Customer>> resultHandler);


        /// <summary>
        /// No domain input is taken, and the outcome comes back as a CustomerImporterResult.
        /// </summary>
        System.Threading.Tasks.Task<CustomerImporterResult> ForceExchangeBraratroBiz(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<CustomerImporterResult> ForceExchangeBraratroBiz();

        void ForceExchangeBraratroBiz(AsyncErrorHandler errorHandler, Action<CustomerImporterResult> resultHandler);


        /// <summary>
        /// Saving returns nothing, hence Task&lt;object&gt; here and a bare Action in the callback
        /// form.
        /// </summary>
        System.Threading.Tasks.Task<object> SaveCustomer(Customer customer, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> SaveCustomer(Customer customer);

        void SaveCustomer(Customer customer, AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// Both ends of the consent date range are Nullable&lt;DateTime&gt;, so the signature lets
        /// a caller pass either bound as null. The result is an int.
        /// </summary>
        System.Threading.Tasks.Task<int> SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, Nullable<System.DateTime> consentDateFrom, Nullable<System.DateTime> consentDateTo, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<int> SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, Nullable<System.DateTime> consentDateFrom, Nullable<System.DateTime> consentDateTo);

        void SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, Nullable<System.DateTime> consentDateFrom, Nullable<System.DateTime> consentDateTo, AsyncErrorHandler errorHandler, Action<int> resultHandler);


        /// <summary>
        /// This extends the consent setter with a nullable newConsent flag placed ahead of the
        /// processing date range. The argument order is filter, newConsent, from, to in all three
        /// forms.
        /// </summary>
        System.Threading.Tasks.Task<int> SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, Nullable<bool> newConsent, Nullable<System.DateTime> processingDateFrom, Nullable<System.DateTime> processingDateTo, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<int> SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, Nullable<bool> newConsent, Nullable<System.DateTime> processingDateFrom, Nullable<System.DateTime> processingDateTo);

        void SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, Nullable<bool> newConsent, Nullable<System.DateTime> processingDateFrom, Nullable<System.DateTime> processingDateTo, AsyncErrorHandler errorHandler, Action<int> resultHandler);


        /// <summary>
        /// Takes a single int day count in place of the explicit date range used by the other two
        /// setters.
        /// </summary>
        System.Threading.Tasks.Task<int> SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, int daysAfterCreated, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<int> SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, int daysAfterCreated);

        void SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, int daysAfterCreated, AsyncErrorHandler errorHandler, Action<int> resultHandler);


        /// <summary>
        /// The single-customer form carries a bool, so the same call can set the deleted flag to
        /// true or to false.
        /// </summary>
        System.Threading.Tasks.Task<object> SetCustomerDeleted(Nullable<System.Guid> customerId, bool deleted, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> SetCustomerDeleted(Nullable<System.Guid> customerId, bool deleted);

        void SetCustomerDeleted(Nullable<System.Guid> customerId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// The batch form takes an ICollection&lt;Guid&gt; of ids despite the singular parameter
        /// name customerId. One deleted value is passed for the whole collection.
        /// </summary>
        System.Threading.Tasks.Task<object> SetCustomersDeleted(System.Collections.Generic.ICollection<System.Guid> customerId, bool deleted, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> SetCustomersDeleted(System.Collections.Generic.ICollection<System.Guid> customerId, bool deleted);

        void SetCustomersDeleted(System.Collections.Generic.ICollection<System.Guid> customerId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// Returns a single Customer for a CustomerSearchRequest, not a list.
        /// </summary>
        System.Threading.Tasks.Task<Customer> SearchCustomer(CustomerSearchRequest request, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<Customer> SearchCustomer(CustomerSearchRequest request);

        void SearchCustomer(CustomerSearchRequest request, AsyncErrorHandler errorHandler, Action<Customer> resultHandler);

    }
}
