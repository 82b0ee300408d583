/*
 * Exposes three remote StiReportTemplate operations under "StiReportService": delete,
 * save-or-update, and a lookup by StiReportType. The constructor builds one RemoteMethodCaller for
 * each. Each operation has CreateCall, callback and Task forms that share its caller. Delete and
 * save return System.Object remotely, so their callback forms use the non-generic CallAsync with a
 * parameterless Action. The lookup uses the generic CallAsync and hands its StiReportTemplate to
 * resultHandler.
 */
using System.Threading.Tasks;
using Brarovo.Data.V3;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
  internal class StiReportService : IStiReportService
  {
    private readonly RemoteMethodCaller deleteTemplateCaller; // (template : Brarovo.Data.V3.StiReportTemplate) : System.Object

    private readonly RemoteMethodCaller saveOrUpdateTemplateCaller; // (template : Brarovo.Framework.Data.ByValue'1<Brarovo.Data.V3.StiReportTemplate>) : System.Object

    private readonly RemoteMethodCaller tryGetStiReportTemplateCaller; // (reportType : Brarovo.Data.V3.StiReportType) : Brarovo.Data.V3.StiReportTemplate

    /// <summary>
    /// deleteTemplate takes the template as a plain StiReportTemplate, while saveOrUpdateTemplate
    /// takes it wrapped in ByValue. Each registered type matches the parameter type of its public
    /// forms, so changing one means changing the other.
    /// </summary>
    internal StiReportService()
    {
      this.deleteTemplateCaller = new RemoteMethodCaller("StiReportService", "deleteTemplate");
      this.deleteTemplateCaller.AddArg("template", typeof(StiReportTemplate));
      this.saveOrUpdateTemplateCaller = new RemoteMethodCaller("StiReportService", "saveOrUpdateTemplate");
      this.saveOrUpdateTemplateCaller.AddArg("template", typeof(Brarovo.Framework.Data.ByValue<StiReportTemplate>));
      this.tryGetStiReportTemplateCaller = new RemoteMethodCaller("StiReportService", "tryGetStiReportTemplate");
      this.tryGetStiReportTemplateCaller.AddArg("reportType", typeof(StiReportType));
    }

    /// <summary>
    /// The template object itself is the only array element, without a ByValue wrapper.
    /// </summary>
    public IServiceMethodCall<object> DeleteTemplate(StiReportTemplate template)
    {
      return this.deleteTemplateCaller.CreateCall<object>(new object[]
      {
        template
      });
    }

    public IServiceMethodCall<object> SaveOrUpdateTemplate(Brarovo.Framework.Data.ByValue<StiReportTemplate> template)
    {
      return this.saveOrUpdateTemplateCaller.CreateCall<object>(new object[]
      {
        template
      });
    }

    /// <summary>
    /// The single reportType becomes a one-element array, and the call is typed to return a
    /// StiReportTemplate.
    /// </summary>
    public IServiceMethodCall<StiReportTemplate> TryGetStiReportTemplate(StiReportType reportType)
    {
      return this.tryGetStiReportTemplateCaller.CreateCall<StiReportTemplate>(new object[]
      {
        reportType
      });
    }

    /// <summary>
    /// This callback form has no result value, so resultHandler is a plain Action. It is forwarded
    /// ahead of errorHandler.
    /// </summary>
    public void DeleteTemplate(StiReportTemplate template, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.deleteTemplateCaller.CallAsync(new object[]
      {
        template
      }, resultHandler, errorHandler, null);
    }

    public void SaveOrUpdateTemplate(Brarovo.Framework.Data.ByValue<StiReportTemplate> template, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.saveOrUpdateTemplateCaller.CallAsync(new object[]
      {
        template
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Unlike the two forms above, this uses the generic CallAsync, so the fetched template reaches
    /// resultHandler. errorHandler, first in the signature, is forwarded second.
    /// </summary>
    public void TryGetStiReportTemplate(StiReportType reportType, AsyncErrorHandler errorHandler, System.Action<StiReportTemplate> resultHandler)
    {
      this.tryGetStiReportTemplateCaller.CallAsync<StiReportTemplate>(new object[]
      {
        reportType
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// This returns Call's Task&lt;object&gt; for the delete, with asyncState passed through and
    /// the timeout null unless given.
    /// </summary>
    public System.Threading.Tasks.Task<object> DeleteTemplate(StiReportTemplate template, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.deleteTemplateCaller.Call<object>(new object[]
      {
        template
      }, asyncState, requestTimeout);
    }

    public System.Threading.Tasks.Task<object> SaveOrUpdateTemplate(Brarovo.Framework.Data.ByValue<StiReportTemplate> template, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.saveOrUpdateTemplateCaller.Call<object>(new object[]
      {
        template
      }, asyncState, requestTimeout);
    }

    /// <summary>
    /// This Task form yields the looked-up StiReportTemplate. The optional timeout defaults to null
    /// and is forwarded unchanged.
    /// </summary>
    public System.Threading.Tasks.Task<StiReportTemplate> TryGetStiReportTemplate(StiReportType reportType, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.tryGetStiReportTemplateCaller.Call<StiReportTemplate>(new object[]
      {
        reportType
      }, asyncState, requestTimeout);
    }
  }
}
