/*
 * Declares one query in three calling forms that takes nullable start and end dates and a list of
 * DepartmentEntity and yields an ICollection of ReserveDeliveryDto. The Task form also takes
 * asyncState and an optional requestTimeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
  public interface IReservesService
  {
    IServiceMethodCall<ICollection<ReserveDeliveryDto>> GetReservesAndDeliveries(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments);

    void GetReservesAndDeliveries(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<ICollection<ReserveDeliveryDto>> resultHandler);

    Task<ICollection<ReserveDeliveryDto>> GetReservesAndDeliveries(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
  }
}
