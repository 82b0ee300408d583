/*
 * Wraps five remote front-report operations as client calls whose results are typed only as
 * object: add, delete, undelete, update, and setting a print-on-cafe-session-close flag. The
 * constructor creates one RemoteMethodCaller per operation and registers its single argument. Each
 * public method wraps its one parameter in a one-element object array for that caller. Every
 * operation has three forms: CreateCall yielding IServiceMethodCall<object>, CallAsync with a
 * parameterless result handler and an error handler, and Call returning Task<object> with caller
 * state and an optional timeout.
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

	internal class FrontReportsService : IFrontReportsService
	{
		/// <summary>
		/// One readonly caller per remote operation, assigned only in the constructor and shared by
		/// that operation's three overloads.
		/// </summary>
		private readonly RemoteMethodCaller addFrontReportCaller;
		private readonly RemoteMethodCaller deleteFrontReportCaller;
		private readonly RemoteMethodCaller setPrintOnCafeSessionCloseFlagCaller;
		private readonly RemoteMethodCaller undeleteFrontReportCaller;
		private readonly RemoteMethodCaller updateFrontReportCaller;


		internal FrontReportsService()
		{
			// The add and update callers register their argument as ByValue<FrontReport>, while
			// delete and undelete register a bare FrontReport. The public methods take the same
			// types, so the two groups do not accept each other's argument.
			addFrontReportCaller = new RemoteMethodCaller("FrontReportsService", "addFrontReport");
			addFrontReportCaller.AddArg("frontReport", typeof (Brarovo.Framework.Data.ByValue<FrontReport>));
			deleteFrontReportCaller = new RemoteMethodCaller("FrontReportsService", "deleteFrontReport");
			deleteFrontReportCaller.AddArg("frontReport", typeof (FrontReport));
			setPrintOnCafeSessionCloseFlagCaller = new RemoteMethodCaller("FrontReportsService", "setPrintOnCafeSessionCloseFlag");
			// The whole batch travels as one Dictionary argument that maps each FrontReport to its
			// flag, so one call covers many reports. Because FrontReport is the dictionary key, a
			// report can appear at most once per batch.
			setPrintOnCafeSessionCloseFlagCaller.AddArg("frontReportsWithPrintOnCafeSessionCloseFlags", typeof (System.Collections.Generic.Dictionary<FrontReport, bool>));
			undeleteFrontReportCaller = new RemoteMethodCaller("FrontReportsService", "undeleteFrontReport");
			undeleteFrontReportCaller.AddArg("frontReport", typeof (FrontReport));
			updateFrontReportCaller = new RemoteMethodCaller("FrontReportsService", "updateFrontReport");
			updateFrontReportCaller.AddArg("frontReport", typeof (Brarovo.Framework.Data.ByValue<FrontReport>));

			
		}
		
		public IServiceMethodCall<object> AddFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport)
		{
			
			// The result type is object, the same for every front-report operation. The array has
			// a single element, the wrapped report.
			return addFrontReportCaller.CreateCall<object>(new object[] { frontReport });
		}

		
		public IServiceMethodCall<object> DeleteFrontReport(FrontReport frontReport)
		{
			
			// Takes a bare FrontReport, matching the type registered for deleteFrontReport.
			// undeleteFrontReport uses the same shape.
			return deleteFrontReportCaller.CreateCall<object>(new object[] { frontReport });
		}

		
		public IServiceMethodCall<object> SetPrintOnCafeSessionCloseFlag(System.Collections.Generic.Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags)
		{
			
			return setPrintOnCafeSessionCloseFlagCaller.CreateCall<object>(new object[] { frontReportsWithPrintOnCafeSessionCloseFlags });
		}

		
		public IServiceMethodCall<object> UndeleteFrontReport(FrontReport frontReport)
		{
			
			return undeleteFrontReportCaller.CreateCall<object>(new object[] { frontReport });
		}

		
		public IServiceMethodCall<object> UpdateFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport)
		{
			
			return updateFrontReportCaller.CreateCall<object>(new object[] { frontReport });
		}
		
		/// <summary>
		/// resultHandler is a parameterless System.Action, so success delivers no value. It is
		/// passed to CallAsync ahead of errorHandler.
		/// </summary>
		public void AddFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, AsyncErrorHandler errorHandler, System.Action resultHandler)
		{
			
			addFrontReportCaller.CallAsync(new object[] { frontReport }, resultHandler, errorHandler);
		}
		
		public void DeleteFrontReport(FrontReport frontReport, AsyncErrorHandler errorHandler, System.Action resultHandler)
		{
			
			deleteFrontReportCaller.CallAsync(new object[] { frontReport }, resultHandler, errorHandler);
		}
		
		public void SetPrintOnCafeSessionCloseFlag(System.Collections.Generic.Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags, AsyncErrorHandler errorHandler, System.Action resultHandler)
		{
			
			// The dictionary is forwarded as is, so an empty dictionary still goes to CallAsync as
			// a one-element argument array.
			setPrintOnCafeSessionCloseFlagCaller.CallAsync(new object[] { frontReportsWithPrintOnCafeSessionCloseFlags }, resultHandler, errorHandler);
		}
		
		public void UndeleteFrontReport(FrontReport frontReport, AsyncErrorHandler errorHandler, System.Action resultHandler)
		{
			
			undeleteFrontReportCaller.CallAsync(new object[] { frontReport }, resultHandler, errorHandler);
		}
		
		public void UpdateFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, AsyncErrorHandler errorHandler, System.Action resultHandler)
		{
			
			updateFrontReportCaller.CallAsync(new object[] { frontReport }, resultHandler, errorHandler);
		}
		
		public System.Threading.Tasks.Task<object> AddFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// The Task is typed object, like the other two forms of this operation. asyncState and
			// requestTimeout pass through unchanged, and when no timeout is given, null reaches
			// Call.
			return addFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<object> DeleteFrontReport(FrontReport frontReport, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			return deleteFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<object> SetPrintOnCafeSessionCloseFlag(System.Collections.Generic.Dictionary<FrontReport, bool> frontReportsWithPrintOnCafeSessionCloseFlags, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// All flags in the dictionary go in this single call, in the same one-element array
			// used by the other two forms.
			return setPrintOnCafeSessionCloseFlagCaller.Call<object>(new object[] { frontReportsWithPrintOnCafeSessionCloseFlags }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<object> UndeleteFrontReport(FrontReport frontReport, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			return undeleteFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<object> UpdateFrontReport(Brarovo.Framework.Data.ByValue<FrontReport> frontReport, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// Like AddFrontReport, this takes the ByValue wrapper rather than a bare FrontReport,
			// matching the type registered for updateFrontReport.
			return updateFrontReportCaller.Call<object>(new object[] { frontReport }, asyncState, requestTimeout);
		}
		
	}
}
