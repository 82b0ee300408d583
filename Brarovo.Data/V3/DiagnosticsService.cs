// ReSharper disable RedundantUsingDirective
using System;
using System.Collections.Generic;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.Serialization;
using Brarovo.Framework.Common.Types;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.RemoteServices;

namespace Brarovo.Data.V3
{
	/// <summary>
	/// Implements IDiagnosticsService by forwarding each overload to one shared RemoteMethodCaller
	/// for the DiagnosticsService getSystemDiagnostics method.
	/// </summary>
	internal class DiagnosticsService : IDiagnosticsService
	{
		private readonly RemoteMethodCaller getSystemDiagnosticsCaller;

		internal DiagnosticsService()
		{
			getSystemDiagnosticsCaller = new RemoteMethodCaller("DiagnosticsService", "getSystemDiagnostics");
			// Arguments are registered in the order the overloads below fill their object arrays,
			// so adding or reordering a parameter means changing both places together.
			getSystemDiagnosticsCaller.AddArg("checkSoldModifiers", typeof(bool));
			getSystemDiagnosticsCaller.AddArg("attendanceDateFrom", typeof(DateTime?));
			getSystemDiagnosticsCaller.AddArg("stores", typeof(ICollection<Store>));
		}

		public IServiceMethodCall<SystemDiagnosticsResult> GetSystemDiagnostics(bool checkSoldModifiers, DateTime? attendanceDateFrom, ICollection<Store> stores)
		{
			// Hands the three values to CreateCall and returns the resulting call object, unlike
			// the other two overloads, which go through CallAsync or Call.
			return getSystemDiagnosticsCaller.CreateCall<SystemDiagnosticsResult>(new object[]{checkSoldModifiers,attendanceDateFrom,stores});
		}

		public void GetSystemDiagnostics(bool checkSoldModifiers, DateTime? attendanceDateFrom, ICollection<Store> stores, AsyncErrorHandler errorHandler, Action<SystemDiagnosticsResult> resultHandler)
		{
			// CallAsync takes the result handler before the error handler, the reverse of this
			// method's parameter order.
			getSystemDiagnosticsCaller.CallAsync<SystemDiagnosticsResult>(new object[]{checkSoldModifiers,attendanceDateFrom,stores}, resultHandler, errorHandler);
		}

		public Task<SystemDiagnosticsResult> GetSystemDiagnostics(bool checkSoldModifiers, DateTime? attendanceDateFrom, ICollection<Store> stores, object asyncState, TimeSpan? requestTimeout = null)
		{
			// asyncState and requestTimeout go to Call unchanged, so a null timeout is passed on
			// as null.
			return getSystemDiagnosticsCaller.Call<SystemDiagnosticsResult>(new object[]{checkSoldModifiers,attendanceDateFrom,stores}, asyncState, requestTimeout);
		}
	}
}
