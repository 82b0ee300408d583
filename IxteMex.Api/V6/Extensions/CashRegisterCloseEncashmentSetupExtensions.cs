/*
 * Maps the internal cash register close-encashment setting onto the API enum of the same name,
 * member by member.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using IxteMexApiV6::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    ///     <see cref="CashRegisterCloseEncashmentSetup"/> Extension
    /// </summary>
    static class CashRegisterCloseEncashmentSetupExtensions
    {
        public static CashRegisterCloseEncashmentSetup ConvertToApi(this Brarovo.Data.CashRegisterCloseEncashmentSetup сloseEncashmentSetup)
        {
            // Only AUTOANDPAYIN, FULLANDPAYIN and PARTIAL are translated. Any other internal value
            // throws NotSupportedException instead of being cast through.
            if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN)
                return CashRegisterCloseEncashmentSetup.AUTOANDPAYIN;
            if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN)
                return CashRegisterCloseEncashmentSetup.FULLANDPAYIN;
            if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL)
                return CashRegisterCloseEncashmentSetup.PARTIAL;
            throw new NotSupportedException();
        }
    }
}
