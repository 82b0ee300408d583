/*
 * Declares the two courier logistics calls, each taking one request DTO and returning one response
 * DTO, in Task, IServiceMethodCall and callback forms. Here the IServiceMethodCall forms are
 * listed first, which has no effect on overload resolution.
 */
using Brarovo.Data;
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Service for courier logistics: calculating courier come-back time and assigning couriers to orders.
    /// </summary>
    public interface IDeliveryLogisticsService
    {
        IServiceMethodCall<CourierComeBackTimeResponseDto> CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request);

        IServiceMethodCall<AssignCouriersToOrdersResponseDto> AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto);

        /// <summary>
        /// Passing asyncState selects this Task form. The request DTO is the same type taken by the
        /// IServiceMethodCall form above.
        /// </summary>
        System.Threading.Tasks.Task<CourierComeBackTimeResponseDto> CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        void CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request, AsyncErrorHandler errorHandler, Action<CourierComeBackTimeResponseDto> resultHandler);


        /// <summary>
        /// Uses the same DTO pair as the earlier AssignCouriersToOrders form, and the parameter is
        /// named serviceRequestDto in all three forms.
        /// </summary>
        System.Threading.Tasks.Task<AssignCouriersToOrdersResponseDto> AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        void AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto, AsyncErrorHandler errorHandler, Action<AssignCouriersToOrdersResponseDto> resultHandler);
    }
}
