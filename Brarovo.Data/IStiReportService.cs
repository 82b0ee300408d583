/*
 * Declares the client contract for report templates keyed by StiReportType: looking one up, saving
 * or updating it, and deleting it. Each operation has a call-object, a callback and a Task form.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	public interface IStiReportService
	{
		IServiceMethodCall<object> DeleteTemplate(StiReportTemplate template);
		/// <summary>
		/// Save takes the template wrapped in ByValue, while delete takes it unwrapped. Neither
		/// returns a result.
		/// </summary>
		IServiceMethodCall<object> SaveOrUpdateTemplate(ByValue<StiReportTemplate> template);
		/// <summary>
		/// The lookup is keyed only by StiReportType, so the result is the one template that
		/// matches that type.
		/// </summary>
		IServiceMethodCall<StiReportTemplate> TryGetStiReportTemplate(StiReportType reportType);

		void DeleteTemplate(StiReportTemplate template, AsyncErrorHandler errorHandler, Action resultHandler);
		System.Threading.Tasks.Task<object> DeleteTemplate(StiReportTemplate template, object asyncState, TimeSpan? requestTimeout = null);
		void SaveOrUpdateTemplate(ByValue<StiReportTemplate> template, AsyncErrorHandler errorHandler, Action resultHandler);
		System.Threading.Tasks.Task<object> SaveOrUpdateTemplate(ByValue<StiReportTemplate> template, object asyncState, TimeSpan? requestTimeout = null);
		void TryGetStiReportTemplate(StiReportType reportType, AsyncErrorHandler errorHandler, Action<StiReportTemplate> resultHandler);
		System.Threading.Tasks.Task<StiReportTemplate> TryGetStiReportTemplate(StiReportType reportType, object asyncState, TimeSpan? requestTimeout = null);
	}
}
