using System;
using Brarovo.Data;
using IxteMex.Api.Data.Device;
using IxteMex.Api.UI;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Методы расширения для <see cref="Brarovo.Data.CashRegisterCloseEncashmentSetup"/>.
  /// </summary>
  internal static class CashRegisterCloseEncashmentSetupExtensions {
    /// <summary>
    /// Конвертация в объект API.
    /// </summary>
    public static IxteMex.Api.Data.Device.CashRegisterCloseEncashmentSetup ConvertToApi(this Brarovo.Data.CashRegisterCloseEncashmentSetup сloseEncashmentSetup) {
      // Only three setup values are mapped. Any other value, including one added later, reaches
      // the NotSupportedException below.
      if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN) {
        return Front.Api.Data.Device.CashRegisterCloseEncashmentSetup.AutoAndPayIn;
      }
      if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN) {
        return Front.Api.Data.Device.CashRegisterCloseEncashmentSetup.FullAndPayIn;
      }
      if (сloseEncashmentSetup == Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL) {
        return Front.Api.Data.Device.CashRegisterCloseEncashmentSetup.Partial;
      }

      throw new NotSupportedException();
    }
  }
}
