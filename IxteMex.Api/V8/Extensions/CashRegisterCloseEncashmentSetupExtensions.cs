/*
 * Maps each of the three supported close-encashment setup values to its V8 API counterpart by
 * equality checks, and any other value throws NotSupportedException.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.Data;
using ApiCashRegisterCloseEncashmentSetup = IxteMexApiV8::IxteMex.Api.Data.Device.CashRegisterCloseEncashmentSetup;

namespace IxteMex.Api.V8.Extensions
{
    internal static class CashRegisterCloseEncashmentSetupExtensions
    {
        public static ApiCashRegisterCloseEncashmentSetup ConvertToApi(this CashRegisterCloseEncashmentSetup сloseEncashmentSetup)
        {
            if (сloseEncashmentSetup == CashRegisterCloseEncashmentSetup.AUTOANDPAYIN) {
                return ApiCashRegisterCloseEncashmentSetup.AUTOANDPAYIN;
            }
            if (сloseEncashmentSetup == CashRegisterCloseEncashmentSetup.FULLANDPAYIN) {
                return ApiCashRegisterCloseEncashmentSetup.FULLANDPAYIN;
            }
            if (сloseEncashmentSetup == CashRegisterCloseEncashmentSetup.PARTIAL) {
                return ApiCashRegisterCloseEncashmentSetup.PARTIAL;
            }
            // Reached for any setup value other than AUTOANDPAYIN, FULLANDPAYIN or PARTIAL, so a
            // new setup value needs its own branch above.
            throw new NotSupportedException();
        }
    }
}
