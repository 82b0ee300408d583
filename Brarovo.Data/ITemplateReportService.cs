/*
 * Declares creating, updating and marking deleted a TemplateReportItem, each in call-object,
 * callback and Task forms; none of these operations has a typed result.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	public interface ITemplateReportService
	{
		IServiceMethodCall<object> CreateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem);

		/// <summary>
		/// Unlike create and update, which wrap the item in ByValue, this takes the
		/// TemplateReportItem directly together with the deleted flag.
		/// </summary>
		IServiceMethodCall<object> SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted);

		IServiceMethodCall<object> UpdateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem);

		void CreateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, AsyncErrorHandler errorHandler, System.Action resultHandler);

		void SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler);

		void UpdateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, AsyncErrorHandler errorHandler, System.Action resultHandler);

		/// <summary>
		/// The Task forms return Task&lt;object&gt; because these operations have no typed result;
		/// the callback forms use a plain Action for the same reason.
		/// </summary>
		System.Threading.Tasks.Task<object> CreateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<object> SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null);

		System.Threading.Tasks.Task<object> UpdateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, object asyncState, System.TimeSpan? requestTimeout = null);
	}
}
