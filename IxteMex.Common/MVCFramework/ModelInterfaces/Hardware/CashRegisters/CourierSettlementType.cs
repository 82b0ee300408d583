/*
 * Lists two settlement sources for a courier: the cash register or the actual address.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum CourierSettlementType
	{
		FromCashRegister,
		ActualAddress
	}
}
