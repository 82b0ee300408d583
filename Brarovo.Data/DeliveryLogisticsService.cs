/*
 * Gives client code access to the remote DeliveryLogistics service for assigning couriers to
 * orders and for calculating a courier's come-back time. Each remote method has its own
 * RemoteMethodCaller, which the constructor creates and gives its argument name and DTO type. Each
 * method is reached through three overloads: CreateCall returns a call object, CallAsync takes
 * result and error callbacks, and Call returns a Task. The callers are readonly and set only in
 * the constructor, so every overload of a method shares the same caller instance.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;

    using NodaTime;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    class DeliveryLogisticsService : IDeliveryLogisticsService
    {
        readonly RemoteMethodCaller assignCouriersToOrdersCaller;
        readonly RemoteMethodCaller calculateCourierComeBackTimeCaller;

        internal DeliveryLogisticsService()
        {
            // Each caller is bound to a remote service name and a remote method name. AddArg then
            // gives it the name and type of each argument, in order.
            assignCouriersToOrdersCaller = new RemoteMethodCaller("DeliveryLogistics", "assignCouriersToOrders");
            assignCouriersToOrdersCaller.AddArg("serviceRequestDto", typeof(AssignCouriersToOrdersRequestDto));
            calculateCourierComeBackTimeCaller = new RemoteMethodCaller("DeliveryLogistics", "calculateCourierComeBackTime");
            calculateCourierComeBackTimeCaller.AddArg("request", typeof(CourierComeBackTimeRequestDto));
        }

        public IServiceMethodCall< AssignCouriersToOrdersResponseDto> AssignCouriersToOrders( AssignCouriersToOrdersRequestDto serviceRequestDto)
        {
            return assignCouriersToOrdersCaller.CreateCall<AssignCouriersToOrdersResponseDto>(serviceRequestDto);
        }

        public IServiceMethodCall< CourierComeBackTimeResponseDto> CalculateCourierComeBackTime( CourierComeBackTimeRequestDto request)
        {
            return calculateCourierComeBackTimeCaller.CreateCall<CourierComeBackTimeResponseDto>(request);
        }


        public void AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto, AsyncErrorHandler errorHandler, Action< AssignCouriersToOrdersResponseDto> resultHandler)
        {
            // The request is wrapped in a one-element array. Its position matches the single
            // argument registered in the constructor.
            assignCouriersToOrdersCaller.CallAsync<AssignCouriersToOrdersResponseDto>(new object[]{serviceRequestDto}, resultHandler, errorHandler);
        }

        public void CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request, AsyncErrorHandler errorHandler, Action< CourierComeBackTimeResponseDto> resultHandler)
        {
            calculateCourierComeBackTimeCaller.CallAsync<CourierComeBackTimeResponseDto>(new object[]{request}, resultHandler, errorHandler);
        }



        public Task< AssignCouriersToOrdersResponseDto> AssignCouriersToOrders(AssignCouriersToOrdersRequestDto serviceRequestDto, object asyncState, TimeSpan? requestTimeout = null)
        {
            return assignCouriersToOrdersCaller.Call< AssignCouriersToOrdersResponseDto>(new object[]{serviceRequestDto}, asyncState, requestTimeout);
        }
        public Task< CourierComeBackTimeResponseDto> CalculateCourierComeBackTime(CourierComeBackTimeRequestDto request, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculateCourierComeBackTimeCaller.Call< CourierComeBackTimeResponseDto>(new object[]{request}, asyncState, requestTimeout);
        }
    }
}
