/*
 * Lists three ways to close encashment: partially, fully, or automatically. Each value carries a
 * Russian Description label, and the last two labels add paying the shortfall into the register.
 */
using System.ComponentModel;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum CashRegisterCloseEncashmentSetup
	{
		[Description("Закрывать частично")]
		Partial,
		[Description("Закрывать полностью и вносить недостачу в кассу")]
		FullAndPayIn,
		[Description("Закрывать автоматически и вносить недостачу в кассу")]
		AutoAndPayIn
	}
}
