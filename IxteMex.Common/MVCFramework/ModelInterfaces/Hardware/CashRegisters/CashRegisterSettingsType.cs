/*
 * Lists the five cash register settings sections, from main settings to information.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum CashRegisterSettingsType
	{
		Main,
		Additional,
		PaymentTypes,
		TaxTypes,
		Information
	}
}
