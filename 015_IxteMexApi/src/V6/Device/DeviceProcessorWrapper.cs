/*
 * Adapts one V6 external device processor to the internal processor contract by forwarding each
 * call. Device type, info, name and the lifecycle calls go to the processor as it is. The
 * cash-register calls cast it to IExternalCashRegisterProcessor on every call, and the weight call
 * casts it to IExternalScaleProcessor. Calling a method meant for another device kind therefore
 * ends in InvalidCastException rather than a result. The processor and the licensable operations
 * are set once at construction and never replaced.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using IxteMex.Api.Licensing;
using IxteMex.Api.V6.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Results;
using IxteMexApiV6::IxteMex.Api.V6.Data.Device.Settings;
using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;

namespace IxteMex.Api.V6.Device {
    internal sealed class DeviceProcessorWrapper : IDeviceProcessorWrapper {
        private readonly IExternalDeviceProcessor deviceProcessor;
        private readonly LicensableOperations allowedOperations;

        public DeviceProcessorWrapper(IExternalDeviceProcessor deviceProcessor, LicensableOperations allowedOperations) {
            this.deviceProcessor = deviceProcessor;
            this.allowedOperations = allowedOperations;
        }

        public DeviceType DeviceType { get { return deviceProcessor.DeviceType; } }

        /// <summary>
        /// This only works when the processor is a scale; any other kind fails at the cast with
        /// InvalidCastException.
        /// </summary>
        public ScaleWeightResult MeasureWeigth() {
            return ((IExternalScaleProcessor) deviceProcessor).MeasureWeigth();
        }

        public AgentDeviceInfo GetAgentDeviceInfo() {
            return deviceProcessor.GetAgentDeviceInfo();
        }

        /// <summary>
        /// Start, Stop, Setup and RemoveDevice need no cast, since the base processor interface
        /// already has them.
        /// </summary>
        public void Start() {
            deviceProcessor.Start();
        }

        public void Stop() {
            deviceProcessor.Stop();
        }

        public void Setup(ExternalDeviceSettings settings) {
            deviceProcessor.Setup(settings);
        }

        public void RemoveDevice() {
            deviceProcessor.RemoveDevice();
        }

        public CashRegisterResult DoCheque(ChequeTask chequeTask) {
            // This is the only argument check in the class: a null cheque throws
            // ArgumentNullException before any device call, while the other tasks reach the
            // processor as given.
            if (chequeTask == null) throw new ArgumentNullException("chequeTask");

            return ((IExternalCashRegisterProcessor) deviceProcessor).DoCheque(chequeTask);
        }

        public CashRegisterResult GetCashRegisterData() {
            return ((IExternalCashRegisterProcessor) deviceProcessor).GetCashRegisterData();
        }

        public CashRegisterResult DoZReport(bool printEklzReport) {
            return ((IExternalCashRegisterProcessor) deviceProcessor).DoZReport(printEklzReport);
        }

        public CashRegisterStatus GetCashRegisterStatus(ICollection<CashRegisterStatusField> statusFields) {
            // The collection of requested fields is passed on unchanged, with no null or empty
            // check here.
            return ((IExternalCashRegisterProcessor) deviceProcessor).GetCashRegisterStatus(statusFields);
        }

        public CashRegisterResult DoXReport() {
            return ((IExternalCashRegisterProcessor) deviceProcessor).DoXReport();
        }

        public void PrintText(string text, Guid cashierId, string cashierName) {
            ((IExternalCashRegisterProcessor) deviceProcessor).PrintText(text, cashierId, cashierName);
        }

        public void DoOpenSession() {
            ((IExternalCashRegisterProcessor) deviceProcessor).DoOpenSession();
        }

        public CashRegisterResult DoPayIn(Guid cashierId, decimal sum) {
            // The processor takes the sum first and the cashier second, so the arguments are
            // reordered; for example, DoPayIn(cashier, 500m) becomes DoPayIn(500m, cashier).
            return ((IExternalCashRegisterProcessor) deviceProcessor).DoPayIn(sum, cashierId);
        }

        public CashRegisterResult DoPayOut(Guid cashierId, decimal sum) {
            // The same reordering as DoPayIn applies: sum first, then cashier id.
            return ((IExternalCashRegisterProcessor) deviceProcessor).DoPayOut(sum, cashierId);
        }

        public void OpenDrawer() {
            ((IExternalCashRegisterProcessor) deviceProcessor).OpenDrawer();
        }

        public bool IsDrawerOpened() {
            // The drawer state comes straight from the processor, since this class keeps no state
            // about it.
            return ((IExternalCashRegisterProcessor) deviceProcessor).IsDrawerOpened();
        }

        public void CustomerDisplayIdle(TimeSpan timeToIdle) {
            ((IExternalCashRegisterProcessor) deviceProcessor).CustomerDisplayIdle(timeToIdle);
        }

        public void CustomerDisplayText(CustomerDisplayTextTask task) {
            ((IExternalCashRegisterProcessor) deviceProcessor).CustomerDisplayText(task);
        }

        public CashRegisterResult DoBillCheque(BillTask billTask) {
            return ((IExternalCashRegisterProcessor) deviceProcessor).DoBillCheque(billTask);
        }

        public QueryInfoResult GetQueryInfo() {
            return ((IExternalCashRegisterProcessor) deviceProcessor).GetQueryInfo();
        }

        public void DoCorrection(CorrectionTask task) {
            ((IExternalCashRegisterProcessor) deviceProcessor).DoCorrection(task);
        }

        public AgentDocument DirectIo(CommandExecute execute) {
            return ((IExternalCashRegisterProcessor) deviceProcessor).DirectIo(execute);
        }

        public CashRegisterDriverParameters GetCashRegisterDriverParameters() {
            return ((IExternalCashRegisterProcessor) deviceProcessor).GetCashRegisterDriverParameters();
        }

        public override string ToString() {
            // Returns the processor's DeviceName, so the wrapper prints as the device it wraps
            // rather than as its type name.
            return deviceProcessor.DeviceName;
        }
    }
}
