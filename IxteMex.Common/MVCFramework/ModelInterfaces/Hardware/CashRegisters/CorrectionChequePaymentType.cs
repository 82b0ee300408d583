/*
 * Lists the payment forms for a correction cheque: cash or electronic.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum CorrectionChequePaymentType
	{
		CashPayment,
		ElectronicPayment
	}
}
