#pragma warning disable 1591
using Brarovo.Framework;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;
using Brarovo.Framework.Data.Cache;
using Brarovo.Framework.Services.PrintServices;
using System.Threading.Tasks;
using Brarovo.Data;
using Brarovo.Data.V3;
using System.ServiceModel;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
	internal class OlapReportService: IOlapReportService
	{
		#region Fields

		private readonly RemoteMethodCaller actualUniqueValuesCaller;
		private readonly RemoteMethodCaller buildReportCaller;
		private readonly RemoteMethodCaller buildReportLocalizedCaller;
		private readonly RemoteMethodCaller buildReportsCaller;
		private readonly RemoteMethodCaller getAvailableColumnsCaller;
		private readonly RemoteMethodCaller saveOrUpdateOlapReportPresetCaller;
		private readonly RemoteMethodCaller uniqueValuesCaller;

		#endregion

		#region Construction

		internal OlapReportService()
		{
			this.actualUniqueValuesCaller  = new RemoteMethodCaller("OlapReportService", "actualUniqueValues");
			this.actualUniqueValuesCaller.AddArg("olapReportType", typeof(OlapReports));
			this.actualUniqueValuesCaller.AddArg("fields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.actualUniqueValuesCaller.AddArg("filters", typeof(System.Collections.Generic.Dictionary<System.String, FilterCriteria>));
			this.buildReportCaller  = new RemoteMethodCaller("OlapReportService", "buildReport");
			this.buildReportCaller.AddArg("olapReportType", typeof(OlapReports));
			this.buildReportCaller.AddArg("buildSummary", typeof(System.Nullable<System.Boolean>));
			this.buildReportCaller.AddArg("groupByRowFields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.buildReportCaller.AddArg("groupByColFields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.buildReportCaller.AddArg("aggregateFields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.buildReportCaller.AddArg("filters", typeof(System.Collections.Generic.Dictionary<System.String, FilterCriteria>));
			this.buildReportLocalizedCaller  = new RemoteMethodCaller("OlapReportService", "buildReportLocalized");
			this.buildReportLocalizedCaller.AddArg("olapReportType", typeof(OlapReports));
			this.buildReportLocalizedCaller.AddArg("buildSummary", typeof(System.Nullable<System.Boolean>));
			this.buildReportLocalizedCaller.AddArg("groupByRowFields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.buildReportLocalizedCaller.AddArg("groupByColFields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.buildReportLocalizedCaller.AddArg("aggregateFields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.buildReportLocalizedCaller.AddArg("filters", typeof(System.Collections.Generic.Dictionary<System.String, FilterCriteria>));
			this.buildReportsCaller  = new RemoteMethodCaller("OlapReportService", "buildReports");
			this.buildReportsCaller.AddArg("reportsSettings", typeof(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<OlapReportSetting>>));
			this.buildReportsCaller.AddArg("buildSummary", typeof(System.Nullable<System.Boolean>));
			this.getAvailableColumnsCaller  = new RemoteMethodCaller("OlapReportService", "getAvailableColumns");
			this.getAvailableColumnsCaller.AddArg("olapReportType", typeof(OlapReports));
			this.saveOrUpdateOlapReportPresetCaller  = new RemoteMethodCaller("OlapReportService", "saveOrUpdateOlapReportPreset");
			this.saveOrUpdateOlapReportPresetCaller.AddArg("preset", typeof(Brarovo.Framework.Data.ByValue<OlapReportSetting>));
			this.uniqueValuesCaller  = new RemoteMethodCaller("OlapReportService", "uniqueValues");
			this.uniqueValuesCaller.AddArg("olapReportType", typeof(OlapReports));
			this.uniqueValuesCaller.AddArg("fields", typeof(System.Collections.Generic.ICollection<System.String>));
			this.uniqueValuesCaller.AddArg("filters", typeof(System.Collections.Generic.Dictionary<System.String, FilterCriteria>));
		}

		#endregion

		#region Interface methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>> ActualUniqueValues(OlapReports olapReportType, System.Collections.Generic.ICollection<System.String> fields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters)
		{
			return this.actualUniqueValuesCaller.CreateCall<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>>(olapReportType, fields, filters);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<Report> BuildReport(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, System.Collections.Generic.ICollection<System.String> groupByRowFields, System.Collections.Generic.ICollection<System.String> groupByColFields, System.Collections.Generic.ICollection<System.String> aggregateFields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters)
		{
			return this.buildReportCaller.CreateCall<Report>(olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<Report> BuildReportLocalized(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, System.Collections.Generic.ICollection<System.String> groupByRowFields, System.Collections.Generic.ICollection<System.String> groupByColFields, System.Collections.Generic.ICollection<System.String> aggregateFields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters)
		{
			return this.buildReportLocalizedCaller.CreateCall<Report>(olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.List<Report>> BuildReports(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<OlapReportSetting>> reportsSettings, System.Nullable<System.Boolean> buildSummary)
		{
			return this.buildReportsCaller.CreateCall<System.Collections.Generic.List<Report>>(reportsSettings, buildSummary);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.Dictionary<System.String,OlapReportColumn>> GetAvailableColumns(OlapReports olapReportType)
		{
			return this.getAvailableColumnsCaller.CreateCall<System.Collections.Generic.Dictionary<System.String,OlapReportColumn>>(olapReportType);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Object> SaveOrUpdateOlapReportPreset(Brarovo.Framework.Data.ByValue<OlapReportSetting> preset)
		{
			return this.saveOrUpdateOlapReportPresetCaller.CreateCall<System.Object>(preset);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>> UniqueValues(OlapReports olapReportType, System.Collections.Generic.ICollection<System.String> fields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters)
		{
			return this.uniqueValuesCaller.CreateCall<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>>(olapReportType, fields, filters);
		}

		#endregion

		#region Async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void ActualUniqueValues(OlapReports olapReportType, System.Collections.Generic.ICollection<System.String> fields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>> resultHandler)
		{
			this.actualUniqueValuesCaller.CallAsync<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>>(new System.Object[]{olapReportType, fields, filters}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void BuildReport(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, System.Collections.Generic.ICollection<System.String> groupByRowFields, System.Collections.Generic.ICollection<System.String> groupByColFields, System.Collections.Generic.ICollection<System.String> aggregateFields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<Report> resultHandler)
		{
			this.buildReportCaller.CallAsync<Report>(new System.Object[]{olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void BuildReportLocalized(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, System.Collections.Generic.ICollection<System.String> groupByRowFields, System.Collections.Generic.ICollection<System.String> groupByColFields, System.Collections.Generic.ICollection<System.String> aggregateFields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<Report> resultHandler)
		{
			this.buildReportLocalizedCaller.CallAsync<Report>(new System.Object[]{olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void BuildReports(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<OlapReportSetting>> reportsSettings, System.Nullable<System.Boolean> buildSummary, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<Report>> resultHandler)
		{
			this.buildReportsCaller.CallAsync<System.Collections.Generic.List<Report>>(new System.Object[]{reportsSettings, buildSummary}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void GetAvailableColumns(OlapReports olapReportType, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.String,OlapReportColumn>> resultHandler)
		{
			this.getAvailableColumnsCaller.CallAsync<System.Collections.Generic.Dictionary<System.String,OlapReportColumn>>(new System.Object[]{olapReportType}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void SaveOrUpdateOlapReportPreset(Brarovo.Framework.Data.ByValue<OlapReportSetting> preset, AsyncErrorHandler errorHandler, System.Action resultHandler)
		{
			this.saveOrUpdateOlapReportPresetCaller.CallAsync(new System.Object[]{preset}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void UniqueValues(OlapReports olapReportType, System.Collections.Generic.ICollection<System.String> fields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>> resultHandler)
		{
			this.uniqueValuesCaller.CallAsync<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>>(new System.Object[]{olapReportType, fields, filters}, resultHandler, errorHandler);
		}

		#endregion

		#region Task-based async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>> ActualUniqueValues(OlapReports olapReportType, System.Collections.Generic.ICollection<System.String> fields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.actualUniqueValuesCaller.Call<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>>(new System.Object[]{olapReportType, fields, filters}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<Report> BuildReport(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, System.Collections.Generic.ICollection<System.String> groupByRowFields, System.Collections.Generic.ICollection<System.String> groupByColFields, System.Collections.Generic.ICollection<System.String> aggregateFields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.buildReportCaller.Call<Report>(new System.Object[]{olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<Report> BuildReportLocalized(OlapReports olapReportType, System.Nullable<System.Boolean> buildSummary, System.Collections.Generic.ICollection<System.String> groupByRowFields, System.Collections.Generic.ICollection<System.String> groupByColFields, System.Collections.Generic.ICollection<System.String> aggregateFields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.buildReportLocalizedCaller.Call<Report>(new System.Object[]{olapReportType, buildSummary, groupByRowFields, groupByColFields, aggregateFields, filters}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.List<Report>> BuildReports(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<OlapReportSetting>> reportsSettings, System.Nullable<System.Boolean> buildSummary, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.buildReportsCaller.Call<System.Collections.Generic.List<Report>>(new System.Object[]{reportsSettings, buildSummary}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.Dictionary<System.String,OlapReportColumn>> GetAvailableColumns(OlapReports olapReportType, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.getAvailableColumnsCaller.Call<System.Collections.Generic.Dictionary<System.String,OlapReportColumn>>(new System.Object[]{olapReportType}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Object> SaveOrUpdateOlapReportPreset(Brarovo.Framework.Data.ByValue<OlapReportSetting> preset, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.saveOrUpdateOlapReportPresetCaller.Call<System.Object>(new System.Object[]{preset}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>> UniqueValues(OlapReports olapReportType, System.Collections.Generic.ICollection<System.String> fields, System.Collections.Generic.Dictionary<System.String,FilterCriteria> filters, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.uniqueValuesCaller.Call<System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.ICollection<System.Object>>>(new System.Object[]{olapReportType, fields, filters}, asyncState, requestTimeout);
		}

		#endregion
	}
}
#pragma warning restore 1591
