/*
 * Copies organization details between the server model and the API payment model in both
 * directions. Each direction passes the same eleven fields positionally to a constructor, and null
 * maps to null either way.
 */
namespace IxteMex.Api.V9Preview5.Extensions {
  extern alias ServerServices;

  internal static class OrganizationDetailsInfoExtensions {
    public static Data.Payments.OrganizationDetailsInfo ConvertToApi(this ServerServices::Brarovo.CashServer.Services.Data.OrganizationDetailsInfo info) {
      // Arguments are positional, so their order must match the constructor's parameter order. A
      // swap of two parameters of the same type would compile and silently misplace data.
      return info == null
          ? null
          : new Data.Payments.OrganizationDetailsInfo(
              info.CustomerId,
              info.Name,
              info.Code,
              info.AccountingReasonCode,
              info.Address,
              info.FullAddressIndex,
              info.FullAddressCountry,
              info.FullAddressRegion,
              info.FullAddressCity,
              info.FullAddressStreet,
              info.FullAddressHouse);
    }

    /// <summary>
    /// Mirrors ConvertToApi with the same argument order. A field added to one direction must also
    /// be added to the other to round-trip.
    /// </summary>
    public static ServerServices::Brarovo.CashServer.Services.Data.OrganizationDetailsInfo ConvertFromApi(this Data.Payments.OrganizationDetailsInfo info) {
      return info == null
          ? null
          : new ServerServices::Brarovo.CashServer.Services.Data.OrganizationDetailsInfo(
              info.CustomerId,
              info.Name,
              info.Code,
              info.AccountingReasonCode,
              info.Address,
              info.FullAddressIndex,
              info.FullAddressCountry,
              info.FullAddressRegion,
              info.FullAddressCity,
              info.FullAddressStreet,
              info.FullAddressHouse);
    }
  }
}
