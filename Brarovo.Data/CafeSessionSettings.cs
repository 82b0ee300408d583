/*
 * Groups the settings that govern opening and closing a cafe session: four boolean flags, one
 * chosen value for each option class defined alongside it, and a pay-in type. It is a plain
 * holder: each property reads or writes its field with no check, so nothing stops a null option
 * from being set. The full constructor fills only the ten option fields, leaving the four flags at
 * their initial false, while the parameterless constructor leaves every option null.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CafeSessionSettings")]
    public class CafeSessionSettings
    {
        /// <summary>
        /// Each of the four flags starts false and neither constructor assigns them, so only their
        /// property setters change them.
        /// </summary>
        [HasDefaultValue] private bool   disableCloseCafeSessionWithPrepaidFiscalDeliveries         = false;
        [HasDefaultValue] private bool   disableCloseCafeSessionWithDebt                            = false;
        [HasDefaultValue] private bool   confirmXReportPermission                                   = false;
        [HasDefaultValue] private bool   confirmEmployeeAttendancesOnSessionOpening                 = false;

        /// <summary>
        /// These option fields start null with no fallback, so a reader must handle null unless the
        /// full constructor or a setter filled them.
        /// </summary>
        private CafeSessionCloseOpenOrdersSetup                openOrdersSetup;
        private CafeSessionClosePersonalSessionsVerificationSetup personalSessionsVerificationSetup;
        private CafeSessionCloseRecalculationSetup             recalculationSetup;
        private CafeSessionCloseEncashmentSetup                encashmentSetup;
        private CafeSessionCloseShutdownSetup                  shutdownSetup;
        private CafeSessionClosePromisedDeliveryTimeSetup      promisedDeliveryTimeSetup;
        private CafeSessionCanDeleteOrdersOutOfSessionSetup    canDeleteOrdersOutOfSession;
        private CafeSessionOpenOnAuthSetup                     openOnAuth;
        private CafeSessionOpenPayInSetup                      payInOnSessionOpen;
        private PayInOutType                                   payInOnSessionOpenType;

        /// <summary>
        /// The setter takes any instance or null; since each option class allows only its own
        /// static instances, the stored value is one of those or null.
        /// </summary>
        public CafeSessionCloseOpenOrdersSetup OpenOrdersSetup
        {
            get { return openOrdersSetup; }
            set { openOrdersSetup = value; }
        }
        public CafeSessionClosePersonalSessionsVerificationSetup PersonalSessionsVerificationSetup
        {
            get { return personalSessionsVerificationSetup; }
            set { personalSessionsVerificationSetup = value; }
        }
        public CafeSessionCloseRecalculationSetup RecalculationSetup
        {
            get { return recalculationSetup; }
            set { recalculationSetup = value; }
        }
        public CafeSessionCloseEncashmentSetup EncashmentSetup
        {
            get { return encashmentSetup; }
            set { encashmentSetup = value; }
        }
        public CafeSessionCloseShutdownSetup ShutdownSetup
        {
            get { return shutdownSetup; }
            set { shutdownSetup = value; }
        }
        public CafeSessionClosePromisedDeliveryTimeSetup PromisedDeliveryTimeSetup
        {
            get { return promisedDeliveryTimeSetup; }
            set { promisedDeliveryTimeSetup = value; }
        }
        /// <summary>
        /// Not among the full constructor's parameters; it can only be set through this property
        /// after construction.
        /// </summary>
        public bool DisableCloseCafeSessionWithPrepaidFiscalDeliveries
        {
            get { return disableCloseCafeSessionWithPrepaidFiscalDeliveries; }
            set { disableCloseCafeSessionWithPrepaidFiscalDeliveries = value; }
        }
        public bool DisableCloseCafeSessionWithDebt
        {
            get { return disableCloseCafeSessionWithDebt; }
            set { disableCloseCafeSessionWithDebt = value; }
        }
        public bool ConfirmXReportPermission
        {
            get { return confirmXReportPermission; }
            set { confirmXReportPermission = value; }
        }
        public bool ConfirmEmployeeAttendancesOnSessionOpening
        {
            get { return confirmEmployeeAttendancesOnSessionOpening; }
            set { confirmEmployeeAttendancesOnSessionOpening = value; }
        }
        public CafeSessionCanDeleteOrdersOutOfSessionSetup CanDeleteOrdersOutOfSession
        {
            get { return canDeleteOrdersOutOfSession; }
            set { canDeleteOrdersOutOfSession = value; }
        }
        public CafeSessionOpenOnAuthSetup OpenOnAuth
        {
            get { return openOnAuth; }
            set { openOnAuth = value; }
        }
        public CafeSessionOpenPayInSetup PayInOnSessionOpen
        {
            get { return payInOnSessionOpen; }
            set { payInOnSessionOpen = value; }
        }
        /// <summary>
        /// Stored alongside PayInOnSessionOpen but set independently; nothing here ties the two, so
        /// a type may be set while PayInOnSessionOpen is NONE or null.
        /// </summary>
        public PayInOutType PayInOnSessionOpenType
        {
            get { return payInOnSessionOpenType; }
            set { payInOnSessionOpenType = value; }
        }

        /// <summary>
        /// Leaves every option null and every flag false; callers fill values through the setters.
        /// </summary>
        public CafeSessionSettings()
        {
        }

        /// <summary>
        /// Copies each argument straight into its field with no null check, in the order the fields
        /// are declared; all ten parameter types differ, so passing two non-null options in the
        /// wrong order fails to compile, though null can be passed for any of them.
        /// </summary>
        public CafeSessionSettings(CafeSessionCloseOpenOrdersSetup openOrdersSetup, CafeSessionClosePersonalSessionsVerificationSetup personalSessionsVerificationSetup, CafeSessionCloseRecalculationSetup recalculationSetup, CafeSessionCloseEncashmentSetup encashmentSetup, CafeSessionCloseShutdownSetup shutdownSetup, CafeSessionClosePromisedDeliveryTimeSetup promisedDeliveryTimeSetup, CafeSessionCanDeleteOrdersOutOfSessionSetup canDeleteOrdersOutOfSession, CafeSessionOpenOnAuthSetup openOnAuth, CafeSessionOpenPayInSetup payInOnSessionOpen, PayInOutType payInOnSessionOpenType)
        {
            this.openOrdersSetup = openOrdersSetup;
            this.personalSessionsVerificationSetup = personalSessionsVerificationSetup;
            this.recalculationSetup = recalculationSetup;
            this.encashmentSetup = encashmentSetup;
            this.shutdownSetup = shutdownSetup;
            this.promisedDeliveryTimeSetup = promisedDeliveryTimeSetup;
            this.canDeleteOrdersOutOfSession = canDeleteOrdersOutOfSession;
            this.openOnAuth = openOnAuth;
            this.payInOnSessionOpen = payInOnSessionOpen;
            this.payInOnSessionOpenType = payInOnSessionOpenType;
        }
    }
}
