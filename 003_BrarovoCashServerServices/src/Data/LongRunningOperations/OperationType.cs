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
		ProductsBuyRefund
	}
}
