/*
 * Exposes ten remote methods of the customer service, each through its own RemoteMethodCaller
 * built in the constructor. For each method, the constructor fixes the remote service and method
 * names and the ordered argument names and types. Each public method then packs its parameters
 * into an object array in that same order. Every remote method has three entry points that share
 * its caller: one returns an IServiceMethodCall for later use, one takes an error handler and a
 * result callback, and one returns a Task that also takes an async state object and an optional
 * timeout. The callers are the only state, and nothing reassigns them after construction.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.ResponseProcessing;
using Brarovo.Framework.Security;
using Brarovo.Framework.Async;
using Brarovo.Framework.DependencyInjection.Attributes;
using Brarovo.Framework.Services.Remote;

namespace Brarovo.Data
{
	internal class CustomerService : ICustomerService 
	{
		/// <summary>
		/// Each AddArg call belongs to the caller created just before it. The order of the AddArg
		/// calls sets which slot each array element fills in the methods below, so adding or
		/// reordering a parameter means changing both this list and all three overloads of that
		/// method.
		/// </summary>
		internal CustomerService()
		{
			// No AddArg follows this caller, so the remote method takes no arguments and its
			// overloads pass an empty array.
			forceExchangeBraratroBizCaller = new RemoteMethodCaller("customer", "forceExchangeBraratroBiz");
			getCustomerByIdCaller = new RemoteMethodCaller("customer", "getCustomerById");
			// customerId is a nullable Guid, so null can be passed through as a value, and it is
			// registered before the request, so it fills the first slot.
			getCustomerByIdCaller.AddArg("customerId", typeof(Guid?));
			getCustomerByIdCaller.AddArg("request", typeof(BrdDataLoadingRequest));
			getCustomersCaller = new RemoteMethodCaller("customer", "getCustomers");
			// The whole list goes as one argument, not one argument per id.
			getCustomersCaller.AddArg("customersIds", typeof(List<Guid>));
			saveCustomerCaller = new RemoteMethodCaller("customer", "saveCustomer");
			saveCustomerCaller.AddArg("customer", typeof(Customer));
			searchCustomerCaller = new RemoteMethodCaller("customer", "searchCustomer");
			searchCustomerCaller.AddArg("request", typeof(CustomerSearchRequest));
			setCustomerConsentDatesCaller = new RemoteMethodCaller("customer", "setCustomerConsentDates");
			// These three registrations line up with the three-element arrays in the
			// SetCustomerConsentDates overloads. The filter comes first, then the from and to
			// dates, either of which may be null.
			setCustomerConsentDatesCaller.AddArg("customerIdsFilterInfo", typeof(CustomerIdsFilterInfo));
			setCustomerConsentDatesCaller.AddArg("consentDateFrom", typeof(DateTime?));
			setCustomerConsentDatesCaller.AddArg("consentDateTo", typeof(DateTime?));
			setCustomerConsentDatesByCreatedCaller = new RemoteMethodCaller("customer", "setCustomerConsentDatesByCreated");
			setCustomerConsentDatesByCreatedCaller.AddArg("customerIdsFilterInfo", typeof(CustomerIdsFilterInfo));
			// Unlike the other date-setting methods, this one takes a non-nullable day count, so a
			// number is always sent, zero included.
			setCustomerConsentDatesByCreatedCaller.AddArg("daysAfterCreated", typeof(Int32));
			setCustomerDeletedCaller = new RemoteMethodCaller("customer", "setCustomerDeleted");
			setCustomerDeletedCaller.AddArg("customerId", typeof(Guid?));
			// deleted is a plain bool, so a caller cannot leave it unset, and passing false sends
			// an explicit false.
			setCustomerDeletedCaller.AddArg("deleted", typeof(bool));
			setCustomerProcessingDatesCaller = new RemoteMethodCaller("customer", "setCustomerProcessingDates");
			setCustomerProcessingDatesCaller.AddArg("customerIdsFilterInfo", typeof(CustomerIdsFilterInfo));
			// newConsent is a nullable bool, so true, false and null are three distinct values to
			// send.
			setCustomerProcessingDatesCaller.AddArg("newConsent", typeof(bool?));
			setCustomerProcessingDatesCaller.AddArg("processingDateFrom", typeof(DateTime?));
			setCustomerProcessingDatesCaller.AddArg("processingDateTo", typeof(DateTime?));
			setCustomersDeletedCaller = new RemoteMethodCaller("customer", "setCustomersDeleted");
			// The argument keeps the name customerId although its type is a collection of Guid,
			// matching the SetCustomersDeleted parameter name. Otherwise it follows the same
			// id-plus-flag layout as setCustomerDeleted.
			setCustomersDeletedCaller.AddArg("customerId", typeof(ICollection<Guid>));
			setCustomersDeletedCaller.AddArg("deleted", typeof(bool));
		}
		/// <summary>
		/// Only builds a call object; new object[0] matches the caller's empty argument list.
		/// </summary>
		public IServiceMethodCall<CustomerImporterResult> ForceExchangeBraratroBiz()
		{
			return forceExchangeBraratroBizCaller.CreateCall<CustomerImporterResult>(new object[0]);
		}
		/// <summary>
		/// The id goes first and the request second, mirroring the registration order. The result
		/// is typed as BrdDataLoadingResponse, the same type GetAllBrdData returns.
		/// </summary>
		public IServiceMethodCall<BrdDataLoadingResponse> GetCustomerById(Guid? customerId, BrdDataLoadingRequest request)
		{
			return getCustomerByIdCaller.CreateCall<BrdDataLoadingResponse>(new object[] { customerId, request });
		}
		public IServiceMethodCall<List<Customer>> GetCustomers(List<Guid> customersIds)
		{
			return getCustomersCaller.CreateCall<List<Customer>>(new object[] { customersIds });
		}
		/// <summary>
		/// The call object is typed as Object, while the callback overload of the same method takes
		/// a parameterless Action, so no result value ever reaches that callback.
		/// </summary>
		public IServiceMethodCall<Object> SaveCustomer(Customer customer)
		{
			return saveCustomerCaller.CreateCall<Object>(new object[] { customer });
		}
		/// <summary>
		/// Typed to return a single Customer for the search request, not a list as GetCustomers
		/// does.
		/// </summary>
		public IServiceMethodCall<Customer> SearchCustomer(CustomerSearchRequest request)
		{
			return searchCustomerCaller.CreateCall<Customer>(new object[] { request });
		}
		/// <summary>
		/// The result is an Int32. The callback and Task overloads build the same three-element
		/// array.
		/// </summary>
		public IServiceMethodCall<Int32> SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, DateTime? consentDateFrom, DateTime? consentDateTo)
		{
			return setCustomerConsentDatesCaller.CreateCall<Int32>(new object[] { customerIdsFilterInfo, consentDateFrom, consentDateTo });
		}
		public IServiceMethodCall<Int32> SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, Int32 daysAfterCreated)
		{
			return setCustomerConsentDatesByCreatedCaller.CreateCall<Int32>(new object[] { customerIdsFilterInfo, daysAfterCreated });
		}
		public IServiceMethodCall<Object> SetCustomerDeleted(Guid? customerId, bool deleted)
		{
			return setCustomerDeletedCaller.CreateCall<Object>(new object[] { customerId, deleted });
		}
		public IServiceMethodCall<Int32> SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, bool? newConsent, DateTime? processingDateFrom, DateTime? processingDateTo)
		{
			return setCustomerProcessingDatesCaller.CreateCall<Int32>(new object[] { customerIdsFilterInfo, newConsent, processingDateFrom, processingDateTo });
		}
		public IServiceMethodCall<Object> SetCustomersDeleted(ICollection<Guid> customerId, bool deleted)
		{
			return setCustomersDeletedCaller.CreateCall<Object>(new object[] { customerId, deleted });
		}
		/// <summary>
		/// Callback form: the handlers receive the outcome instead of a return value. CallAsync
		/// takes the result handler before the error handler, the reverse of this method's
		/// parameter order.
		/// </summary>
		public void ForceExchangeBraratroBiz(AsyncErrorHandler errorHandler, Action<CustomerImporterResult> resultHandler)
		{
			forceExchangeBraratroBizCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}
		public void GetCustomerById(Guid? customerId, BrdDataLoadingRequest request, AsyncErrorHandler errorHandler, Action<BrdDataLoadingResponse> resultHandler)
		{
			getCustomerByIdCaller.CallAsync(new object[] { customerId, request }, resultHandler, errorHandler);
		}
		public void GetCustomers(List<Guid> customersIds, AsyncErrorHandler errorHandler, Action<List<Customer>> resultHandler)
		{
			getCustomersCaller.CallAsync(new object[] { customersIds }, resultHandler, errorHandler);
		}
		/// <summary>
		/// resultHandler is a parameterless Action, so it can only signal completion. The
		/// CreateCall and Task overloads of the same caller type the result as Object.
		/// </summary>
		public void SaveCustomer(Customer customer, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			saveCustomerCaller.CallAsync(new object[] { customer }, resultHandler, errorHandler);
		}
		public void SearchCustomer(CustomerSearchRequest request, AsyncErrorHandler errorHandler, Action<Customer> resultHandler)
		{
			searchCustomerCaller.CallAsync(new object[] { request }, resultHandler, errorHandler);
		}
		public void SetCustomerConsentDates(CustomerIdsFilterInfo customerIdsFilterInfo, DateTime? consentDateFrom, DateTime? consentDateTo, AsyncErrorHandler errorHandler, Action<Int32> resultHandler)
		{
			setCustomerConsentDatesCaller.CallAsync(new object[] { customerIdsFilterInfo, consentDateFrom, consentDateTo }, resultHandler, errorHandler);
		}
		public void SetCustomerConsentDatesByCreated(CustomerIdsFilterInfo customerIdsFilterInfo, Int32 daysAfterCreated, AsyncErrorHandler errorHandler, Action<Int32> resultHandler)
		{
			setCustomerConsentDatesByCreatedCaller.CallAsync(new object[] { customerIdsFilterInfo, daysAfterCreated }, resultHandler, errorHandler);
		}
		public void SetCustomerDeleted(Guid? customerId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setCustomerDeletedCaller.CallAsync(new object[] { customerId, deleted }, resultHandler, errorHandler);
		}
		public void SetCustomerProcessingDates(CustomerIdsFilterInfo customerIdsFilterInfo, bool? newConsent, DateTime? processingDateFrom, DateTime? processingDateTo, AsyncErrorHandler errorHandler, Action<Int32> resultHandler)
		{
			setCustomerProcessingDatesCaller.CallAsync(new object[] { customerIdsFilterInfo, newConsent, processingDateFrom, processingDateTo }, resultHandler, errorHandler);
		}
		public void SetCustomersDeleted(ICollection<Guid> customerId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setCustomersDeletedCaller.CallAsync(new object[] { customerId, deleted }, resultHandler, errorHandler);
		}
		#region Async methods implementation
		/// <summary>
		/// The Task-based overloads add asyncState and requestTimeout and pass both to Call
		/// unchanged. Leaving requestTimeout out passes null.
		/// </summary>
		public System.Threading.Tasks.Task<CustomerImporterResult> ForceExchangeBraratroBiz(
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return forceExchangeBraratroBizCaller.Call<CustomerImporterResult>(new object[0], asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<BrdDataLoadingResponse> GetCustomerById(
			Guid? customerId, 
			BrdDataLoadingRequest request,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getCustomerByIdCaller.Call<BrdDataLoadingResponse>(new object[] { customerId, request }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<List<Customer>> GetCustomers(
			List<Guid> customersIds,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getCustomersCaller.Call<List<Customer>>(new object[] { customersIds }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Object> SaveCustomer(
			Customer customer,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return saveCustomerCaller.Call<Object>(new object[] { customer }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Customer> SearchCustomer(
			CustomerSearchRequest request,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return searchCustomerCaller.Call<Customer>(new object[] { request }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Int32> SetCustomerConsentDates(
			CustomerIdsFilterInfo customerIdsFilterInfo, 
			DateTime? consentDateFrom, 
			DateTime? consentDateTo,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return setCustomerConsentDatesCaller.Call<Int32>(new object[] { customerIdsFilterInfo, consentDateFrom, consentDateTo }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Int32> SetCustomerConsentDatesByCreated(
			CustomerIdsFilterInfo customerIdsFilterInfo, 
			Int32 daysAfterCreated,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return setCustomerConsentDatesByCreatedCaller.Call<Int32>(new object[] { customerIdsFilterInfo, daysAfterCreated }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Object> SetCustomerDeleted(
			Guid? customerId, 
			bool deleted,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return setCustomerDeletedCaller.Call<Object>(new object[] { customerId, deleted }, asyncState, requestTimeout);
		}
		public System.Threading.Tasks.Task<Int32> SetCustomerProcessingDates(
			CustomerIdsFilterInfo customerIdsFilterInfo, 
			bool? newConsent, 
			DateTime? processingDateFrom, 
			DateTime? processingDateTo,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return setCustomerProcessingDatesCaller.Call<Int32>(new object[] { customerIdsFilterInfo, newConsent, processingDateFrom, processingDateTo }, asyncState, requestTimeout);
		}
		/// <summary>
		/// The collection goes as one array element, so the call carries two arguments whatever the
		/// collection's size, an empty collection included.
		/// </summary>
		public System.Threading.Tasks.Task<Object> SetCustomersDeleted(
			ICollection<Guid> customerId, 
			bool deleted,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return setCustomersDeletedCaller.Call<Object>(new object[] { customerId, deleted }, asyncState, requestTimeout);
		}
		#endregion
		/// <summary>
		/// There is one caller per remote method. All are readonly and set only in the constructor,
		/// so the three overloads of a method always share the same caller.
		/// </summary>
		private readonly RemoteMethodCaller forceExchangeBraratroBizCaller;
		private readonly RemoteMethodCaller getCustomerByIdCaller;
		private readonly RemoteMethodCaller getCustomersCaller;
		private readonly RemoteMethodCaller saveCustomerCaller;
		private readonly RemoteMethodCaller searchCustomerCaller;
		private readonly RemoteMethodCaller setCustomerConsentDatesCaller;
		private readonly RemoteMethodCaller setCustomerConsentDatesByCreatedCaller;
		private readonly RemoteMethodCaller setCustomerDeletedCaller;
		private readonly RemoteMethodCaller setCustomerProcessingDatesCaller;
		private readonly RemoteMethodCaller setCustomersDeletedCaller;
	}
}
