/*
 * Holds a read-only snapshot of the cafe session open and close settings for the cash server,
 * built from the persisted Brarovo.Data.CafeSessionSettings. The public constructor copies each
 * setup object and flag straight across. It resolves the pay-in type into its server entity
 * through the deserialization context, and derives one extra flag from the personal sessions
 * verification setup. Every field is readonly and is assigned only in that constructor, so the
 * fields of an instance never change afterwards. New source settings therefore need a new
 * instance.
 */
using Brarovo.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using CafeSessionSettingsServices = Brarovo.CashServer.Services.Data.ICafeSessionSettings;

namespace Brarovo.CashServer.Data {
	public sealed class CafeSessionSettings : CafeSessionSettingsServices {
		private readonly CafeSessionCloseOpenOrdersSetup openOrdersSetup;
		private readonly CafeSessionClosePersonalSessionsVerificationSetup personalSessionsVerificationSetup;
		private readonly CafeSessionCloseRecalculationSetup recalculationSetup;
		private readonly CafeSessionCloseEncashmentSetup encashmentSetup;
		private readonly CafeSessionCloseShutdownSetup shutdownSetup;
		private readonly CafeSessionClosePromisedDeliveryTimeSetup promisedDeliveryTimeSetup;
		private readonly bool disableCloseCafeSessionWithPrepaidFiscalDeliveries;
		private readonly bool disableCloseCafeSessionWithDebt;
		private readonly bool confirmXReportPermission;
		private readonly bool confirmEmployeeAttendancesOnSessionOpening;
		private readonly CafeSessionCanDeleteOrdersOutOfSessionSetup canDeleteOrdersOutOfSession;
		private readonly CafeSessionOpenOnAuthSetup openOnAuth;
		private readonly CafeSessionOpenPayInSetup payInOnSessionOpen;
		private readonly CashServer.Services.Data.IPayInOutType payInOnSessionOpenType;
		private readonly bool confirmEmployeeAttendancesOnSessionClosing;

		public CafeSessionCloseOpenOrdersSetup OpenOrdersSetup {
			get { return openOrdersSetup; }
		}

		public CafeSessionClosePersonalSessionsVerificationSetup PersonalSessionsVerificationSetup {
			get { return personalSessionsVerificationSetup; }
		}

		public CafeSessionCloseRecalculationSetup RecalculationSetup {
			get { return recalculationSetup; }
		}

		public CafeSessionCloseEncashmentSetup EncashmentSetup {
			get { return encashmentSetup; }
		}

		public CafeSessionCloseShutdownSetup ShutdownSetup {
			get { return shutdownSetup; }
		}

		public CafeSessionClosePromisedDeliveryTimeSetup PromisedDeliveryTimeSetup {
			get { return promisedDeliveryTimeSetup; }
		}

		public bool DisableCloseCafeSessionWithPrepaidFiscalDeliveries {
			get { return disableCloseCafeSessionWithPrepaidFiscalDeliveries; }
		}

		public bool DisableCloseCafeSessionWithDebt {
			get { return disableCloseCafeSessionWithDebt; }
		}

		public bool ConfirmXReportPermission {
			get { return confirmXReportPermission; }
		}

		public bool ConfirmEmployeeAttendancesOnSessionOpening {
			get { return confirmEmployeeAttendancesOnSessionOpening; }
		}

		public CafeSessionCanDeleteOrdersOutOfSessionSetup CanDeleteOrdersOutOfSession {
			get { return canDeleteOrdersOutOfSession; }
		}

		public CafeSessionOpenOnAuthSetup OpenOnAuth {
			get { return openOnAuth; }
		}

		public CafeSessionOpenPayInSetup PayInOnSessionOpen {
			get { return payInOnSessionOpen; }
		}

		public CashServer.Services.Data.IPayInOutType PayInOnSessionOpenType{
			get { return payInOnSessionOpenType; } 
		}

		public bool ConfirmEmployeeAttendancesOnSessionClosing {
			get { return confirmEmployeeAttendancesOnSessionClosing; }
		}

		/// <summary>
		/// Leaves every field at its default: null for the setup objects and the pay-in type, false
		/// for each flag.
		/// </summary>
		private CafeSessionSettings() { }

		public CafeSessionSettings(Brarovo.Data.CafeSessionSettings settings, IDeserializationContext cache) {
			openOrdersSetup = settings.OpenOrdersSetup;
			personalSessionsVerificationSetup = settings.PersonalSessionsVerificationSetup;
			recalculationSetup = settings.RecalculationSetup;
			encashmentSetup = settings.EncashmentSetup;
			shutdownSetup = settings.ShutdownSetup;
			promisedDeliveryTimeSetup = settings.PromisedDeliveryTimeSetup;
			disableCloseCafeSessionWithPrepaidFiscalDeliveries = settings.DisableCloseCafeSessionWithPrepaidFiscalDeliveries;
			disableCloseCafeSessionWithDebt = settings.DisableCloseCafeSessionWithDebt;
			confirmXReportPermission = settings.ConfirmXReportPermission;
			confirmEmployeeAttendancesOnSessionOpening = settings.ConfirmEmployeeAttendancesOnSessionOpening;
			canDeleteOrdersOutOfSession = settings.CanDeleteOrdersOutOfSession;
			openOnAuth = settings.OpenOnAuth;
			payInOnSessionOpen = settings.PayInOnSessionOpen;
			// The pay-in type is the only member not copied as is. It goes through the context to
			// get the cash server's own entity for the source reference, so the property exposes a
			// server-side IPayInOutType rather than the persisted one.
			payInOnSessionOpenType = cache.GetServerEntityForIfNotNull<PayInOutType, Brarovo.Data.PayInOutType>(settings.PayInOnSessionOpenType);
			// This flag has no source flag of its own and is derived instead. It is true only when
			// the verification setup is the very EMPLOYEE_ATTENDANCES instance, because
			// ReferenceEquals compares identity. Any other setup, null, or a distinct object with
			// equal content gives false.
			confirmEmployeeAttendancesOnSessionClosing = ReferenceEquals(settings.PersonalSessionsVerificationSetup,
				CafeSessionClosePersonalSessionsVerificationSetup.EMPLOYEE_ATTENDANCES);
		}
	}
}
