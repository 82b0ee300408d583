/*
 * Declares a query for whether assignment is enabled and a single call for handing delivery orders
 * out to terminals, each in Task, IServiceMethodCall and callback forms.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Общий сервис для внешней раздачи заказов на доставку терминалам
    /// </summary>
    public interface IDeliveryExternalAssignationService
    {
        System.Threading.Tasks.Task<bool> IsEnabled(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        /// <summary>
        /// Включен ли сервис
        /// </summary>
        IServiceMethodCall<bool> IsEnabled();

        void IsEnabled(AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        /// <summary>
        /// The request and answer are wrapped whole in AssignationRequest and AssignationResponse,
        /// so new inputs or outputs belong in those types rather than in this signature.
        /// </summary>
        System.Threading.Tasks.Task<AssignationResponse> AssignDeliveryToTerminal(AssignationRequest request, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<AssignationResponse> AssignDeliveryToTerminal(AssignationRequest request);

        void AssignDeliveryToTerminal(AssignationRequest request, AsyncErrorHandler errorHandler, Action<AssignationResponse> resultHandler);
    }
}
