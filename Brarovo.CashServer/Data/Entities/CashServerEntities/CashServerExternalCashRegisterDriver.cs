/*
 * Exposes an external cash register as a cheque-printer driver. Name, model and description are
 * copied once from the ExternalCashRegisterDriver, while most capabilities are looked up anew on
 * each property read. Each such property passes a selector to ExecuteWithResult, which fetches the
 * ICashRegisterDriverParameters record stored for this device id from the front entities and
 * applies the selector to it. When no record exists, the read logs a warning and falls back to
 * false or 0, so the driver reports no capabilities instead of failing.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using log4net;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    internal sealed class CashServerExternalCashRegisterDriver : ChequePrinterDriver, IRmsCompatible<ExternalCashRegisterDriver>
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<CashServerExternalCashRegisterDriver>();

        /// <summary>
        /// Key used to find this device's parameter record; set only by the second constructor.
        /// </summary>
        private readonly Guid deviceId;
        private readonly string name;
        private readonly string agentModel;
        private readonly string description;

        public CashServerExternalCashRegisterDriver()
        {
        }

        public CashServerExternalCashRegisterDriver(ExternalCashRegisterDriver driver, Guid deviceId)
            : this()
        {
            // Checked before any field is read, so a null driver fails with ArgumentNullException
            // and leaves no partly filled object.
            if (driver == null)
                throw new ArgumentNullException("driver");

            this.deviceId = deviceId;

            description = driver.Description;
            name = driver.Name;
            agentModel = driver.AgentModel;
        }

        #region PrinterDriver
        public override string Name
        {
            get { return name; }
        }

        public override string AgentModel
        {
            get { return agentModel; }
        }

        public override string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Each read of a font width runs a new lookup; 0 is returned when the device has no
        /// parameter record.
        /// </summary>
        public override int Font0Width
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.Font0Width); }
        }

        public override int Font1Width
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.Font1Width); }
        }

        public override int Font2Width
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.Font2Width); }
        }

        public override bool CanPrint
        {
            // Fixed to true, unlike the other capabilities, and does not depend on a parameter
            // record.
            get { return true; }
        }

        public override bool CanUseFontSizes
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.CanUseFontSizes); }
        }

        public override bool CanPrintBarcode
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.CanPrintBarCode); }
        }

        public override bool CanPrintQrCode
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.CanPrintQRCode); }
        }

        public override bool CanPrintLogo
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.CanPrintLogo); }
        }

        public override bool CanPrintImage
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.CanPrintImage); }
        }

        public override bool ZeroCashOnClose
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.ZeroCashOnClose); }
        }

        public override bool IsCancellationSupported
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.IsCancellationSupported); }
        }

        public override bool IsBillTaskSupported
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.IsBillTaskSupported); }
        }

        public override bool NeedToCheckBillNumber
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.NeedToCheckBillNumber); }
        }

        public override bool IsRegisterStatusSupported
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.IsRegisterStatusSupported); }
        }

        public override bool PrintNonFiscalPrepayCheque
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.PrintNonFiscalPrepayCheque); }
        }

        public override bool PrintDetailedChequeWithPrepay
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.PrintDetailedChequeWithPrepay); }
        }

        public override bool IsCustomDuplicateCheckSupported
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.IsCustomDuplicateCheckSupported); }
        }

        public override bool IsBuyChequeSupported
        {
            get { return ExecuteWithResult(driverParameters => driverParameters.IsBuyChequeSupported); }
        }

        /// <summary>
        /// The lambda returns bool, so the bool overload of ExecuteWithResult is picked, as for the
        /// other flags.
        /// </summary>
        public override bool IsMultipleMarkingCodesPerUnitSupported
        {
            get
            {
                return ExecuteWithResult(driverParameters =>
                                            driverParameters.IsMultipleMarkingCodesPerUnitSupported);
            }
        }

        /// <summary>
        /// Does nothing; print parameters come from the stored driver record at read time.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {

        }

        /// <summary>
        /// Queried afresh on every access with nothing cached, so a change to the stored parameters
        /// shows on the next read. SingleOrDefault gives null when nothing matches and throws when
        /// more than one record has this device id.
        /// </summary>
        private ICashRegisterDriverParameters DriverParameters
        {
            get
            {
                return ServiceFactory.Instance.FrontEntities
                    .GetAll<ICashRegisterDriverParameters>(driver => driver.DeviceId == deviceId)
                    .SingleOrDefault();
            }
        }

        private bool ExecuteWithResult(Func<ICashRegisterDriverParameters, bool> action)
        {
            // Read once into a local so the null check and the selector use the same record rather
            // than two separate lookups.
            var driverParameters = DriverParameters;
            if (driverParameters == null)
            {
                Log.WarnFormat("Driver parameters is empty.");
                // Missing parameters turn every flag capability off; for example, CanPrintBarcode
                // is false until a record for this device exists.
                return false;
            }

            return action(driverParameters);
        }

        /// <summary>
        /// Chosen by overload resolution when the selector returns int, as the font widths do; its
        /// fallback is 0 instead of false.
        /// </summary>
        private int ExecuteWithResult(Func<ICashRegisterDriverParameters, int> action)
        {
            var driverParameters = DriverParameters;
            if (driverParameters == null)
            {
                Log.WarnFormat("Driver parameters is empty.");
                return 0;
            }

            return action(driverParameters);
        }

        public ExternalCashRegisterDriver ConvertTo()
        {
            return new ExternalCashRegisterDriver();
        }

        #endregion
    }
}
