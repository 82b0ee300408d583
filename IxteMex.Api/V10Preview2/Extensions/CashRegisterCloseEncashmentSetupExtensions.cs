/*
 * Maps the service close-encashment setting onto the three API enum values; the service side is a
 * set of shared instances rather than an enum.
 */
extern alias IxteMexApiV10;
using System;
using IxteMexApiV10::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class CashRegisterCloseEncashmentSetupExtensions
  {
    public static CashRegisterCloseEncashmentSetup ConvertToApi(
      this Brarovo.Data.CashRegisterCloseEncashmentSetup сloseEncashmentSetup)
    {
      // Matching is by reference, so only the shared static instances are recognized; any other
      // object falls through to NotSupportedException.
      if (ReferenceEquals(сloseEncashmentSetup, Brarovo.Data.CashRegisterCloseEncashmentSetup.AUTOANDPAYIN))
        return CashRegisterCloseEncashmentSetup.AutoAndPayIn;
      if (ReferenceEquals(сloseEncashmentSetup, Brarovo.Data.CashRegisterCloseEncashmentSetup.FULLANDPAYIN))
        return CashRegisterCloseEncashmentSetup.FullAndPayIn;
      if (ReferenceEquals(сloseEncashmentSetup, Brarovo.Data.CashRegisterCloseEncashmentSetup.PARTIAL))
        return CashRegisterCloseEncashmentSetup.Partial;
      throw new NotSupportedException();
    }
  }
}
