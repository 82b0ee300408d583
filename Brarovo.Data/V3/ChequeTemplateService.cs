/*
 * Exposes one remote operation, createOrUpdateTemplates, that sends a collection of
 * ChequeTemplateUpdateDto together with three strings in a single call, through a
 * RemoteMethodCaller built once in the constructor. It is offered as a CreateCall form, a callback
 * form with a parameterless Action, and a Task<object> form, all sending the same four-element
 * array.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Data.V3;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
  internal class ChequeTemplateService : IChequeTemplateService
  {
    private readonly RemoteMethodCaller createOrUpdateTemplatesCaller; // (templates : System.Collections.Generic.ICollection'1<Brarovo.Data.V3.ChequeTemplateUpdateDto>, billFooter : System.String, billHeader : System.String, reportHeader : System.String) : System.Object

    internal ChequeTemplateService()
    {
      // Four arguments are registered in the order templates, billFooter, billHeader,
      // reportHeader. The footer comes before the headers, and each array below must keep this
      // order.
      this.createOrUpdateTemplatesCaller = new RemoteMethodCaller("ChequeTemplateService", "createOrUpdateTemplates");
      this.createOrUpdateTemplatesCaller.AddArg("templates", typeof(System.Collections.Generic.ICollection<ChequeTemplateUpdateDto>));
      this.createOrUpdateTemplatesCaller.AddArg("billFooter", typeof(string));
      this.createOrUpdateTemplatesCaller.AddArg("billHeader", typeof(string));
      this.createOrUpdateTemplatesCaller.AddArg("reportHeader", typeof(string));
    }

    /// <summary>
    /// The collection goes in as one array element rather than being spread out. The strings are
    /// reference types and may be null.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateTemplates(System.Collections.Generic.ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader)
    {
      return this.createOrUpdateTemplatesCaller.CreateCall<object>(new object[]
      {
        templates,
        billFooter,
        billHeader,
        reportHeader
      });
    }

    /// <summary>
    /// errorHandler precedes resultHandler in the signature, but CallAsync receives resultHandler
    /// first.
    /// </summary>
    public void CreateOrUpdateTemplates(System.Collections.Generic.ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.createOrUpdateTemplatesCaller.CallAsync(new object[]
      {
        templates,
        billFooter,
        billHeader,
        reportHeader
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// This uses the same four-element array, plus asyncState and an optional timeout that defaults
    /// to null.
    /// </summary>
    public System.Threading.Tasks.Task<object> CreateOrUpdateTemplates(System.Collections.Generic.ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.createOrUpdateTemplatesCaller.Call<object>(new object[]
      {
        templates,
        billFooter,
        billHeader,
        reportHeader
      }, asyncState, requestTimeout);
    }
  }
}
