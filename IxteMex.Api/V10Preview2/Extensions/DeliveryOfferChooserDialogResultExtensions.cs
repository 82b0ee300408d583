/*
 * Converts the API delivery offer chooser result into the service type. Null is rejected with
 * ArgumentNullException, the nested dialog result is converted, and the chosen offer id is copied
 * unchanged.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static class DeliveryOfferChooserDialogResultExtensions
  {
    public static DeliveryOfferChooserDialogResult ConvertToCahServer(
      this IxteMexApiV10::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult deliveryOfferChooserDialogResultApi)
    {
      if (deliveryOfferChooserDialogResultApi == null)
        throw new ArgumentNullException(nameof (deliveryOfferChooserDialogResultApi));
      return new DeliveryOfferChooserDialogResult(deliveryOfferChooserDialogResultApi.DialogResult.ConvertToCashServer(), deliveryOfferChooserDialogResultApi.OfferId);
    }
  }
}
