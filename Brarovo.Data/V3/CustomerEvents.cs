/*
 * Client side of a single parameterless CustomerEvents operation, fireCustomersListExcelExported,
 * sent through one caller that the constructor builds. The three overloads all pass an empty
 * argument array. They differ only in how completion is reported: a call object, error and result
 * callbacks, or a task with optional state and timeout.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using Brarovo.Common.ServiceModel.Client;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.XmlSerialization;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Data.RelationServices;
    using Brarovo.Framework.Data.SpecialEntities;

    internal class CustomerEvents : ICustomerEvents
    {
        private readonly RemoteMethodCaller fireCustomersListExcelExportedCaller;

        internal CustomerEvents()
        {
            // No AddArg follows; the operation takes no arguments, so every overload passes new
            // object[0].
            this.fireCustomersListExcelExportedCaller = new RemoteMethodCaller("CustomerEvents", "fireCustomersListExcelExported");
        }

        public IServiceMethodCall<object> FireCustomersListExcelExported()
        {
            return this.fireCustomersListExcelExportedCaller.CreateCall<object>(new object[0]);
        }


        public void FireCustomersListExcelExported(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.fireCustomersListExcelExportedCaller.CallAsync(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// requestTimeout is null when omitted and is forwarded to Call together with asyncState.
        /// </summary>
        public Task<object> FireCustomersListExcelExported(object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.fireCustomersListExcelExportedCaller.Call<object>(
                new object[0], 
                asyncState, 
                requestTimeout);
        }
    }
}
