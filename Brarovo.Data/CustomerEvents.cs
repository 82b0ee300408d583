/*
 * Sends the parameterless "fireCustomersListExcelExported" call to the "CustomerEvents" remote
 * service. Its caller registers no arguments, so all three overloads pass an empty array, and the
 * result is typed as object.
 */
using System;
using System.Threading.Tasks;
using Brarovo;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using NodaTime;
using System.Reactive;

namespace Brarovo.Data
{
	internal class CustomerEvents: ICustomerEvents
	{
		[NotNull] private readonly RemoteMethodCaller fireCustomersListExcelExportedCaller;

		internal CustomerEvents()
		{
			fireCustomersListExcelExportedCaller = new RemoteMethodCaller("CustomerEvents", "fireCustomersListExcelExported");
		}

		public IServiceMethodCall<object> FireCustomersListExcelExported()
		{
			return fireCustomersListExcelExportedCaller.CreateCall<object>(new object[0]);
		}

		public void FireCustomersListExcelExported(AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The argument array is empty; only the handlers differ from the other two forms, and
			// resultHandler is passed before errorHandler.
			fireCustomersListExcelExportedCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public Task<object> FireCustomersListExcelExported(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return fireCustomersListExcelExportedCaller.Call<object>(new object[0], asyncState, requestTimeout);
		}
	}
}
