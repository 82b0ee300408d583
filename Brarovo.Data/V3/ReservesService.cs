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
	internal class ReservesService: IReservesService
	{
		#region Fields

		private readonly RemoteMethodCaller getReservesAndDeliveriesCaller;

		#endregion

		#region Construction

		internal ReservesService()
		{
			this.getReservesAndDeliveriesCaller  = new RemoteMethodCaller("ReservesService", "getReservesAndDeliveries");
			this.getReservesAndDeliveriesCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			this.getReservesAndDeliveriesCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			this.getReservesAndDeliveriesCaller.AddArg("departments", typeof(System.Collections.Generic.List<DepartmentEntity>));
		}

		#endregion

		#region Interface methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public IServiceMethodCall<System.Collections.Generic.ICollection<ReserveDeliveryDto>> GetReservesAndDeliveries(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments)
		{
			return this.getReservesAndDeliveriesCaller.CreateCall<System.Collections.Generic.ICollection<ReserveDeliveryDto>>(dateFrom, dateTo, departments);
		}

		#endregion

		#region Async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public void GetReservesAndDeliveries(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<ReserveDeliveryDto>> resultHandler)
		{
			this.getReservesAndDeliveriesCaller.CallAsync<System.Collections.Generic.ICollection<ReserveDeliveryDto>>(new System.Object[]{dateFrom, dateTo, departments}, resultHandler, errorHandler);
		}

		#endregion

		#region Task-based async methods

		[System.CodeDom.Compiler.GeneratedCodeAttribute("IdlToCSharpTranslator", "1.0.0.0")]
		public Task<System.Collections.Generic.ICollection<ReserveDeliveryDto>> GetReservesAndDeliveries(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, Object asyncState, TimeSpan? requestTimeout=null)
		{
			return this.getReservesAndDeliveriesCaller.Call<System.Collections.Generic.ICollection<ReserveDeliveryDto>>(new System.Object[]{dateFrom, dateTo, departments}, asyncState, requestTimeout);
		}

		#endregion
	}
}
#pragma warning restore 1591
