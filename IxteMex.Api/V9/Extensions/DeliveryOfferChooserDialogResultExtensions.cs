/*
 * Converts the API result of a delivery offer chooser into the server type. The chooser's answer
 * is mapped through a fixed lookup table, and the offer id is passed along unchanged.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using CashServerType = Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V9.Extensions {
  /// <summary>
  /// Преобразования DeliveryOfferChooserDialogResult
  /// </summary>
  internal static class DeliveryOfferChooserDialogResultExtensions {
    /// <summary>
    /// Привести к CashServerType
    /// </summary>
    public static CashServerType.DeliveryOfferChooserDialogResult ConvertToCahServer(this DeliveryOfferChooserDialogResult deliveryOfferChooserDialogResultApi) {
      if (deliveryOfferChooserDialogResultApi == null) {
        throw new ArgumentNullException(nameof(deliveryOfferChooserDialogResultApi));
      }

      // The nested dialog result is translated first, so an unmapped value fails here before the
      // server object is created.
      var chooserDialogResult = deliveryOfferChooserDialogResultApi.DialogResult.ConvertToCashServer();

      return new CashServerType.DeliveryOfferChooserDialogResult(chooserDialogResult, deliveryOfferChooserDialogResultApi.OfferId);
    }
  }


  /// <summary>
  /// Преобразования ChooserDialogResult
  /// </summary>
  internal static class ChooserDialogResultExtensions {
    /// <summary>
    /// Привести к CashServerType
    /// </summary>
    public static CashServerType.ChooserDialogResult ConvertToCashServer(this ChooserDialogResult chooserDialogResultApi) {
      // The dictionary indexer throws KeyNotFoundException for any value other than Accept, Reject
      // or InitialService.
      return ChooserDialogResultApiToCashServer[chooserDialogResultApi];
    }

    /// <summary>
    /// The table is a static field of this class, so it is initialised before the method above
    /// first reads it. Supporting a new API value only needs a new entry here.
    /// </summary>
    private static readonly Dictionary<ChooserDialogResult, CashServerType.ChooserDialogResult> ChooserDialogResultApiToCashServer =
      new Dictionary<ChooserDialogResult, CashServerType.ChooserDialogResult> {
        { ChooserDialogResult.Accept, CashServerType.ChooserDialogResult.Accept },
        { ChooserDialogResult.Reject, CashServerType.ChooserDialogResult.Reject },
        { ChooserDialogResult.InitialService, CashServerType.ChooserDialogResult.InitialService }
      };
  }
}
