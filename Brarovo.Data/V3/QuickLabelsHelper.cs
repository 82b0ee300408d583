/*
 * Exposes one remote query, getAllNotDeletedQuickLabels, that sends a List of DepartmentEntity and
 * gets back a Dictionary keyed by DepartmentEntity whose values are lists of QuickLabels. One
 * RemoteMethodCaller built in the constructor serves the CreateCall, callback and Task forms, and
 * each form sends the list as the single array element.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Data.V3;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
  internal class QuickLabelsHelper : IQuickLabelsHelper
  {
    private readonly RemoteMethodCaller getAllNotDeletedQuickLabelsCaller; // (departmentList : System.Collections.Generic.List'1<Brarovo.Data.V3.DepartmentEntity>) : System.Collections.Generic.Dictionary'2<Brarovo.Data.V3.DepartmentEntity,System.Collections.Generic.List'1<Brarovo.Data.V3.QuickLabels>>

    internal QuickLabelsHelper()
    {
      this.getAllNotDeletedQuickLabelsCaller = new RemoteMethodCaller("QuickLabelsHelper", "getAllNotDeletedQuickLabels");
      // The argument is registered as the concrete List<DepartmentEntity> type, not an interface,
      // matching the parameter type of all three public forms.
      this.getAllNotDeletedQuickLabelsCaller.AddArg("departmentList", typeof(System.Collections.Generic.List<DepartmentEntity>));
    }

    /// <summary>
    /// The whole list becomes one array element, and the call is typed to the Dictionary result.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.List<QuickLabels>>> GetAllNotDeletedQuickLabels(System.Collections.Generic.List<DepartmentEntity> departmentList)
    {
      return this.getAllNotDeletedQuickLabelsCaller.CreateCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.List<QuickLabels>>>(new object[]
      {
        departmentList
      });
    }

    /// <summary>
    /// This uses the generic CallAsync because the query returns a value: the Dictionary reaches
    /// resultHandler, and the handlers are passed in CallAsync's order rather than the signature's.
    /// </summary>
    public void GetAllNotDeletedQuickLabels(System.Collections.Generic.List<DepartmentEntity> departmentList, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.List<QuickLabels>>> resultHandler)
    {
      this.getAllNotDeletedQuickLabelsCaller.CallAsync<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.List<QuickLabels>>>(new object[]
      {
        departmentList
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// This Task form forwards asyncState and the optional timeout, which is null when omitted.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.List<QuickLabels>>> GetAllNotDeletedQuickLabels(System.Collections.Generic.List<DepartmentEntity> departmentList, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.getAllNotDeletedQuickLabelsCaller.Call<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.List<QuickLabels>>>(new object[]
      {
        departmentList
      }, asyncState, requestTimeout);
    }
  }
}
