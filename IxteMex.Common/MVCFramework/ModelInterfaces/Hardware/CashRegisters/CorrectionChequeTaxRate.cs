/*
 * Lists the VAT rates and no-VAT options that can be selected for a correction cheque.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum CorrectionChequeTaxRate
	{
		Vat10,
		Vat18,
		Vat20,
		Vat10To110,
		Vat18To118,
		Vat20To120,
		NoVat,
		Vat0
	}
}
