/*
 * Declares one remote operation that saves a collection of cheque templates together with the bill
 * footer, bill header and report header strings, offered as a returned IServiceMethodCall, as
 * error and result callbacks, or as a Task.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface IChequeTemplateService
    {
        IServiceMethodCall<Object> CreateOrUpdateTemplates( System.Collections.Generic.ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader );
        void CreateOrUpdateTemplates( System.Collections.Generic.ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader, AsyncErrorHandler errorHandler, Action resultHandler );
        Task<Object> CreateOrUpdateTemplates( System.Collections.Generic.ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader, object asyncState, TimeSpan? requestTimeout = null );
    }
}
