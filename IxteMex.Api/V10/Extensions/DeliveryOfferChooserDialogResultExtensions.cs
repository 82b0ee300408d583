using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Extensions;
using DeliveryOfferChooserDialogResult = Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для преобразования результата выбора варианта доставки в представление API и обратно
	/// </summary>
	internal static class DeliveryOfferChooserDialogResultExtensions
	{
		/// <summary>
		/// Конвертирует в CashServer
		/// </summary>
		public static DeliveryOfferChooserDialogResult ConvertToCahServer(this Api.Data.Brd.DeliveryOfferChooserDialogResult deliveryOfferChooserDialogResultApi)
		{
			if (deliveryOfferChooserDialogResultApi == null)
				throw new ArgumentNullException(nameof(deliveryOfferChooserDialogResultApi));
			
			// The dialog result goes through the lookup below, so an unlisted value throws.
			return new DeliveryOfferChooserDialogResult(deliveryOfferChooserDialogResultApi.DialogResult.ConvertToCashServer(), deliveryOfferChooserDialogResultApi.OfferId);
		}
	}

	internal static class ChooserDialogResultExtensions
	{
		public static ChooserDialogResult ConvertToCashServer(this Api.Data.Brd.ChooserDialogResult chooserDialogResultApi)
		{
			// Only Ok, Skip and Cancel are in the table; any other value throws
			// KeyNotFoundException.
			return ChooserDialogResultApiToCashServer[chooserDialogResultApi];
		}

		static readonly Dictionary<Api.Data.Brd.ChooserDialogResult, ChooserDialogResult> ChooserDialogResultApiToCashServer = new Dictionary<Api.Data.Brd.ChooserDialogResult, ChooserDialogResult>
		{
			{Api.Data.Brd.ChooserDialogResult.Ok, ChooserDialogResult.Ok},
			{Api.Data.Brd.ChooserDialogResult.Skip, ChooserDialogResult.NotChosen},
			{Api.Data.Brd.ChooserDialogResult.Cancel, ChooserDialogResult.Cancel}
		};
	}
}
