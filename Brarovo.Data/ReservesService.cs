/*
 * Wraps the single getReservesAndDeliveries method of the remote "reserves" service. The caller is
 * registered with nullable start and end dates and a list of departments. Three overloads share
 * that caller: CreateCall returns an IServiceMethodCall, CallAsync uses a result and an error
 * callback, and Call returns a Task with asyncState and an optional timeout.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.ServiceModel;
using IxteMex.Api.Data;

namespace Brarovo.Data
{
    internal class ReservesService : IReservesService
    {
        private readonly RemoteMethodCaller getReservesAndDeliveriesCaller;


        internal ReservesService()
        {
            getReservesAndDeliveriesCaller = new RemoteMethodCaller("reserves", "getReservesAndDeliveries");
            getReservesAndDeliveriesCaller.AddArg("dateFrom", typeof(DateTime?));
            getReservesAndDeliveriesCaller.AddArg("dateTo", typeof(DateTime?));
            // Departments are a List, so order and any repeated entries are passed exactly as the
            // caller built them.
            getReservesAndDeliveriesCaller.AddArg("departments", typeof(List<DepartmentEntity>));
        }


        public IServiceMethodCall<ICollection<ReserveDeliveryDto>> GetReservesAndDeliveries(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments)
        {
            // The array order (dateFrom, dateTo, departments) follows the AddArg order above.
            return getReservesAndDeliveriesCaller.CreateCall<ICollection<ReserveDeliveryDto>>(
                new Object[] { dateFrom, dateTo, departments });
        }


        public void GetReservesAndDeliveries(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<ICollection<ReserveDeliveryDto>> resultHandler)
        {
            // Handlers are passed to CallAsync result-first, the reverse of this method's
            // parameters.
            getReservesAndDeliveriesCaller.CallAsync(
                new Object[] { dateFrom, dateTo, departments }, resultHandler, errorHandler);
        }

        /// <summary>
        /// requestTimeout defaults to null and is forwarded unchanged together with asyncState.
        /// </summary>
        public Task<ICollection<ReserveDeliveryDto>> GetReservesAndDeliveries(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return getReservesAndDeliveriesCaller.Call<ICollection<ReserveDeliveryDto>>(
                new Object[] { dateFrom, dateTo, departments }, asyncState, requestTimeout);
        }
    }
}
