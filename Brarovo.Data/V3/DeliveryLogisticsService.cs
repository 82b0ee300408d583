/*
 * Wraps two DeliveryLogisticsService operations: assigning couriers to orders, and calculating a
 * courier come-back time. Each takes a single request DTO and returns a response DTO. The
 * constructor builds one caller per operation with its single named argument. The three overloads
 * of each operation reuse that caller and differ only in how the result is delivered: a returned
 * IServiceMethodCall, a pair of handlers, or a Task.
 */
#pragma warning disable 1591

namespace Brarovo.Data.V3 {
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class DeliveryLogisticsService : IDeliveryLogisticsService {

        private readonly RemoteMethodCaller assignCouriersToOrdersCaller;
        private readonly RemoteMethodCaller calculateCourierComeBackTimeCaller;

        internal DeliveryLogisticsService() {
            assignCouriersToOrdersCaller = new RemoteMethodCaller("DeliveryLogisticsService", "assignCouriersToOrders");
            // The remote argument names, serviceRequestDto and request, are plain strings, so
            // renaming the C# parameters does not change them.
            assignCouriersToOrdersCaller.AddArg("serviceRequestDto", typeof(AssignCouriersToOrdersRequestDto));
            calculateCourierComeBackTimeCaller = new RemoteMethodCaller("DeliveryLogisticsService", "calculateCourierComeBackTime");
            calculateCourierComeBackTimeCaller.AddArg("request", typeof(CourierComeBackTimeRequestDto));
        }

        /// <summary>
        /// Each operation sends a one-element array holding the DTO as given; no field of it is
        /// read or checked here.
        /// </summary>
        public IServiceMethodCall<AssignCouriersToOrdersResponseDto> AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto) {
            return assignCouriersToOrdersCaller.CreateCall<AssignCouriersToOrdersResponseDto>(new object[] { serviceRequestDto });
        }

        public IServiceMethodCall<CourierComeBackTimeResponseDto> CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request) {
            return calculateCourierComeBackTimeCaller.CreateCall<CourierComeBackTimeResponseDto>(new object[] { request });
        }

        /// <summary>
        /// Callback form. CallAsync takes the result handler before the error handler, the reverse
        /// of this signature.
        /// </summary>
        public void AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto, AsyncErrorHandler errorHandler, System.Action<AssignCouriersToOrdersResponseDto> resultHandler) {
            assignCouriersToOrdersCaller.CallAsync<AssignCouriersToOrdersResponseDto>(new object[] { serviceRequestDto }, resultHandler, errorHandler);
        }

        public void CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request, AsyncErrorHandler errorHandler, System.Action<CourierComeBackTimeResponseDto> resultHandler) {
            calculateCourierComeBackTimeCaller.CallAsync<CourierComeBackTimeResponseDto>(new object[] { request }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form, with asyncState and the optional timeout passed through to Call unchanged.
        /// </summary>
        public Task<AssignCouriersToOrdersResponseDto> AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto, object asyncState, TimeSpan? requestTimeout = default) {
            return assignCouriersToOrdersCaller.Call<AssignCouriersToOrdersResponseDto>(new object[] { serviceRequestDto }, asyncState, requestTimeout);
        }

        public Task<CourierComeBackTimeResponseDto> CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request, object asyncState, TimeSpan? requestTimeout = default) {
            return calculateCourierComeBackTimeCaller.Call<CourierComeBackTimeResponseDto>(new object[] { request }, asyncState, requestTimeout);
        }
    }
}

#pragma warning restore 1591
