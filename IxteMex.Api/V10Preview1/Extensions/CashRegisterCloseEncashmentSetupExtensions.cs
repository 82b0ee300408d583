/*
 * Translates the cash-server close-encashment setup to the API enum member with the same name,
 * using one comparison for each supported value.
 */
extern alias IxteMexApiV10Preview1;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	static class CashRegisterCloseEncashmentSetupExtensions
	{
		public static CashRegisterCloseEncashmentSetup ConvertToApi(this Brarovo.Data.CashRegisterCloseEncashmentSetup сloseEncashmentSetup)
		{
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN) return CashRegisterCloseEncashmentSetup.AUTOANDPAYIN;
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN) return CashRegisterCloseEncashmentSetup.FULLANDPAYIN;
			if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL) return CashRegisterCloseEncashmentSetup.PARTIAL;
			// Any other value has no API counterpart in this mapping and raises
			// NotSupportedException.
			throw new NotSupportedException();
		}
	}
}
