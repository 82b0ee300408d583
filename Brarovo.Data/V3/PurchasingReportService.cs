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
	internal class PurchasingReportService: IPurchasingReportService
	{
		#region Fields

		private readonly RemoteMethodCaller buildReportCaller;

		#endregion

		#region Construction

		internal PurchasingReportService()
		{
			this.buildReportCaller  = new RemoteMethodCaller("PurchasingReportService", "buildReport");
			this.buildReportCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			this.buildReportCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			this.buildReportCaller.AddArg("suppliers", typeof(System.Collections.Generic.HashSet<User>));
			this.buildReportCaller.AddArg("stores", typeof(System.Collections.Generic.HashSet<Store>));
		}

		#endregion

		#region Interface methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.ICollection<PurchasingReportRecord>> BuildReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<User> suppliers, System.Collections.Generic.HashSet<Store> stores)
		{
			return this.buildReportCaller.CreateCall<System.Collections.Generic.ICollection<PurchasingReportRecord>>(dateFrom, dateTo, suppliers, stores);
		}

		#endregion

		#region Async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void BuildReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<User> suppliers, System.Collections.Generic.HashSet<Store> stores, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PurchasingReportRecord>> resultHandler)
		{
			this.buildReportCaller.CallAsync<System.Collections.Generic.ICollection<PurchasingReportRecord>>(new System.Object[]{dateFrom, dateTo, suppliers, stores}, resultHandler, errorHandler);
		}

		#endregion

		#region Task-based async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.ICollection<PurchasingReportRecord>> BuildReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<User> suppliers, System.Collections.Generic.HashSet<Store> stores, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.buildReportCaller.Call<System.Collections.Generic.ICollection<PurchasingReportRecord>>(new System.Object[]{dateFrom, dateTo, suppliers, stores}, asyncState, requestTimeout);
		}

		#endregion
	}
}
#pragma warning restore 1591
