/*
 * Choices for printing the restaurant cheque: None, Tape or TapeAndCr.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum RestaurantPrintOption
	{
		None,
		Tape,
		TapeAndCr
	}
}
