/*
 * Cheque upload scheme choices: MainCash or FirstTerminal, chosen for each register.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum UploadScheme
	{
		MainCash,

		FirstTerminal
	}
}
