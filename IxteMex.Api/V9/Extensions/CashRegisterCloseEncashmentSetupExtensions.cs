/*
 * Translates the server's close-encashment setting into the API enum of the same name. The mapping
 * is one to one for AUTOANDPAYIN, FULLANDPAYIN and PARTIAL.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.UI;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расширения для <see cref="Brarovo.Data.CashRegisterCloseEncashmentSetup"/>.
  /// </summary>
  internal static class CashRegisterCloseEncashmentSetupExtensions {
    /// <summary>
    /// Конвертация в объект API.
    /// </summary>
    public static IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterCloseEncashmentSetup ConvertToApi(this Brarovo.Data.CashRegisterCloseEncashmentSetup сloseEncashmentSetup) {
      if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN) {
        return IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterCloseEncashmentSetup.AutoAndPayIn;
      }
      if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN) {
        return IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterCloseEncashmentSetup.FullAndPayIn;
      }
      if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL) {
        return IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterCloseEncashmentSetup.Partial;
      }

      // Any value outside the three handled members throws NotSupportedException, so a new server
      // member needs its own branch here before it can be sent through the API.
      throw new NotSupportedException();
    }
  }
}
