/*
 * Builds the lookup data that turns shared message types into local Front types and lists which
 * members move across. RegisterCashServerEntities registers each local type under its exchange
 * name. CastList pairs each shared source type with one local target type. MemberList, keyed by
 * the same source types, gives the member names to carry, each with a flag. The three are linked
 * only by types and plain strings, so adding, renaming or removing a message means editing all of
 * them together. The two tables are filled by static initialisers when the class is first used,
 * while registration happens only when the method is called.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
	
	/// <summary>
	/// Holds the terminal-side half of the message exchange. It registers each local message type
	/// under the name used on the wire. It lists which shared type converts to which local type,
	/// and which members travel with each shared type. All three tables must stay in step. A type
	/// that is in CastList but not registered here would still have its members listed, yet could
	/// not be named on the wire. A MemberList key that no CastList pair uses is never looked up
	/// through this class.
	/// </summary>
	public static class AgentMessagesCastList {
		/// <summary>
		/// Gives every local message type an exchange name built as "Front" plus the type name, for
		/// example ChequeTask becomes "FrontChequeTask". The name is what the peer sees, so
		/// renaming a class without keeping its string changes the wire format. Each string is
		/// unique in this method, and a new entry must keep it that way, or two types would compete
		/// for one name.
		/// </summary>
		public static void RegisterCashServerEntities() {
			// Responses register ahead of tasks only by the order of this list. Nothing in the
			// shown code depends on that order, but keeping it parallel with CastList makes a
			// missing pair easy to spot.
			EntitiesRegistryBase.AddType(typeof (ServerResponse), "FrontServerResponse");
			// AgentMessage and the AgentMsg control messages below carry the same Id, DeviceId and
			// Success members in MemberList, so they convert with one shape.
			EntitiesRegistryBase.AddType(typeof (AgentMessage), "FrontAgentMessage");
			// AgentMsgPause pairs with Brarovo.Data.AgentMsgPause in CastList. Its MemberList
			// entry holds only Id, DeviceId and Success, in that order, with every flag false, so
			// no pause-specific data is listed for conversion.
			EntitiesRegistryBase.AddType(typeof (AgentMsgPause), "FrontAgentMsgPause");
			// AgentMsgResume pairs with the shared AgentMsgResume. Its entry is a separate array
			// that repeats the three base names rather than pointing at the AgentMessage entry, so
			// a member added to one control message has to be written into each entry that should
			// carry it.
			EntitiesRegistryBase.AddType(typeof (AgentMsgResume), "FrontAgentMsgResume");
			// AgentMsgStart has the same three-name entry as Pause, Resume and Stop. A start
			// message that had to carry extra data would need its own name added to the
			// Brarovo.Data.AgentMsgStart entry in MemberList, since nothing is inherited from the
			// AgentTask entry.
			EntitiesRegistryBase.AddType(typeof (AgentMsgStart), "FrontAgentMsgStart");
			// AgentMsgStop is the last of the four control messages. All four, together with
			// AgentMessage and AgentTask, list exactly Id, DeviceId and Success, so their
			// conversions move the same members.
			EntitiesRegistryBase.AddType(typeof (AgentMsgStop), "FrontAgentMsgStop");
			// AgentTask is the base shape that most task entries in MemberList repeat at their
			// tail as Id, DeviceId and Success.
			EntitiesRegistryBase.AddType(typeof (AgentTask), "FrontAgentTask");
			// Of the three response types, ErrorResponse is the only one whose entry lists more
			// than Success: Message comes first, then Success. Its entry has no Id or DeviceId, so
			// those names are not listed for any response.
			EntitiesRegistryBase.AddType(typeof (ErrorResponse), "FrontErrorResponse");
			// QueryInfoTask comes from the shared data library and its entry lists only the base
			// Id, DeviceId and Success, so it carries no query-specific member through this table.
			EntitiesRegistryBase.AddType(typeof (QueryInfoTask), "FrontQueryInfoTask");
			// TimeoutResponse has the same one-name entry as ServerResponse: only Success is
			// listed. Any other data a timeout might hold is not named in MemberList and so is not
			// part of the listed members.
			EntitiesRegistryBase.AddType(typeof (TimeoutResponse), "FrontTimeoutResponse");
			// Weldelix and Pulsar card-terminal tasks listed here come from the shared data
			// library. Most of them also copy TerminalSettings.
			EntitiesRegistryBase.AddType(typeof (WeldelixTask), "FrontWeldelixTask");
			// WeldelixUnlockCardTask lists Card ahead of TerminalSettings and the base three.
			// WeldelixLockCardTask and WeldelixCardInfoTask further down have exactly the same
			// five names, so the three card-state tasks share one shape.
			EntitiesRegistryBase.AddType(typeof (WeldelixUnlockCardTask), "FrontWeldelixUnlockCardTask");
			// WeldelixVoidAuthorizationTask lists CardNumber and AuthId, not Card. The card tasks
			// use two distinct member names, Card and CardNumber, and each entry must use the one
			// the shared type declares, because the strings have no compile-time link to the
			// members.
			EntitiesRegistryBase.AddType(typeof (WeldelixVoidAuthorizationTask), "FrontWeldelixVoidAuthorizationTask");
			// WeldelixVoidTransactionTask lists Card and VoidedTransactionId, then
			// TerminalSettings and the base three. Its transaction member is named differently
			// from the ReturnedTransactionId used by the two return-payment tasks.
			EntitiesRegistryBase.AddType(typeof (WeldelixVoidTransactionTask), "FrontWeldelixVoidTransactionTask");
			// Unlike WeldelixTask, the base PulsarTask entry has no TerminalSettings; it lists
			// only Id, DeviceId and Success. Pulsar tasks that need the settings list
			// TerminalSettings in their own entries.
			EntitiesRegistryBase.AddType(typeof (PulsarTask), "FrontPulsarTask");
			// PulsarTestTask lists TerminalSettings followed by the base three, the same four
			// names as WeldelixTask and WeldelixOpenSessionTask.
			EntitiesRegistryBase.AddType(typeof (PulsarTestTask), "FrontPulsarTestTask");
			// PulsarUploadOperationTask lists OperationData and the base three, with no
			// TerminalSettings and no TransactionId. PulsarAbortOperationTask further down has the
			// same four names.
			EntitiesRegistryBase.AddType(typeof (PulsarUploadOperationTask), "FrontPulsarUploadOperationTask");
			// PulsarVerifySummaryTask lists TransactionId, TerminalSettings and Parameters, in
			// that order, before the base three. It is the only Pulsar entry with Parameters;
			// DirectIoTask is the other entry in the table that lists a Parameters member.
			EntitiesRegistryBase.AddType(typeof (PulsarVerifySummaryTask), "FrontPulsarVerifySummaryTask");
			// PulsarVerifyTask lists TransactionId and TerminalSettings before the base three,
			// which is the summary variant's list without Parameters.
			EntitiesRegistryBase.AddType(typeof (PulsarVerifyTask), "FrontPulsarVerifyTask");
			// PulsarVoidOperationTask lists TransactionId, TerminalSettings and OperationData, so
			// it combines the verify shape with the OperationData member that the upload and abort
			// tasks carry.
			EntitiesRegistryBase.AddType(typeof (PulsarVoidOperationTask), "FrontPulsarVoidOperationTask");
			// Cash drawer, customer display, power device and printer-drawer tasks only move the
			// base Id, DeviceId and Success members, apart from the display timing and text
			// fields.
			EntitiesRegistryBase.AddType(typeof (CashDrawerRegisterTask), "FrontCashDrawerRegisterTask");
			// CheckCashDrawerTask lists only Id, DeviceId and Success, the same as
			// CashDrawerRegisterTask and OpenCashDrawerTask.
			EntitiesRegistryBase.AddType(typeof (CheckCashDrawerTask), "FrontCheckCashDrawerTask");
			// OpenCashDrawerTask is the shared-library drawer task and is paired with a local type
			// of the same name. Its entry holds the base three members only.
			EntitiesRegistryBase.AddType(typeof (OpenCashDrawerTask), "FrontOpenCashDrawerTask");
			// CustomerDisplayTask has only the base three names. The timing and text members
			// belong to the entries of DisplayIdleTask and DisplayTextTask, which are separate
			// shared types, not to this one.
			EntitiesRegistryBase.AddType(typeof (CustomerDisplayTask), "FrontCustomerDisplayTask");
			// DisplayIdleTask lists TimeToIdleMillis and the base three. The AgentTasks-sourced
			// CustomerDisplayIdleTask lists the same TimeToIdleMillis but adds the five cashier
			// and operation names, giving nine names against four here.
			EntitiesRegistryBase.AddType(typeof (DisplayIdleTask), "FrontDisplayIdleTask");
			// DisplayTextTask lists MaxShowTimeMillis, then TopLeft, TopRight, BottomLeft and
			// BottomRight. CustomerDisplayTextTask lists the same five names in a different order,
			// starting with BottomLeft, so the two entries cannot be compared line by line.
			EntitiesRegistryBase.AddType(typeof (DisplayTextTask), "FrontDisplayTextTask");
			// PowerDeviceRegisterTask carries only Id, DeviceId and Success, like the drawer and
			// scale register tasks.
			EntitiesRegistryBase.AddType(typeof (PowerDeviceRegisterTask), "FrontPowerDeviceRegisterTask");
			// SetChannelStateTask lists Channel and State ahead of the base three. They are the
			// only two device-specific names this power-device task has in MemberList.
			EntitiesRegistryBase.AddType(typeof (SetChannelStateTask), "FrontSetChannelStateTask");
			// ExecuteDeviceTestTask lists a single task-specific member, TestKind, followed by the
			// base three.
			EntitiesRegistryBase.AddType(typeof (ExecuteDeviceTestTask), "FrontExecuteDeviceTestTask");
			// PortWriterDriverTask lists ByteStream and WaitForCompletion before the base three;
			// these two names appear in no other entry.
			EntitiesRegistryBase.AddType(typeof (PortWriterDriverTask), "FrontPortWriterDriverTask");
			// PrinterOpenDrawerTask has only the base three names, the same as the shared
			// OpenCashDrawerTask, although each has its own local type and exchange name.
			EntitiesRegistryBase.AddType(typeof (PrinterOpenDrawerTask), "FrontPrinterOpenDrawerTask");
			// CashRegisterTask adds the cashier and operation members (CashierName, CashierId,
			// CashierTaxpayerId, OperationKind, OperationId). Every fiscal task below repeats
			// them.
			EntitiesRegistryBase.AddType(typeof (CashRegisterTask), "FrontCashRegisterTask");
			// Two shared types are both named PrintTextTask, one in the shared data library and
			// one in AgentTasks, and the same is true of XReportTask. The shared-library pair maps
			// onto Extended.PrintTextTask and Extended.XReportTask. Their exchange names keep the
			// "Extended." part so they cannot collide with "FrontPrintTextTask" and
			// "FrontXReportTask" further down. Dropping the qualifier would give two types one
			// name.
			EntitiesRegistryBase.AddType(typeof (Extended.PrintTextTask), "FrontExtended.PrintTextTask");
			// The source of this pair, Brarovo.Data.XReportTask, has an entry of exactly the eight
			// CashRegisterTask names. The AgentTasks.XReportTask entry lists the same eight names
			// in the same order, so the two X report pairs differ by type but not by listed
			// members.
			EntitiesRegistryBase.AddType(typeof (Extended.XReportTask), "FrontExtended.XReportTask");
			// Scale tasks; SendPluTask also moves Items, ResetBuffer and StartUpload.
			EntitiesRegistryBase.AddType(typeof (ScaleRegisterTask), "FrontScaleRegisterTask");
			// SendPluTask has no TerminalSettings; its three scale-specific names come before the
			// base three. ScaleRegisterTask, ClearPluTask and GetWeightTask list only the base
			// three, so this is the only scale entry with task data.
			EntitiesRegistryBase.AddType(typeof (SendPluTask), "FrontSendPluTask");
			// From here the local types pair with AgentTasks types in CastList, except ChequeTask,
			// whose source is the shared-library ChequeTask.
			EntitiesRegistryBase.AddType(typeof (AutosearchDeviceSettingsTask), "FrontAutosearchDeviceSettingsTask");
			// BillTask lists 27 bill names, from CancellingSaleNumber to FiscalTags, then the
			// eight cashier and base names: 35 in all. ChequeTask and Ffd11CorrectionTask end with
			// the same 35 names in the same order. The arrays are not shared, so keeping them
			// identical means editing all three.
			EntitiesRegistryBase.AddType(typeof (BillTask), "FrontBillTask");
			// BuildCashResultTask lists exactly the eight CashRegisterTask names.
			// AutosearchDeviceSettingsTask, OpenDrawerTask, OpenSessionTask and both X report
			// sources have the same eight, so none of them carries a task-specific member.
			EntitiesRegistryBase.AddType(typeof (BuildCashResultTask), "FrontBuildCashResultTask");
			// CheckFfd12MarkingTask adds one name, ChequeSale, ahead of the eight cashier and base
			// names.
			EntitiesRegistryBase.AddType(typeof (CheckFfd12MarkingTask), "FrontCheckFfd12MarkingTask");
			// ChequeTask has the largest member list. Its lowercase entries (additionalPayments,
			// cardPayments, cashPayments, prepaymentIds, prepayItems) are the only ones in this
			// list flagged true. Ffd11CorrectionTask repeats the same set with the same flags.
			EntitiesRegistryBase.AddType(typeof (ChequeTask), "FrontChequeTask");
			// ConfigureDeviceSettingsTask adds Settings ahead of the eight cashier and base names.
			// The name is Settings, not TerminalSettings as in the card-terminal tasks.
			EntitiesRegistryBase.AddType(typeof (ConfigureDeviceSettingsTask), "FrontConfigureDeviceSettingsTask");
			// CustomerDisplayIdleTask lists TimeToIdleMillis and then the eight cashier and base
			// names. It and the shared DisplayIdleTask are distinct types with separate entries,
			// each reached only through its own CastList pair.
			EntitiesRegistryBase.AddType(typeof (CustomerDisplayIdleTask), "FrontCustomerDisplayIdleTask");
			// CustomerDisplayTextTask lists BottomLeft, BottomRight, MaxShowTimeMillis, TopLeft
			// and TopRight, then the eight cashier and base names, giving 13 in all.
			EntitiesRegistryBase.AddType(typeof (CustomerDisplayTextTask), "FrontCustomerDisplayTextTask");
			// DirectIoTask lists Command, CommandCode and Parameters ahead of the eight cashier
			// and base names.
			EntitiesRegistryBase.AddType(typeof (DirectIoTask), "FrontDirectIoTask");
			// Ffd10CorrectionTask and Ffd11CorrectionTask carry different member sets. Ffd11
			// includes the whole ChequeTask list plus TransferType, CorrectionReason, DocumentDate
			// and DocumentNumber.
			EntitiesRegistryBase.AddType(typeof (Ffd10CorrectionTask), "FrontFfd10CorrectionTask");
			// The Ffd11CorrectionTask entry opens with TransferType, CorrectionReason,
			// DocumentDate and DocumentNumber, then repeats the ChequeTask list from DocumentType
			// onward. Counting: 4 correction names plus 31 cheque names plus the 35 it shares with
			// BillTask gives 70. Ffd10 uses DocumentDateTime where Ffd11 uses DocumentDate, so the
			// two entries are not interchangeable.
			EntitiesRegistryBase.AddType(typeof (Ffd11CorrectionTask), "FrontFfd11CorrectionTask");
			// GetCashRegisterStatusTask adds StatusFields ahead of the eight cashier and base
			// names.
			EntitiesRegistryBase.AddType(typeof (GetCashRegisterStatusTask), "FrontGetCashRegisterStatusTask");
			// GetFiscalTagsTask adds FdNumber ahead of the eight cashier and base names.
			EntitiesRegistryBase.AddType(typeof (GetFiscalTagsTask), "FrontGetFiscalTagsTask");
			// GetPrinterStateTask is sourced from AgentTasks but its entry lists only Id, DeviceId
			// and Success, without the cashier and operation names that every other AgentTasks
			// entry carries.
			EntitiesRegistryBase.AddType(typeof (GetPrinterStateTask), "FrontGetPrinterStateTask");
			// OpenDrawerTask, the AgentTasks one, is a separate type from OpenCashDrawerTask and
			// PrinterOpenDrawerTask above. Each of the three has its own exchange name.
			EntitiesRegistryBase.AddType(typeof (OpenDrawerTask), "FrontOpenDrawerTask");
			// OpenSessionTask has exactly the eight CashRegisterTask names, with no
			// session-specific member.
			EntitiesRegistryBase.AddType(typeof (OpenSessionTask), "FrontOpenSessionTask");
			// PayInTask adds Sum ahead of the eight cashier and base names.
			EntitiesRegistryBase.AddType(typeof (PayInTask), "FrontPayInTask");
			// PayOutTask lists Sum and TypeName, so its entry is PayInTask's list with TypeName
			// inserted after Sum.
			EntitiesRegistryBase.AddType(typeof (PayOutTask), "FrontPayOutTask");
			// This unqualified PrintTextTask is the local counterpart of AgentTasks.PrintTextTask.
			// Its MemberList entry names "text" and "document" in lowercase with the flag true.
			// The shared-library PrintTextTask entry uses "Text" and "Document" with the flag
			// false.
			EntitiesRegistryBase.AddType(typeof (PrintTextTask), "FrontPrintTextTask");
			// This XReportTask pairs with AgentTasks.XReportTask. Its entry holds the same eight
			// names as the shared XReportTask entry, so the local XReportTask and
			// Extended.XReportTask are fed the same member names from different source types.
			EntitiesRegistryBase.AddType(typeof (XReportTask), "FrontXReportTask");
			// ZReportTask adds PrintCashRegisterTape ahead of the eight cashier and base names; X
			// reports list no such member.
			EntitiesRegistryBase.AddType(typeof (ZReportTask), "FrontZReportTask");
			// The agent configuration and device-list queries, along with the remaining
			// card-terminal and scale tasks, come from the shared data library again.
			EntitiesRegistryBase.AddType(typeof (AgentConfigTask), "FrontAgentConfigTask");
			// GetDeviceListTask lists only the base three. SetDeviceListTask, at the end of the
			// list, adds Devices to the same three.
			EntitiesRegistryBase.AddType(typeof (GetDeviceListTask), "FrontGetDeviceListTask");
			// GetFontsListTask has only Id, DeviceId and Success in its entry.
			EntitiesRegistryBase.AddType(typeof (GetFontsListTask), "FrontGetFontsListTask");
			// GetOposDeviceListTask adds a member named Type ahead of the base three.
			EntitiesRegistryBase.AddType(typeof (GetOposDeviceListTask), "FrontGetOposDeviceListTask");
			// GetPrinterListTask lists PrinterNamesFilter and IsRequestDeviceCapabilities ahead of
			// the base three.
			EntitiesRegistryBase.AddType(typeof (GetPrinterListTask), "FrontGetPrinterListTask");
			// WeldelixActivateBonusTask lists Card, Sum, TerminalSettings and the base three.
			// WeldelixActivateCardTask, WeldelixPayInBonusTask, WeldelixPayInTask and
			// WeldelixPayOutTask have exactly the same six names.
			EntitiesRegistryBase.AddType(typeof (WeldelixActivateBonusTask), "FrontWeldelixActivateBonusTask");
			// WeldelixActivateCardTask has the same six names as WeldelixActivateBonusTask: Card,
			// Sum, TerminalSettings, Id, DeviceId and Success.
			EntitiesRegistryBase.AddType(typeof (WeldelixActivateCardTask), "FrontWeldelixActivateCardTask");
			// WeldelixAuthorizationTask lists CardNumber, Sum and SumAdd before TerminalSettings;
			// it uses CardNumber rather than Card.
			EntitiesRegistryBase.AddType(typeof (WeldelixAuthorizationTask), "FrontWeldelixAuthorizationTask");
			// WeldelixCardInfoTask lists Card and TerminalSettings before the base three, the same
			// shape as the lock and unlock tasks.
			EntitiesRegistryBase.AddType(typeof (WeldelixCardInfoTask), "FrontWeldelixCardInfoTask");
			// WeldelixCardReportTask lists CardNumber, StartTime and EndTime, which is the
			// operations and summary report shape with CardNumber added in front.
			EntitiesRegistryBase.AddType(typeof (WeldelixCardReportTask), "FrontWeldelixCardReportTask");
			// WeldelixCloseSessionTask lists ShiftId before TerminalSettings.
			// WeldelixOpenSessionTask has no ShiftId.
			EntitiesRegistryBase.AddType(typeof (WeldelixCloseSessionTask), "FrontWeldelixCloseSessionTask");
			// WeldelixConfirmAuthorizationTask lists CardNumber, AuthId, Sum and SumAdd: the
			// authorization names with the AuthId that WeldelixVoidAuthorizationTask also carries.
			EntitiesRegistryBase.AddType(typeof (WeldelixConfirmAuthorizationTask), "FrontWeldelixConfirmAuthorizationTask");
			// WeldelixLockCardTask lists Card and TerminalSettings before the base three, the same
			// as the unlock task.
			EntitiesRegistryBase.AddType(typeof (WeldelixLockCardTask), "FrontWeldelixLockCardTask");
			// WeldelixOpenSessionTask lists only TerminalSettings and the base three, the same
			// four names as the base WeldelixTask.
			EntitiesRegistryBase.AddType(typeof (WeldelixOpenSessionTask), "FrontWeldelixOpenSessionTask");
			// WeldelixOperationsReportTask lists StartTime and EndTime before TerminalSettings.
			// WeldelixSummaryReportTask has the same six names.
			EntitiesRegistryBase.AddType(typeof (WeldelixOperationsReportTask), "FrontWeldelixOperationsReportTask");
			// WeldelixPayInBonusTask has the same Card, Sum and TerminalSettings shape as the
			// activation tasks.
			EntitiesRegistryBase.AddType(typeof (WeldelixPayInBonusTask), "FrontWeldelixPayInBonusTask");
			// WeldelixPayInTask lists Card, Sum, TerminalSettings and the base three, the same
			// names as the bonus pay-in.
			EntitiesRegistryBase.AddType(typeof (WeldelixPayInTask), "FrontWeldelixPayInTask");
			// WeldelixPayOutTask has the same six names as WeldelixPayInTask; the two entries
			// differ only by their key type.
			EntitiesRegistryBase.AddType(typeof (WeldelixPayOutTask), "FrontWeldelixPayOutTask");
			// WeldelixReplaceCardTask lists CardNumber and NewCard before TerminalSettings, so the
			// existing card is identified by CardNumber rather than Card.
			EntitiesRegistryBase.AddType(typeof (WeldelixReplaceCardTask), "FrontWeldelixReplaceCardTask");
			// WeldelixReturnDepositPaymentTask lists CardNumber, Sum and ReturnedTransactionId.
			EntitiesRegistryBase.AddType(typeof (WeldelixReturnDepositPaymentTask), "FrontWeldelixReturnDepositPaymentTask");
			// WeldelixReturnPaymentTask lists Card, Sum and ReturnedTransactionId: the deposit
			// return's names with Card in place of CardNumber.
			EntitiesRegistryBase.AddType(typeof (WeldelixReturnPaymentTask), "FrontWeldelixReturnPaymentTask");
			// WeldelixSummaryReportTask lists StartTime, EndTime, TerminalSettings and the base
			// three, the same as the operations report.
			EntitiesRegistryBase.AddType(typeof (WeldelixSummaryReportTask), "FrontWeldelixSummaryReportTask");
			// PulsarAbortOperationTask lists OperationData and the base three, matching
			// PulsarUploadOperationTask.
			EntitiesRegistryBase.AddType(typeof (PulsarAbortOperationTask), "FrontPulsarAbortOperationTask");
			// PulsarPayOutTask lists TransactionId, TerminalSettings and Sum. Here Sum follows
			// TerminalSettings, while the Weldelix entries place Sum before it.
			EntitiesRegistryBase.AddType(typeof (PulsarPayOutTask), "FrontPulsarPayOutTask");
			// ClearPluTask lists only the base three; the PLU data members appear only in the
			// SendPluTask entry.
			EntitiesRegistryBase.AddType(typeof (ClearPluTask), "FrontClearPluTask");
			// GetWeightTask lists only Id, DeviceId and Success.
			EntitiesRegistryBase.AddType(typeof (GetWeightTask), "FrontGetWeightTask");
			// SetDeviceListTask is the last AgentTasks pair and moves Devices with the base
			// members. A new message type needs a line here, a CastList pair and a MemberList
			// entry.
			EntitiesRegistryBase.AddType(typeof (SetDeviceListTask), "FrontSetDeviceListTask");
		}

		/// <summary>
		/// Each tuple is (shared source type, local type). The first item is also the key into
		/// MemberList, so both tables must use the same shared type. Lookup must go by exact type:
		/// if a type were missing from the list, it would have no pair here even when its base type
		/// has one. The list is built once when the class initialises, and later changes to its
		/// contents affect every caller that reads it.
		/// </summary>
		public static readonly List<ValueTuple<Type, Type>> CastList = new List<ValueTuple<Type, Type>> {
			// Brarovo.Data
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.ServerResponse), typeof (ServerResponse)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.AgentMessage), typeof (AgentMessage)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.AgentMsgPause), typeof (AgentMsgPause)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.AgentMsgResume), typeof (AgentMsgResume)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.AgentMsgStart), typeof (AgentMsgStart)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.AgentMsgStop), typeof (AgentMsgStop)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.AgentTask), typeof (AgentTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.ErrorResponse), typeof (ErrorResponse)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.QueryInfoTask), typeof (QueryInfoTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.TimeoutResponse), typeof (TimeoutResponse)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixTask), typeof (WeldelixTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixUnlockCardTask), typeof (WeldelixUnlockCardTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixVoidAuthorizationTask), typeof (WeldelixVoidAuthorizationTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixVoidTransactionTask), typeof (WeldelixVoidTransactionTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarTask), typeof (PulsarTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarTestTask), typeof (PulsarTestTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarUploadOperationTask), typeof (PulsarUploadOperationTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarVerifySummaryTask), typeof (PulsarVerifySummaryTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarVerifyTask), typeof (PulsarVerifyTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarVoidOperationTask), typeof (PulsarVoidOperationTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.CashDrawerRegisterTask), typeof (CashDrawerRegisterTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.CheckCashDrawerTask), typeof (CheckCashDrawerTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.OpenCashDrawerTask), typeof (OpenCashDrawerTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.CustomerDisplayTask), typeof (CustomerDisplayTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.DisplayIdleTask), typeof (DisplayIdleTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.DisplayTextTask), typeof (DisplayTextTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PowerDeviceRegisterTask), typeof (PowerDeviceRegisterTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.SetChannelStateTask), typeof (SetChannelStateTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.ExecuteDeviceTestTask), typeof (ExecuteDeviceTestTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PortWriterDriverTask), typeof (PortWriterDriverTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PrinterOpenDrawerTask), typeof (PrinterOpenDrawerTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.CashRegisterTask), typeof (CashRegisterTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PrintTextTask), typeof (Extended.PrintTextTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.XReportTask), typeof (Extended.XReportTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.ScaleRegisterTask), typeof (ScaleRegisterTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.SendPluTask), typeof (SendPluTask)),
			// Brarovo.CashServer.Services.Data.AgentTasks
			new ValueTuple<Type, Type>(typeof (AgentTasks.AutosearchDeviceSettingsTask), typeof (AutosearchDeviceSettingsTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.BillTask), typeof (BillTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.BuildCashResultTask), typeof (BuildCashResultTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.CheckFfd12MarkingTask), typeof (CheckFfd12MarkingTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.ChequeTask), typeof (ChequeTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.ConfigureDeviceSettingsTask), typeof (ConfigureDeviceSettingsTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.CustomerDisplayIdleTask), typeof (CustomerDisplayIdleTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.CustomerDisplayTextTask), typeof (CustomerDisplayTextTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.DirectIoTask), typeof (DirectIoTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.Ffd10CorrectionTask), typeof (Ffd10CorrectionTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.Ffd11CorrectionTask), typeof (Ffd11CorrectionTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.GetCashRegisterStatusTask), typeof (GetCashRegisterStatusTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.GetFiscalTagsTask), typeof (GetFiscalTagsTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.GetPrinterStateTask), typeof (GetPrinterStateTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.OpenDrawerTask), typeof (OpenDrawerTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.OpenSessionTask), typeof (OpenSessionTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.PayInTask), typeof (PayInTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.PayOutTask), typeof (PayOutTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.PrintTextTask), typeof (PrintTextTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.XReportTask), typeof (XReportTask)),
			new ValueTuple<Type, Type>(typeof (AgentTasks.ZReportTask), typeof (ZReportTask)),
			// Brarovo.Data
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.AgentConfigTask), typeof (AgentConfigTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.GetDeviceListTask), typeof (GetDeviceListTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.GetFontsListTask), typeof (GetFontsListTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.GetOposDeviceListTask), typeof (GetOposDeviceListTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.GetPrinterListTask), typeof (GetPrinterListTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixActivateBonusTask), typeof (WeldelixActivateBonusTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixActivateCardTask), typeof (WeldelixActivateCardTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixAuthorizationTask), typeof (WeldelixAuthorizationTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixCardInfoTask), typeof (WeldelixCardInfoTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixCardReportTask), typeof (WeldelixCardReportTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixCloseSessionTask), typeof (WeldelixCloseSessionTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixConfirmAuthorizationTask), typeof (WeldelixConfirmAuthorizationTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixLockCardTask), typeof (WeldelixLockCardTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixOpenSessionTask), typeof (WeldelixOpenSessionTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixOperationsReportTask), typeof (WeldelixOperationsReportTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixPayInBonusTask), typeof (WeldelixPayInBonusTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixPayInTask), typeof (WeldelixPayInTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixPayOutTask), typeof (WeldelixPayOutTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixReplaceCardTask), typeof (WeldelixReplaceCardTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixReturnDepositPaymentTask), typeof (WeldelixReturnDepositPaymentTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixReturnPaymentTask), typeof (WeldelixReturnPaymentTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.WeldelixSummaryReportTask), typeof (WeldelixSummaryReportTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarAbortOperationTask), typeof (PulsarAbortOperationTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.PulsarPayOutTask), typeof (PulsarPayOutTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.ClearPluTask), typeof (ClearPluTask)),
			new ValueTuple<Type, Type>(typeof (Brarovo.Data.GetWeightTask), typeof (GetWeightTask)),
			// Brarovo.CashServer.Services.Data.AgentTasks
			new ValueTuple<Type, Type>(typeof (AgentTasks.SetDeviceListTask), typeof (SetDeviceListTask))
		};

		/// <summary>
		/// Имена желаемых к кастованию полей конкретного класса
		/// </summary>
		public static readonly Dictionary<Type, (string Name, bool IsField)[]> MemberList =
			new Dictionary<Type, (string Name, bool IsField)[]> {
				// Each key is a source type, the first item of a CastList pair, and each value is
				// a standalone array of (Name, IsField). Every CastList source type has an entry.
				// Type-specific names come first, then the cashier names where present, then Id,
				// DeviceId and Success. The flag is true only on lowercase names, and every
				// capitalised name has false. The names are plain strings, so renaming a member
				// does not update them. The initialiser uses the indexer, so a repeated key would
				// replace the earlier array without error.
				[typeof (Brarovo.Data.ServerResponse)] = new[] {
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.AgentMessage)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.AgentMsgPause)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.AgentMsgResume)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.AgentMsgStart)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.AgentMsgStop)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.AgentTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.ErrorResponse)] = new[] {
					new ValueTuple<string, bool>("Message", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.QueryInfoTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.TimeoutResponse)] = new[] {
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixTask)] = new[] {
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixUnlockCardTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixVoidAuthorizationTask)] = new[] {
					new ValueTuple<string, bool>("CardNumber", false),
					new ValueTuple<string, bool>("AuthId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixVoidTransactionTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("VoidedTransactionId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarTestTask)] = new[] {
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarUploadOperationTask)] = new[] {
					new ValueTuple<string, bool>("OperationData", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarVerifySummaryTask)] = new[] {
					new ValueTuple<string, bool>("TransactionId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Parameters", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarVerifyTask)] = new[] {
					new ValueTuple<string, bool>("TransactionId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarVoidOperationTask)] = new[] {
					new ValueTuple<string, bool>("TransactionId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("OperationData", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.CashDrawerRegisterTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.CheckCashDrawerTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.OpenCashDrawerTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.CustomerDisplayTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.DisplayIdleTask)] = new[] {
					new ValueTuple<string, bool>("TimeToIdleMillis", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.DisplayTextTask)] = new[] {
					new ValueTuple<string, bool>("MaxShowTimeMillis", false),
					new ValueTuple<string, bool>("TopLeft", false),
					new ValueTuple<string, bool>("TopRight", false),
					new ValueTuple<string, bool>("BottomLeft", false),
					new ValueTuple<string, bool>("BottomRight", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PowerDeviceRegisterTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.SetChannelStateTask)] = new[] {
					new ValueTuple<string, bool>("Channel", false),
					new ValueTuple<string, bool>("State", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.ExecuteDeviceTestTask)] = new[] {
					new ValueTuple<string, bool>("TestKind", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PortWriterDriverTask)] = new[] {
					new ValueTuple<string, bool>("ByteStream", false),
					new ValueTuple<string, bool>("WaitForCompletion", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PrinterOpenDrawerTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.CashRegisterTask)] = new[] {
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PrintTextTask)] = new[] {
					new ValueTuple<string, bool>("Text", false),
					new ValueTuple<string, bool>("Document", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.XReportTask)] = new[] {
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.ScaleRegisterTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.SendPluTask)] = new[] {
					new ValueTuple<string, bool>("Items", false),
					new ValueTuple<string, bool>("ResetBuffer", false),
					new ValueTuple<string, bool>("StartUpload", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.AutosearchDeviceSettingsTask)] = new[] {
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.BillTask)] = new[] {
					new ValueTuple<string, bool>("CancellingSaleNumber", false),
					new ValueTuple<string, bool>("Discount", false),
					new ValueTuple<string, bool>("Discounts", false),
					new ValueTuple<string, bool>("DiscountSum", false),
					new ValueTuple<string, bool>("Increase", false),
					new ValueTuple<string, bool>("Increases", false),
					new ValueTuple<string, bool>("IncreaseSum", false),
					new ValueTuple<string, bool>("PrepaymentSum", false),
					new ValueTuple<string, bool>("LocalTaxes", false),
					new ValueTuple<string, bool>("LocalTaxVats", false),
					new ValueTuple<string, bool>("Vats", false),
					new ValueTuple<string, bool>("IsBuy", false),
					new ValueTuple<string, bool>("IsCancellation", false),
					new ValueTuple<string, bool>("OrderId", false),
					new ValueTuple<string, bool>("OrderNum", false),
					new ValueTuple<string, bool>("PrintArticle", false),
					new ValueTuple<string, bool>("PrintNds", false),
					new ValueTuple<string, bool>("ResultSum", false),
					new ValueTuple<string, bool>("Sales", false),
					new ValueTuple<string, bool>("Storno", false),
					new ValueTuple<string, bool>("TableNum", false),
					new ValueTuple<string, bool>("TableNumber", false),
					new ValueTuple<string, bool>("TextAfterChequeString", false),
					new ValueTuple<string, bool>("TextAfterCheque", false),
					new ValueTuple<string, bool>("TextBeforeChequeString", false),
					new ValueTuple<string, bool>("TextBeforeCheque", false),
					new ValueTuple<string, bool>("FiscalTags", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.BuildCashResultTask)] = new[] {
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.CheckFfd12MarkingTask)] = new[] {
					new ValueTuple<string, bool>("ChequeSale", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.ChequeTask)] = new[] {
					new ValueTuple<string, bool>("DocumentType", false),
					new ValueTuple<string, bool>("additionalPayments", true),
					new ValueTuple<string, bool>("BillNumber", false),
					new ValueTuple<string, bool>("cardPayments", true),
					new ValueTuple<string, bool>("CashPayment", false),
					new ValueTuple<string, bool>("cashPayments", true),
					new ValueTuple<string, bool>("ConsiderationSum", false),
					new ValueTuple<string, bool>("CreditSum", false),
					new ValueTuple<string, bool>("CustomerDetailsInfo", false),
					new ValueTuple<string, bool>("Detailed", false),
					new ValueTuple<string, bool>("IsOfdElectronicChequeOnly", false),
					new ValueTuple<string, bool>("IsPrepay", false),
					new ValueTuple<string, bool>("prepaymentIds", true),
					new ValueTuple<string, bool>("GuestId", false),
					new ValueTuple<string, bool>("OfdEmail", false),
					new ValueTuple<string, bool>("OfdPhoneNumber", false),
					new ValueTuple<string, bool>("OperationTime", false),
					new ValueTuple<string, bool>("OpenTime", false),
					new ValueTuple<string, bool>("prepayItems", true),
					new ValueTuple<string, bool>("RoundSum", false),
					new ValueTuple<string, bool>("SettlementAddress", false),
					new ValueTuple<string, bool>("SettlementPlace", false),
					new ValueTuple<string, bool>("IsInternetPayment", false),
					new ValueTuple<string, bool>("TaxationSystem", false),
					new ValueTuple<string, bool>("IsProductRefund", false),
					new ValueTuple<string, bool>("AdditionalChequeAttribute", false),
					new ValueTuple<string, bool>("FillAdditionalUserData", false),
					new ValueTuple<string, bool>("DepartmentCode", false),
					new ValueTuple<string, bool>("IsPaymentTypeFastReplacement", false),
					new ValueTuple<string, bool>("EInvoiceType", false),
					new ValueTuple<string, bool>("EInvoiceNumber", false),
					new ValueTuple<string, bool>("CancellingSaleNumber", false),
					new ValueTuple<string, bool>("Discount", false),
					new ValueTuple<string, bool>("Discounts", false),
					new ValueTuple<string, bool>("DiscountSum", false),
					new ValueTuple<string, bool>("Increase", false),
					new ValueTuple<string, bool>("Increases", false),
					new ValueTuple<string, bool>("IncreaseSum", false),
					new ValueTuple<string, bool>("PrepaymentSum", false),
					new ValueTuple<string, bool>("LocalTaxes", false),
					new ValueTuple<string, bool>("LocalTaxVats", false),
					new ValueTuple<string, bool>("Vats", false),
					new ValueTuple<string, bool>("IsBuy", false),
					new ValueTuple<string, bool>("IsCancellation", false),
					new ValueTuple<string, bool>("OrderId", false),
					new ValueTuple<string, bool>("OrderNum", false),
					new ValueTuple<string, bool>("PrintArticle", false),
					new ValueTuple<string, bool>("PrintNds", false),
					new ValueTuple<string, bool>("ResultSum", false),
					new ValueTuple<string, bool>("Sales", false),
					new ValueTuple<string, bool>("Storno", false),
					new ValueTuple<string, bool>("TableNum", false),
					new ValueTuple<string, bool>("TableNumber", false),
					new ValueTuple<string, bool>("TextAfterChequeString", false),
					new ValueTuple<string, bool>("TextAfterCheque", false),
					new ValueTuple<string, bool>("TextBeforeChequeString", false),
					new ValueTuple<string, bool>("TextBeforeCheque", false),
					new ValueTuple<string, bool>("FiscalTags", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.ConfigureDeviceSettingsTask)] = new[] {
					new ValueTuple<string, bool>("Settings", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.CustomerDisplayIdleTask)] = new[] {
					new ValueTuple<string, bool>("TimeToIdleMillis", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.CustomerDisplayTextTask)] = new[] {
					new ValueTuple<string, bool>("BottomLeft", false),
					new ValueTuple<string, bool>("BottomRight", false),
					new ValueTuple<string, bool>("MaxShowTimeMillis", false),
					new ValueTuple<string, bool>("TopLeft", false),
					new ValueTuple<string, bool>("TopRight", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.DirectIoTask)] = new[] {
					new ValueTuple<string, bool>("Command", false),
					new ValueTuple<string, bool>("CommandCode", false),
					new ValueTuple<string, bool>("Parameters", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.Ffd10CorrectionTask)] = new[] {
					new ValueTuple<string, bool>("DocumentType", false),
					new ValueTuple<string, bool>("CorrectionReason", false),
					new ValueTuple<string, bool>("CashSum", false),
					new ValueTuple<string, bool>("NonCashSum", false),
					new ValueTuple<string, bool>("PrepaymentSum", false),
					new ValueTuple<string, bool>("CreditSum", false),
					new ValueTuple<string, bool>("ConsiderationSum", false),
					new ValueTuple<string, bool>("DocumentDateTime", false),
					new ValueTuple<string, bool>("DocumentNumber", false),
					new ValueTuple<string, bool>("DocumentName", false),
					new ValueTuple<string, bool>("TaxationSystem", false),
					new ValueTuple<string, bool>("SettlementAddress", false),
					new ValueTuple<string, bool>("SettlementPlace", false),
					new ValueTuple<string, bool>("NdsSum", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.Ffd11CorrectionTask)] = new[] {
					new ValueTuple<string, bool>("TransferType", false),
					new ValueTuple<string, bool>("CorrectionReason", false),
					new ValueTuple<string, bool>("DocumentDate", false),
					new ValueTuple<string, bool>("DocumentNumber", false),
					new ValueTuple<string, bool>("DocumentType", false),
					new ValueTuple<string, bool>("additionalPayments", true),
					new ValueTuple<string, bool>("BillNumber", false),
					new ValueTuple<string, bool>("cardPayments", true),
					new ValueTuple<string, bool>("CashPayment", false),
					new ValueTuple<string, bool>("cashPayments", true),
					new ValueTuple<string, bool>("ConsiderationSum", false),
					new ValueTuple<string, bool>("CreditSum", false),
					new ValueTuple<string, bool>("CustomerDetailsInfo", false),
					new ValueTuple<string, bool>("Detailed", false),
					new ValueTuple<string, bool>("IsOfdElectronicChequeOnly", false),
					new ValueTuple<string, bool>("IsPrepay", false),
					new ValueTuple<string, bool>("prepaymentIds", true),
					new ValueTuple<string, bool>("GuestId", false),
					new ValueTuple<string, bool>("OfdEmail", false),
					new ValueTuple<string, bool>("OfdPhoneNumber", false),
					new ValueTuple<string, bool>("OperationTime", false),
					new ValueTuple<string, bool>("OpenTime", false),
					new ValueTuple<string, bool>("prepayItems", true),
					new ValueTuple<string, bool>("RoundSum", false),
					new ValueTuple<string, bool>("SettlementAddress", false),
					new ValueTuple<string, bool>("SettlementPlace", false),
					new ValueTuple<string, bool>("IsInternetPayment", false),
					new ValueTuple<string, bool>("TaxationSystem", false),
					new ValueTuple<string, bool>("IsProductRefund", false),
					new ValueTuple<string, bool>("AdditionalChequeAttribute", false),
					new ValueTuple<string, bool>("FillAdditionalUserData", false),
					new ValueTuple<string, bool>("DepartmentCode", false),
					new ValueTuple<string, bool>("IsPaymentTypeFastReplacement", false),
					new ValueTuple<string, bool>("EInvoiceType", false),
					new ValueTuple<string, bool>("EInvoiceNumber", false),
					new ValueTuple<string, bool>("CancellingSaleNumber", false),
					new ValueTuple<string, bool>("Discount", false),
					new ValueTuple<string, bool>("Discounts", false),
					new ValueTuple<string, bool>("DiscountSum", false),
					new ValueTuple<string, bool>("Increase", false),
					new ValueTuple<string, bool>("Increases", false),
					new ValueTuple<string, bool>("IncreaseSum", false),
					new ValueTuple<string, bool>("PrepaymentSum", false),
					new ValueTuple<string, bool>("LocalTaxes", false),
					new ValueTuple<string, bool>("LocalTaxVats", false),
					new ValueTuple<string, bool>("Vats", false),
					new ValueTuple<string, bool>("IsBuy", false),
					new ValueTuple<string, bool>("IsCancellation", false),
					new ValueTuple<string, bool>("OrderId", false),
					new ValueTuple<string, bool>("OrderNum", false),
					new ValueTuple<string, bool>("PrintArticle", false),
					new ValueTuple<string, bool>("PrintNds", false),
					new ValueTuple<string, bool>("ResultSum", false),
					new ValueTuple<string, bool>("Sales", false),
					new ValueTuple<string, bool>("Storno", false),
					new ValueTuple<string, bool>("TableNum", false),
					new ValueTuple<string, bool>("TableNumber", false),
					new ValueTuple<string, bool>("TextAfterChequeString", false),
					new ValueTuple<string, bool>("TextAfterCheque", false),
					new ValueTuple<string, bool>("TextBeforeChequeString", false),
					new ValueTuple<string, bool>("TextBeforeCheque", false),
					new ValueTuple<string, bool>("FiscalTags", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.GetCashRegisterStatusTask)] = new[] {
					new ValueTuple<string, bool>("StatusFields", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.GetFiscalTagsTask)] = new[] {
					new ValueTuple<string, bool>("FdNumber", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.GetPrinterStateTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.OpenDrawerTask)] = new[] {
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.OpenSessionTask)] = new[] {
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.PayInTask)] = new[] {
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.PayOutTask)] = new[] {
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("TypeName", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.PrintTextTask)] = new[] {
					new ValueTuple<string, bool>("text", true),
					new ValueTuple<string, bool>("document", true),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.XReportTask)] = new[] {
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.ZReportTask)] = new[] {
					new ValueTuple<string, bool>("PrintCashRegisterTape", false),
					new ValueTuple<string, bool>("CashierName", false),
					new ValueTuple<string, bool>("CashierId", false),
					new ValueTuple<string, bool>("CashierTaxpayerId", false),
					new ValueTuple<string, bool>("OperationKind", false),
					new ValueTuple<string, bool>("OperationId", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.AgentConfigTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.GetDeviceListTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.GetFontsListTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.GetOposDeviceListTask)] = new[] {
					new ValueTuple<string, bool>("Type", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.GetPrinterListTask)] = new[] {
					new ValueTuple<string, bool>("PrinterNamesFilter", false),
					new ValueTuple<string, bool>("IsRequestDeviceCapabilities", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixActivateBonusTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixActivateCardTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixAuthorizationTask)] = new[] {
					new ValueTuple<string, bool>("CardNumber", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("SumAdd", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixCardInfoTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixCardReportTask)] = new[] {
					new ValueTuple<string, bool>("CardNumber", false),
					new ValueTuple<string, bool>("StartTime", false),
					new ValueTuple<string, bool>("EndTime", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixCloseSessionTask)] = new[] {
					new ValueTuple<string, bool>("ShiftId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixConfirmAuthorizationTask)] = new[] {
					new ValueTuple<string, bool>("CardNumber", false),
					new ValueTuple<string, bool>("AuthId", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("SumAdd", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixLockCardTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixOpenSessionTask)] = new[] {
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixOperationsReportTask)] = new[] {
					new ValueTuple<string, bool>("StartTime", false),
					new ValueTuple<string, bool>("EndTime", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixPayInBonusTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixPayInTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixPayOutTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixReplaceCardTask)] = new[] {
					new ValueTuple<string, bool>("CardNumber", false),
					new ValueTuple<string, bool>("NewCard", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixReturnDepositPaymentTask)] = new[] {
					new ValueTuple<string, bool>("CardNumber", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("ReturnedTransactionId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixReturnPaymentTask)] = new[] {
					new ValueTuple<string, bool>("Card", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("ReturnedTransactionId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.WeldelixSummaryReportTask)] = new[] {
					new ValueTuple<string, bool>("StartTime", false),
					new ValueTuple<string, bool>("EndTime", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarAbortOperationTask)] = new[] {
					new ValueTuple<string, bool>("OperationData", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.PulsarPayOutTask)] = new[] {
					new ValueTuple<string, bool>("TransactionId", false),
					new ValueTuple<string, bool>("TerminalSettings", false),
					new ValueTuple<string, bool>("Sum", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.ClearPluTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Brarovo.Data.GetWeightTask)] = new[] {
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
				[typeof (Data.AgentTasks.SetDeviceListTask)] = new[] {
					new ValueTuple<string, bool>("Devices", false),
					new ValueTuple<string, bool>("Id", false),
					new ValueTuple<string, bool>("DeviceId", false),
					new ValueTuple<string, bool>("Success", false),
				},
			};
	}
}
