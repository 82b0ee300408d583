/*
 * Builds API service-type flags from the server's service-type flags. The extern aliases select
 * each same-named enum from its own referenced assembly.
 */
namespace IxteMex.Api.V9Preview5.Extensions {
  extern alias ApiOrderTypes;
  extern alias ServerOrderTypes;

  internal static class OrderTypesExtensions {
    public static ApiOrderTypes::IxteMex.Api.Data.Organization.OrderServiceTypes ToApiOrderServiceTypes(this ServerOrderTypes::Brarovo.CashServer.Services.Data.OrderServiceTypes source) {
      // Starts from None and ORs in each matching flag, so server bits other than ForHere, ToGo
      // and Delivery are dropped. Example: server ForHere|Delivery yields API ForHere|Delivery.
      var result = ApiOrderTypes::IxteMex.Api.Data.Organization.OrderServiceTypes.None;
   
      if (source.HasFlag(ServerOrderTypes::Brarovo.CashServer.Services.Data.OrderServiceTypes.ForHere))
        result |= ApiOrderTypes::IxteMex.Api.Data.Organization.OrderServiceTypes.ForHere;
      if (source.HasFlag(ServerOrderTypes::Brarovo.CashServer.Services.Data.OrderServiceTypes.ToGo))
        result |= ApiOrderTypes::IxteMex.Api.Data.Organization.OrderServiceTypes.ToGo;
      if (source.HasFlag(ServerOrderTypes::Brarovo.CashServer.Services.Data.OrderServiceTypes.Delivery))
        result |= ApiOrderTypes::IxteMex.Api.Data.Organization.OrderServiceTypes.Delivery;
   
      return result;
    }
  }
}
