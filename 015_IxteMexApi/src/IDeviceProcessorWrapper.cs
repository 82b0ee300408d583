/*
 * Defines two internal contracts over the V6 device API. The first is a creator that reports a
 * code name and default settings and builds a processor for a given device id and settings. The
 * second is the processor it builds. That processor puts cheques, reports, pay-in and pay-out,
 * drawer, customer display, corrections, direct I/O, a scale weight reading, device info and the
 * Start, Stop, Setup and RemoveDevice calls behind one type, with results and settings typed by
 * the V6 aliases.
 */
extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Results;
using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
using AgentDeviceInfo = IxteMexApiV6::IxteMex.Api.Data.Device.Results.DeviceInfo;
using AgentDocument = IxteMexApiV6::IxteMex.Api.Data.Device.Results.DirectIoResult;
using ExternalDeviceSettings = IxteMexApiV6::IxteMex.Api.Data.Device.Settings.DeviceSettings;

namespace IxteMex.Api {
    internal interface IDeviceProcessorCreatorWrapper {
        string CodeName { get; }
        ExternalDeviceSettings DefaultDeviceSettings { get; }
        /// <summary>
        /// An implementation may return a new wrapper on each call, and the V6 creator does so
        /// around whatever its inner creator builds.
        /// </summary>
        IDeviceProcessorWrapper CreateDeviceProcessor(Guid deviceId, ExternalDeviceSettings deviceSettings);
    }

    internal interface IDeviceProcessorWrapper {
        DeviceType DeviceType { get; }
        CashRegisterResult DoCheque(ChequeTask chequeTask);
        CashRegisterResult GetCashRegisterData();
        CashRegisterResult DoZReport(bool printEklzReport);
        CashRegisterStatus GetCashRegisterStatus(ICollection<CashRegisterStatusField> statusFields);
        CashRegisterResult DoXReport();
        void PrintText(string text, Guid cashierId, string cashierName);
        void DoOpenSession();
        /// <summary>
        /// The cashier id comes before the sum here, and the V6 wrapper reorders the two for its
        /// processor.
        /// </summary>
        CashRegisterResult DoPayIn(Guid cashierId, decimal sum);
        CashRegisterResult DoPayOut(Guid cashierId, decimal sum);
        void OpenDrawer();
        bool IsDrawerOpened();
        void CustomerDisplayIdle(TimeSpan timeToIdle);
        void CustomerDisplayText(CustomerDisplayTextTask task);
        CashRegisterResult DoBillCheque(BillTask billTask);
        AgentDocument DirectIo(CommandExecute execute);
        QueryInfoResult GetQueryInfo();
        void DoCorrection(CorrectionTask task);
        CashRegisterDriverParameters GetCashRegisterDriverParameters();
        ScaleWeightResult MeasureWeigth();
        AgentDeviceInfo GetAgentDeviceInfo();
        void Start();
        void Stop();
        void Setup(ExternalDeviceSettings settings);
        void RemoveDevice();
    }
}
