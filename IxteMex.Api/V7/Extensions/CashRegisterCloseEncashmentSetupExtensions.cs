/*
 * Maps the cash-server close-encashment setup to the API enum: AUTOANDPAYIN becomes
 * AUTO_AND_PAY_IN, FULLANDPAYIN becomes QUERY_AND_PAY_IN, and PARTIAL becomes NO_ACTIONS.
 */
extern alias IxteMexApiV7;
using IxteMexApiV7::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V7.Extensions
{
	internal static class CashRegisterCloseEncashmentSetupExtensions
	{
		public static CashRegisterCloseEncashmentSetup ConvertToApi(this Brarovo.Data.CashRegisterCloseEncashmentSetup сloseEncashmentSetup)
		{
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN)
			{
				return CashRegisterCloseEncashmentSetup.AUTO_AND_PAY_IN;
			}
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN)
			{
				return CashRegisterCloseEncashmentSetup.QUERY_AND_PAY_IN;
			}
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL)
			{
				return CashRegisterCloseEncashmentSetup.NO_ACTIONS;
			}
			// Any other setup value throws NotSupportedException instead of getting a default.
			throw new System.NotSupportedException();
		}
	}
}
