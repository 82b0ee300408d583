/*
 * Declares one query in three calling forms that takes a list of DepartmentEntity. It yields a
 * Dictionary keyed by DepartmentEntity whose values are lists of QuickLabels, and the Task form
 * also takes asyncState and an optional timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
  public interface IQuickLabelsHelper
  {
    IServiceMethodCall<Dictionary<DepartmentEntity, List<QuickLabels>>> GetAllNotDeletedQuickLabels(List<DepartmentEntity> departmentList);

    void GetAllNotDeletedQuickLabels(List<DepartmentEntity> departmentList, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, List<QuickLabels>>> resultHandler);

    Task<Dictionary<DepartmentEntity, List<QuickLabels>>> GetAllNotDeletedQuickLabels(List<DepartmentEntity> departmentList, object asyncState, TimeSpan? requestTimeout = null);
  }
}
