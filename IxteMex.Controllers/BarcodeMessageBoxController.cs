/*
 * Closes the barcode message popup as soon as a product barcode is scanned. The popup result is
 * the WithBarcode variant together with the scanned barcode.
 */
namespace IxteMex.Controllers
{
	using System;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.Framework.Attributes.JetBrains;
	using Common.MessageBox;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using Core;
	using Core.Interfaces;

	/// <summary>
	/// Контроллер окна сообщения от баркода.
	/// </summary>
	internal sealed class BarcodeMessageBoxController : PopupController
	{
		public BarcodeMessageBoxController([NotNull] IBarcodeMessageBoxModel model, IInputObservable inputEvents, IPopup popup) : base(popup)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			if (inputEvents == null)
				throw new ArgumentNullException("inputEvents");

			AddDisposable(inputEvents.ProductBarcodeScanned.Subscribe(e =>
				{
					// A scan that arrives after the controller is disposed is ignored, so the
					// popup is not closed again.
					if (Disposed)
					{
						return;
					}

					popup.Close((BarcodeMessageBoxVariants.WithBarcode, e.Value.Barcode));
				}));
		}
	}
}
