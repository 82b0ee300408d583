/*
 * Wraps two remote operations of Export1CService: building a report from a mapping over a date
 * range, and fetching a default mapping. Each operation has its own RemoteMethodCaller set up in
 * the constructor. The report caller registers three arguments and the mapping caller registers
 * none. GetDefaultMapping returns the same ByValue<Export1CMapping> type that BuildExport1CReport
 * accepts, so one result can feed the other, though nothing here requires that order.
 */
using System;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

// ReSharper disable InconsistentNaming
namespace Brarovo.Data.V3
{
    /// <inheritdoc />
    internal class Export1CService : IExport1CService
    {
        private readonly RemoteMethodCaller buildExport1CReportCaller;
        private readonly RemoteMethodCaller getDefaultMappingCaller;

        internal Export1CService()
        {
            buildExport1CReportCaller = new RemoteMethodCaller("Export1CService", "buildExport1CReport");
            // mapping is registered wrapped in ByValue, and the report overloads pass the wrapper
            // itself in the first array slot.
            buildExport1CReportCaller.AddArg("mapping", typeof(ByValue<Export1CMapping>));
            buildExport1CReportCaller.AddArg("from", typeof(DateTime?));
            buildExport1CReportCaller.AddArg("to", typeof(DateTime?));
            // No AddArg calls follow, so every GetDefaultMapping overload sends an empty argument
            // array.
            getDefaultMappingCaller = new RemoteMethodCaller("Export1CService", "getDefaultMapping");
        }

        #region Вызовы методов

        public IServiceMethodCall<Export1CReport> BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to)
        {
            return buildExport1CReportCaller.CreateCall<Export1CReport>(new object[] { mapping, from, to });
        }

        public IServiceMethodCall<ByValue<Export1CMapping>> GetDefaultMapping()
        {
            return getDefaultMappingCaller.CreateCall<ByValue<Export1CMapping>>(new object[] {});
        }

        #endregion

        #region Асинхронные вызовы методов

        /// <summary>
        /// The handlers are handed to CallAsync as result then error, the opposite of this
        /// parameter list.
        /// </summary>
        public void BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to, AsyncErrorHandler errorHandler, Action<Export1CReport> resultHandler)
        {
            buildExport1CReportCaller.CallAsync<Export1CReport>(new object[] { mapping, from, to }, resultHandler, errorHandler);
        }

        public void GetDefaultMapping(AsyncErrorHandler errorHandler, Action<ByValue<Export1CMapping>> resultHandler)
        {
            getDefaultMappingCaller.CallAsync<ByValue<Export1CMapping>>(new object[] {}, resultHandler, errorHandler);
        }

        #endregion

        /// <summary>
        /// Forwards asyncState and requestTimeout; requestTimeout is null when omitted.
        /// </summary>
        public Task<Export1CReport> BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to, object asyncState, TimeSpan? requestTimeout = null)
        {
            return buildExport1CReportCaller.Call<Export1CReport>(new object[] { mapping, from, to }, asyncState, requestTimeout);
        }

        public Task<ByValue<Export1CMapping>> GetDefaultMapping(object asyncState, TimeSpan? requestTimeout = null)
        {
            return getDefaultMappingCaller.Call<ByValue<Export1CMapping>>(new object[] {}, asyncState, requestTimeout);
        }
    }
}
// ReSharper restore InconsistentNaming
