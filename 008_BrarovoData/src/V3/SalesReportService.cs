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
	internal class SalesReportService: ISalesReportService
	{
		#region Fields

		private readonly RemoteMethodCaller getNotSoldItemsByPeriodCaller;
		private readonly RemoteMethodCaller getPeriodSalesByDepartmentsCaller;
		private readonly RemoteMethodCaller getSalesByDocumentIdsCaller;
		private readonly RemoteMethodCaller getSalesBySessionIdsByDepartmentsCaller;

		#endregion

		#region Construction

		internal SalesReportService()
		{
			this.getNotSoldItemsByPeriodCaller  = new RemoteMethodCaller("SalesReportService", "getNotSoldItemsByPeriod");
			this.getNotSoldItemsByPeriodCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			this.getNotSoldItemsByPeriodCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			this.getNotSoldItemsByPeriodCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			this.getPeriodSalesByDepartmentsCaller  = new RemoteMethodCaller("SalesReportService", "getPeriodSalesByDepartments");
			this.getPeriodSalesByDepartmentsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			this.getPeriodSalesByDepartmentsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			this.getPeriodSalesByDepartmentsCaller.AddArg("departments", typeof(System.Collections.Generic.List<DepartmentEntity>));
			this.getPeriodSalesByDepartmentsCaller.AddArg("stores", typeof(System.Collections.Generic.List<Store>));
			this.getPeriodSalesByDepartmentsCaller.AddArg("documentTypes", typeof(System.Collections.Generic.List<DocumentType>));
			this.getPeriodSalesByDepartmentsCaller.AddArg("includeModifiers", typeof(System.Boolean));
			this.getPeriodSalesByDepartmentsCaller.AddArg("groupByDay", typeof(System.Boolean));
			this.getSalesByDocumentIdsCaller  = new RemoteMethodCaller("SalesReportService", "getSalesByDocumentIds");
			this.getSalesByDocumentIdsCaller.AddArg("ids", typeof(System.Collections.Generic.List<Guid>));
			this.getSalesBySessionIdsByDepartmentsCaller  = new RemoteMethodCaller("SalesReportService", "getSalesBySessionIdsByDepartments");
			this.getSalesBySessionIdsByDepartmentsCaller.AddArg("sessionIds", typeof(System.Collections.Generic.ICollection<Guid>));
			this.getSalesBySessionIdsByDepartmentsCaller.AddArg("departments", typeof(System.Collections.Generic.List<DepartmentEntity>));
			this.getSalesBySessionIdsByDepartmentsCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			this.getSalesBySessionIdsByDepartmentsCaller.AddArg("documentTypes", typeof(System.Collections.Generic.List<DocumentType>));
		}

		#endregion

		#region Interface methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.List<NotSoldItemRecord>> GetNotSoldItemsByPeriod(System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo)
		{
			return this.getNotSoldItemsByPeriodCaller.CreateCall<System.Collections.Generic.List<NotSoldItemRecord>>(departments, dateFrom, dateTo);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.List<DishSale>> GetPeriodSalesByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.List<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, System.Boolean includeModifiers, System.Boolean groupByDay)
		{
			return this.getPeriodSalesByDepartmentsCaller.CreateCall<System.Collections.Generic.List<DishSale>>(dateFrom, dateTo, departments, stores, documentTypes, includeModifiers, groupByDay);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.List<DishSale>> GetSalesByDocumentIds(System.Collections.Generic.List<Guid> ids)
		{
			return this.getSalesByDocumentIdsCaller.CreateCall<System.Collections.Generic.List<DishSale>>(ids);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.List<DishSale>> GetSalesBySessionIdsByDepartments(System.Collections.Generic.ICollection<Guid> sessionIds, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes)
		{
			return this.getSalesBySessionIdsByDepartmentsCaller.CreateCall<System.Collections.Generic.List<DishSale>>(sessionIds, departments, stores, documentTypes);
		}

		#endregion

		#region Async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void GetNotSoldItemsByPeriod(System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<NotSoldItemRecord>> resultHandler)
		{
			this.getNotSoldItemsByPeriodCaller.CallAsync<System.Collections.Generic.List<NotSoldItemRecord>>(new System.Object[]{departments, dateFrom, dateTo}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void GetPeriodSalesByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.List<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, System.Boolean includeModifiers, System.Boolean groupByDay, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<DishSale>> resultHandler)
		{
			this.getPeriodSalesByDepartmentsCaller.CallAsync<System.Collections.Generic.List<DishSale>>(new System.Object[]{dateFrom, dateTo, departments, stores, documentTypes, includeModifiers, groupByDay}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void GetSalesByDocumentIds(System.Collections.Generic.List<Guid> ids, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<DishSale>> resultHandler)
		{
			this.getSalesByDocumentIdsCaller.CallAsync<System.Collections.Generic.List<DishSale>>(new System.Object[]{ids}, resultHandler, errorHandler);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void GetSalesBySessionIdsByDepartments(System.Collections.Generic.ICollection<Guid> sessionIds, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<DishSale>> resultHandler)
		{
			this.getSalesBySessionIdsByDepartmentsCaller.CallAsync<System.Collections.Generic.List<DishSale>>(new System.Object[]{sessionIds, departments, stores, documentTypes}, resultHandler, errorHandler);
		}

		#endregion

		#region Task-based async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.List<NotSoldItemRecord>> GetNotSoldItemsByPeriod(System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.getNotSoldItemsByPeriodCaller.Call<System.Collections.Generic.List<NotSoldItemRecord>>(new System.Object[]{departments, dateFrom, dateTo}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.List<DishSale>> GetPeriodSalesByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.List<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, System.Boolean includeModifiers, System.Boolean groupByDay, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.getPeriodSalesByDepartmentsCaller.Call<System.Collections.Generic.List<DishSale>>(new System.Object[]{dateFrom, dateTo, departments, stores, documentTypes, includeModifiers, groupByDay}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.List<DishSale>> GetSalesByDocumentIds(System.Collections.Generic.List<Guid> ids, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.getSalesByDocumentIdsCaller.Call<System.Collections.Generic.List<DishSale>>(new System.Object[]{ids}, asyncState, requestTimeout);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.List<DishSale>> GetSalesBySessionIdsByDepartments(System.Collections.Generic.ICollection<Guid> sessionIds, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.getSalesBySessionIdsByDepartmentsCaller.Call<System.Collections.Generic.List<DishSale>>(new System.Object[]{sessionIds, departments, stores, documentTypes}, asyncState, requestTimeout);
		}

		#endregion
	}
}
#pragma warning restore 1591
