/*
 * Exposes two remote accounting reports, a balance report and a profit-and-loss report, as
 * client-side calls. The constructor builds one RemoteMethodCaller per remote method and registers
 * each argument's name and type in order. Every public method then packs its parameters into an
 * object array in that same order and hands it to the matching caller. Each report is offered in
 * three forms: CreateCall returns an IServiceMethodCall<T>, CallAsync reports through result and
 * error delegates, and Call returns a Task<T> with caller state and an optional timeout. The
 * callers are readonly and set only in the constructor, so all three forms of a report share one
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reactive.Disposables;
using System.Reactive;
using System.Threading.Tasks;
using Brarovo.Data.Diagnostics;
using Brarovo.Data.Meta;
using Brarovo.Framework;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.Data.V3
{
	using RemoteService = System.Func<object, object>;
	using RemoteServiceAsync = System.Func<object, System.Threading.Tasks.Task<object>>;
	using OriginalResultHandler = System.Action<object>;
	using OriginalAsyncCallback = System.Action<object, System.Threading.Tasks.Task<object>>;

	internal class AccountingReportsService : IAccountingReportsService
	{
		/// <summary>
		/// Serves all three SelectBalance overloads. Its four registered arguments sit at positions
		/// 0 to 3: dateAt, department, detalization, detalizationFrom.
		/// </summary>
		private readonly RemoteMethodCaller selectBalanceCaller;
		/// <summary>
		/// Serves all three profit-and-loss overloads, with eleven registered arguments at
		/// positions 0 to 10.
		/// </summary>
		private readonly RemoteMethodCaller selectProfitAndLossByDateDepartmentConceptionCaller;


		internal AccountingReportsService()
		{
			// The two strings name the remote service and method. The AddArg calls that follow fix
			// the position of each value that SelectBalance places in its array. Adding or
			// reordering a parameter therefore means changing this registration and all three
			// object arrays together.
			selectBalanceCaller = new RemoteMethodCaller("AccountingReportsService", "selectBalance");
			selectBalanceCaller.AddArg("dateAt", typeof (DateInfo));
			selectBalanceCaller.AddArg("department", typeof (System.Collections.Generic.ICollection<DepartmentEntity>));
			selectBalanceCaller.AddArg("detalization", typeof (DateDetalization));
			selectBalanceCaller.AddArg("detalizationFrom", typeof (DateInfo));
			// The registration order here, from dateFrom to selection, is the order the
			// eleven-element arrays below must follow. The registered types match the C# parameter
			// types exactly, including HashSet for departments where SelectBalance uses
			// ICollection.
			selectProfitAndLossByDateDepartmentConceptionCaller = new RemoteMethodCaller("AccountingReportsService", "selectProfitAndLossByDateDepartmentConception");
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("dateFrom", typeof (DateInfo));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("dateTo", typeof (DateInfo));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("detalization", typeof (DateDetalization));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("businessDateSettings", typeof (BusinessDateSettings));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("departments", typeof (System.Collections.Generic.HashSet<DepartmentEntity>));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("conceptions", typeof (System.Collections.Generic.ICollection<Conception>));
			// The four bool flags are registered as bool. They arrive boxed, because the argument
			// array's element type is object.
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("spreadNullConception", typeof (bool));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("includeRevenuePercent", typeof (bool));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("includeNullConception", typeof (bool));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("mergeEmptyConceptions", typeof (bool));
			selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("selection", typeof (System.Collections.Generic.List<PnLSelectionType>));

			
		}
		
		public IServiceMethodCall<Brarovo.Data.V3.BalanceReport> SelectBalance(DateInfo dateAt, System.Collections.Generic.ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom)
		{
			
			// Builds the call object with no handlers or timeout. The array holds the four values
			// in registration order, for example detalizationFrom at index 3.
			return selectBalanceCaller.CreateCall<Brarovo.Data.V3.BalanceReport>(new object[] { dateAt, department, detalization, detalizationFrom });
		}

		
		public IServiceMethodCall<Brarovo.Data.V3.ProfitAndLossReport> SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.ICollection<Conception> conceptions, bool spreadNullConception, bool includeRevenuePercent, bool includeNullConception, bool mergeEmptyConceptions, System.Collections.Generic.List<PnLSelectionType> selection)
		{
			
			// Holds the same eleven values as the other two overloads, in registration order. A
			// change to one of these arrays must be mirrored in the other two.
			return selectProfitAndLossByDateDepartmentConceptionCaller.CreateCall<Brarovo.Data.V3.ProfitAndLossReport>(new object[] { dateFrom, dateTo, detalization, businessDateSettings, departments, conceptions, spreadNullConception, includeRevenuePercent, includeNullConception, mergeEmptyConceptions, selection });
		}
		
		public void SelectBalance(DateInfo dateAt, System.Collections.Generic.ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.V3.BalanceReport> resultHandler)
		{
			
			// The result and any error come back through the two delegates rather than a return
			// value. resultHandler is passed to CallAsync before errorHandler, the reverse of this
			// method's parameter order.
			selectBalanceCaller.CallAsync(new object[] { dateAt, department, detalization, detalizationFrom }, resultHandler, errorHandler);
		}
		
		public void SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.ICollection<Conception> conceptions, bool spreadNullConception, bool includeRevenuePercent, bool includeNullConception, bool mergeEmptyConceptions, System.Collections.Generic.List<PnLSelectionType> selection, AsyncErrorHandler errorHandler, System.Action<Brarovo.Data.V3.ProfitAndLossReport> resultHandler)
		{
			
			selectProfitAndLossByDateDepartmentConceptionCaller.CallAsync(new object[] { dateFrom, dateTo, detalization, businessDateSettings, departments, conceptions, spreadNullConception, includeRevenuePercent, includeNullConception, mergeEmptyConceptions, selection }, resultHandler, errorHandler);
		}
		
		public System.Threading.Tasks.Task<Brarovo.Data.V3.BalanceReport> SelectBalance(DateInfo dateAt, System.Collections.Generic.ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// asyncState and requestTimeout are forwarded unchanged. When no timeout is given,
			// null reaches Call.
			return selectBalanceCaller.Call<Brarovo.Data.V3.BalanceReport>(new object[] { dateAt, department, detalization, detalizationFrom }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Brarovo.Data.V3.ProfitAndLossReport> SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.ICollection<Conception> conceptions, bool spreadNullConception, bool includeRevenuePercent, bool includeNullConception, bool mergeEmptyConceptions, System.Collections.Generic.List<PnLSelectionType> selection, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// Returns the Task from Call, typed as ProfitAndLossReport. asyncState and the
			// optional timeout pass through as given.
			return selectProfitAndLossByDateDepartmentConceptionCaller.Call<Brarovo.Data.V3.ProfitAndLossReport>(new object[] { dateFrom, dateTo, detalization, businessDateSettings, departments, conceptions, spreadNullConception, includeRevenuePercent, includeNullConception, mergeEmptyConceptions, selection }, asyncState, requestTimeout);
		}
		
	}
}
