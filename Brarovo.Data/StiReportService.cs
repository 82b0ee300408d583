/*
 * Wraps three template operations on the stiReportsService endpoint. deleteTemplate sends a bare
 * StiReportTemplate, saveOrUpdateTemplate sends one wrapped in ByValue, and
 * tryGetStiReportTemplate takes a StiReportType and yields a StiReportTemplate. The constructor
 * builds one caller per operation, and each operation has deferred, callback and Task overloads
 * sharing that caller. Only the lookup has a typed result; the other two return object.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Common;
using Brarovo.Data.RemoteApi;
using Brarovo.Framework;
using Brarovo.Framework.Contract.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Xml;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Security;
using Brarovo.Framework.WCF;
using Brarovo.Management.Bo.ApiDto;
using System.Xml.Serialization;
using Brarovo.Wcf;
#pragma warning disable 169 // ReSharper warns that private field xxx is not used but it doesn't know that they're used in auto-generated service proxies

namespace Brarovo.Data
{
#pragma warning disable 1591
	internal class StiReportService : IStiReportService
	{

		#region Fields
		
		/// <summary>
		/// Each readonly caller below is bound to one remote method name in the constructor.
		/// </summary>
		private readonly RemoteMethodCaller deleteTemplateCaller;
		private readonly RemoteMethodCaller saveOrUpdateTemplateCaller;
		private readonly RemoteMethodCaller tryGetStiReportTemplateCaller;
		#endregion

		#region Constructor

		internal StiReportService()
		{
			deleteTemplateCaller = new RemoteMethodCaller("stiReportsService", "deleteTemplate");
			// Delete takes the template unwrapped, while save takes it in ByValue. Because the
			// parameter types differ, passing the wrong form to either method would not compile.
			deleteTemplateCaller.AddArg("template", typeof(StiReportTemplate)); // Brarovo.Management.Bo.ApiDto.StiReportTemplate
			saveOrUpdateTemplateCaller = new RemoteMethodCaller("stiReportsService", "saveOrUpdateTemplate");
			saveOrUpdateTemplateCaller.AddArg("template", typeof(ByValue<StiReportTemplate>)); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.StiReportTemplate]
			tryGetStiReportTemplateCaller = new RemoteMethodCaller("stiReportsService", "tryGetStiReportTemplate");
			// The lookup's only input is the report type.
			tryGetStiReportTemplateCaller.AddArg("reportType", typeof(StiReportType)); // Brarovo.Management.Bo.ApiDto.StiReportType
		}
		#endregion

		#region Methods

		public IServiceMethodCall<object> DeleteTemplate(StiReportTemplate template)
		{
			// Returns a deferred call typed as object, with no data.
			return this.deleteTemplateCaller.CreateCall<object>(template); // Brarovo.Management.Bo.ApiDto.StiReportTemplate
		}

		public IServiceMethodCall<object> SaveOrUpdateTemplate(ByValue<StiReportTemplate> template)
		{
			// The ByValue wrapper is passed as the single argument.
			return this.saveOrUpdateTemplateCaller.CreateCall<object>(template); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.StiReportTemplate]
		}

		public IServiceMethodCall<StiReportTemplate> TryGetStiReportTemplate(StiReportType reportType)
		{
			// The result is a single StiReportTemplate, not a collection.
			return this.tryGetStiReportTemplateCaller.CreateCall<StiReportTemplate>(reportType); // Brarovo.Management.Bo.ApiDto.StiReportType
		}
		#endregion

		#region Async Methods

		public void DeleteTemplate(StiReportTemplate template, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The non-generic CallAsync is used, so resultHandler is a plain Action; it is passed
			// before errorHandler.
			this.deleteTemplateCaller.CallAsync(new object[] { template }, resultHandler, errorHandler); // template [Brarovo.Management.Bo.ApiDto.StiReportTemplate]
		}

		public void SaveOrUpdateTemplate(ByValue<StiReportTemplate> template, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Same plain-Action pattern, with the wrapped template as the only array element.
			this.saveOrUpdateTemplateCaller.CallAsync(new object[] { template }, resultHandler, errorHandler); // template [Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.StiReportTemplate]]
		}

		public void TryGetStiReportTemplate(StiReportType reportType, AsyncErrorHandler errorHandler, Action<StiReportTemplate> resultHandler)
		{
			// The generic CallAsync delivers the StiReportTemplate to resultHandler.
			this.tryGetStiReportTemplateCaller.CallAsync<StiReportTemplate>(new object[] { reportType }, resultHandler, errorHandler); // reportType [Brarovo.Management.Bo.ApiDto.StiReportType]
		}
		#endregion

		#region Async Task Methods

		public Task<object> DeleteTemplate(StiReportTemplate template, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Single-element array; asyncState and the optional timeout are forwarded unchanged.
			return this.deleteTemplateCaller.Call<object>(new object[] { template }, asyncState, requestTimeout); // Brarovo.Management.Bo.ApiDto.StiReportTemplate
		}

		public Task<object> SaveOrUpdateTemplate(ByValue<StiReportTemplate> template, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The wrapped template is the only element of the array.
			return this.saveOrUpdateTemplateCaller.Call<object>(new object[] { template }, asyncState, requestTimeout); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.StiReportTemplate]
		}

		public Task<StiReportTemplate> TryGetStiReportTemplate(StiReportType reportType, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Returns a Task carrying the template for the given report type.
			return this.tryGetStiReportTemplateCaller.Call<StiReportTemplate>(new object[] { reportType }, asyncState, requestTimeout); // Brarovo.Management.Bo.ApiDto.StiReportType
		}
		#endregion
	}
}
