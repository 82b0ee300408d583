/*
 * Converts the API result of choosing a delivery offer into the cash-server type. The dialog
 * outcome goes through the lookup table in ChooserDialogResultExtensions, and the chosen offer id
 * passes through unchanged.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	static class DeliveryOfferChooserDialogResultExtensions
	{
		/// <summary>
		/// Конвертировать в CashServer.
		/// </summary>
		/// <param name="deliveryOfferChooserDialogResultApi">Результат диалога выбора варианта доставки</param>
		public static DeliveryOfferChooserDialogResult ConvertToCahServer(this IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult deliveryOfferChooserDialogResultApi)
		{
			// Null is rejected before the outcome lookup runs.
			if (deliveryOfferChooserDialogResultApi == null)
				throw new System.ArgumentNullException(nameof(deliveryOfferChooserDialogResultApi));
			return new DeliveryOfferChooserDialogResult(deliveryOfferChooserDialogResultApi.DialogResult.ConvertToCashServer(),
				deliveryOfferChooserDialogResultApi.OfferId);
		}
	}

	/// <summary>
	/// Maps the API chooser outcome to the cash-server one. The offer converter above uses it for
	/// its DialogResult field.
	/// </summary>
	static class ChooserDialogResultExtensions
	{
		/// <summary>
		/// Only Ok, Cancel and Skip have entries, and Skip becomes NotChosen rather than a
		/// same-named value. The indexer lookup in ConvertToCashServer throws KeyNotFoundException
		/// for any other API value.
		/// </summary>
		static readonly Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ChooserDialogResult, ChooserDialogResult> ChooserDialogResultApiToCashServer =
			new Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ChooserDialogResult, ChooserDialogResult>
			{
				{ IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ChooserDialogResult.Ok, ChooserDialogResult.Ok },
				{ IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ChooserDialogResult.Cancel, ChooserDialogResult.Cancel },
				{ IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ChooserDialogResult.Skip, ChooserDialogResult.NotChosen }
			};

		/// <summary>
		/// Конвертировать в CashServer.
		/// </summary>
		/// <param name="chooserDialogResultApi">Результат диалога выбора</param>
		public static ChooserDialogResult ConvertToCashServer(this IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ChooserDialogResult chooserDialogResultApi) =>
			ChooserDialogResultApiToCashServer[chooserDialogResultApi];
	}
}
