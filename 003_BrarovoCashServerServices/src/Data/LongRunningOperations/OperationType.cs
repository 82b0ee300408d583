namespace Brarovo.CashServer.Services.Data.LongRunningOperations
{
	/// <summary>
	/// Numbering is implicit up to OpenSession, which is 10. Value 11 is skipped and OrderClosing
	/// is set to 12. Do not reorder or remove members, since every later value would shift.
	/// </summary>
	public enum OperationType
	{
		Other,
		FullPayment,
		PerItemPayment,
		Prepay,
		FullRefund,
		PerItemRefund,
		PrepayRefund,
		ZReport,
		PayIn,
		PayOut,
		OpenSession,
		OrderClosing = 12,
		OrderStorning,
		Correction,
		FiscalizedBeforePaymentFull,
		FiscalizedBeforePaymentFullRefundOnDelete,
		FiscalizedBeforePaymentCorrectionFfd105,
		FiscalizedBeforePaymentCorrectionRefundFfd105,
		FiscalizedBeforePaymentCorrectionFfd11,
		FiscalizedBeforePaymentCorrectionRefundFfd11,
		PayInCorrectionFfd11,
		PayOutCorrectionFfd11,
		PayOutOnSessionClose,
		PayOutOnSessionCloseTransaction,
		PayInAfterAutoCashOutFfd11,
		PayOutOnWaiter,
		PayInOnSessionOpen,
		PayInOnSessionClose,
		ProductsBuy,
		/// <summary>
		/// Kept so that ProductsBuyRefund keeps its number.
		/// </summary>
		[System.Obsolete("Не использовать. Опечатка. Используйте ProductsBuyRefund.")]
		ProducutsBuyRefund,
		ProductsBuyRefund,
		// The cash register task kinds that plug-ins of API V10 name (IxteMex.Api.Data.Device.Tasks.OperationKind)
		// and that no member above stands for; appended so that no stored value shifts.
		X_REPORT,
		PRINT_TEXT,
		GET_REGISTER_STATUS,
		GET_FISCAL_TAGS,
		KKM_REQUEST,
		BILL,
		CUSTOMER_DISPLAY_TEXT,
		DIRECT_IO_COMMAND,
		SEND_PLU,
		ADD_EMPLOYEE,
		FREE_TARIFF_INFO,
		EINVOICE_TOKEN,
		CASH_INOUT,
		OFD_EXCHANGE,
		GET_FISCALMODULE_STATUS,
		CHECK_FISCAL_MARKING,
		GET_PLU_SEND_STATUS,
		AUTOSEARCH_SETTINGS,
		CONFIGURE_DEVICE_SETTINGS,
		CHECK_IDENTIFIER_CODE,
		GET_IDENTIFIER_CODE_SUPPORT,
		FFD12_FISCAL_VERIFICATION,
		GET_FISCALMODULE_WARNINGS,
		EINVOICE_TYPE,
		GET_DEVICE_INFO,
		PRINT_DOCUMENT_COPY,
		REPRINT_DOCUMENT,
		// The operations the cash server's CashRegisterService (005) records and no member above
		// stands for; appended so that no stored value shifts.
		Close,
		PrintCheque,
		PrintPerItemRefundCheque,
		Fiscalized,
		DoCheque,
		DoSplittedCheque,
		StornoCheque,
		StornoCheques,
		CashChequeIgnorePrint
	}
}
