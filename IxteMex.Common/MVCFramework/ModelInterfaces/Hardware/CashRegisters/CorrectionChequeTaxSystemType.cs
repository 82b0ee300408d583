/*
 * Lists the taxation systems that can be selected for a correction cheque, from common to patent.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum CorrectionChequeTaxSystemType
	{
		Common,
		Simplified1,
		Simplified2,
		SingleTaxOnImputedIncome,
		SingleAgriculturalTax,
		Patent
	}
}
