/*
 * Handles product selection, barcode scans, product search and toolbar clicks in the barcode
 * editor, and uses them to print price tickets. Scans, manual selection and search results all end
 * in the shared barcode model, which holds the selected product and container. For goods sold by
 * balance, selecting a product goes straight on to amount entry and printing. Every print path
 * first checks that the section has a barcode printer. It then may ask whether to print without a
 * valid barcode, and finally asks for an amount or a ticket count.
 */
namespace IxteMex.Controllers
{
	using System;
	using System.Windows;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.Framework.Attributes.JetBrains;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using IxteMex.Localization.Resources;
	using Core;
	using Brarovo.Framework.Common.Barcodes;

	/// <summary>
	/// Контроллер редактора баркодов.
	/// </summary>
	internal sealed class BarcodeEditController : Controller
	{
		/// <summary>
		/// Shared state for all handlers: every print path reads the selected product and container
		/// back from this model, so selection must happen before printing.
		/// </summary>
		private readonly IBarcodeModel barcodeModel;

		public BarcodeEditController(IBarcodeModel barcodeModel, IInputObservable inputEvents)
		{
			if (barcodeModel == null)
				throw new ArgumentNullException("barcodeModel");
			if (inputEvents == null)
				throw new ArgumentNullException("inputEvents");

			this.barcodeModel = barcodeModel;

			// Scan subscriptions are handed to AddDisposable, while the Events handlers below are
			// attached with +=.
			AddDisposable(inputEvents.ProductBarcodeScanned.Subscribe(Events_ProductBarcodeScanned));
			AddDisposable(inputEvents.ProductWithAmountBarcodeScanned.Subscribe(Events_ProductWithAmountBarcodeScanned));

			Events.ProductSelected += Events_ProductSelected;
			Events.FindProductPopup += Events_FindProduct;
			Events.OrderItemQuantityChange += Events_OrderItemQuantityChange;
			Events.PrintBarcodeLabelClick += Events_PrintBarcodeLabelClick;
			Events.ShowAllProductsInMenu += Events_ShowAllProductsInMenu;
			Events.ShowOnlyOnOfferProductsInMenu += Events_ShowOnlyOnOfferProductsInMenu;
		}

		/// <summary>
		/// The amount carried in the barcode is not used; the product goes through the same path as
		/// a manual selection, with the default container.
		/// </summary>
		private void Events_ProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e)
		{
			SelectProduct(e.Model);
		}

		private void Events_ProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e)
		{
			// The product is set first and the container list refreshed before a container is
			// assigned, the same order SelectProduct uses.
			barcodeModel.SelectedProduct = e.Model.BaseProduct;
			barcodeModel.UpdateContainers();
			// The scanned container is used instead of the default container, and it is set
			// before weighed goods go to amount entry and printing.
			barcodeModel.SelectedContainer = e.Value;
			if (e.Model.BaseProduct.UseBalanceForSell)
			{
				SetAmountAndPrintPriceTicket();
			}
		}

		private void Events_ProductSelected(object sender, ModelEventArgs<IProductModel> e)
		{
			SelectProduct(e.Model);
		}

		[AutoFormatted]
		private void SelectProduct(IProductModel product)
		{
			barcodeModel.SelectedProduct = product.BaseProduct;
			barcodeModel.UpdateContainers();
			// A manual selection always starts from the default container.
			barcodeModel.SelectedContainer = barcodeModel.DefaultContainer;
			if (product.BaseProduct.UseBalanceForSell)
			{
				SetAmountAndPrintPriceTicket();
			}
		}

		private void Events_PrintBarcodeLabelClick(object sender, RoutedEventArgs e)
		{
			// Without a printer the user only sees a warning, and no further dialog opens.
			if (!ValidateBarcodePrinter()) return;

			var product = barcodeModel.SelectedProduct;
			var container = barcodeModel.SelectedContainer;

			Action printAction;

			if (product.UseBalanceForSell)
			{
				// A container with its own barcode prints a ticket for that container, after an
				// EAN-13 check. Without one, the product article is checked and the ticket carries
				// the container amount. Answering No to the confirmation cancels printing.
				if (container.Barcode.Length > 0)
				{
					if (!BarcodeEan13.IsValid(container.Barcode) && !ShouldPrintPriceTicketWithoutBarcode(
						string.Format(BarcodeEditorLocalResources.InvalidContainerBarcodeMessageTemplate, container.Barcode)))
					{
						return;
					}
					// The chosen print call is captured so the count popup is shown once and the
					// same action is repeated.
					printAction = () => PrintManager.PrintPriceTicket(product, container);
				}
				else
				{
					if (!product.IsValidForBarcode && !ShouldPrintPriceTicketWithoutBarcode(
						string.Format(BarcodeEditorLocalResources.InvalidArticleForBarcodeMessageTemplate, product.Num)))
					{
						return;
					}
					printAction = () => PrintManager.PrintPriceTicket(product, container.Container.Amount);
				}
			}
			else
			{
				if (container.Barcode.Length > 0)
				{
					if (!BarcodeEan13.IsValid(container.Barcode) && !ShouldPrintPriceTicketWithoutBarcode(
						string.Format(BarcodeEditorLocalResources.InvalidContainerBarcodeMessageTemplate, container.Barcode)))
					{
						return;
					}
					printAction = () => PrintManager.PrintPriceTicket(product, container);
				}
				else
				{
					if (!product.IsValidForBarcode && !ShouldPrintPriceTicketWithoutBarcode(
						string.Format(BarcodeEditorLocalResources.InvalidArticleForBarcodeMessageTemplate, product.Num)))
					{
						return;
					}
					printAction = () => PrintManager.PrintPriceTicket(product, container.Container.Amount);
				}
			}

			// A null count means the popup was cancelled; a count of zero prints nothing.
			var ticketsCount = ViewManager.ShowPriceTicketsCountPopup();
			if (ticketsCount == null) return;

			for (var i = 0; i < ticketsCount; i++)
				printAction();
		}

		[AutoFormatted]
		private void SetAmountAndPrintPriceTicket()
		{
			if (!ValidateBarcodePrinter()) return;

			var product = barcodeModel.SelectedProduct;

			if (!product.IsValidForBarcode && !ShouldPrintPriceTicketWithoutBarcode(string.Format(BarcodeEditorLocalResources.InvalidArticleForBarcodeMessageTemplate, product.Num))) return;

			// Limits depend on the barcode format: with EAN-128 the weight limit is 999.999,
			// otherwise 99.999, and the piece limit comes from the matching barcode class.
			var useEan128 = Services.Config.CafeSetup.Instance.UseEan128;
			var articleBalanceMax = useEan128 ? 999.999m : 99.999m;
			var articleQuantityMax = useEan128 ? BarcodeCode128.GetMaxAmount(false) : BarcodeEan13.ProductPieceAmountMax;
			const decimal articleAmountStep = 0.001m;

			// The entered amount is later multiplied by this package amount to get the printed
			// amount.
			var packageAmount = barcodeModel.SelectedContainer.Container.Amount;

			decimal? amount;

			// For an implicit container the user enters the amount itself, starting at 1 in steps
			// of 0.001.
			if (barcodeModel.SelectedContainer.Container.IsImplicit)
			{
				if (product.UseBalanceForSell)
				{
					amount = ViewManager.ShowAmountEditPopup(product, decimal.One, articleAmountStep, articleBalanceMax);
				}
				else
				{
					amount = ViewManager.ShowAmountEditPopup(product, decimal.One, articleAmountStep, articleQuantityMax, false, articleBalanceMax);
				}
			}
			else
			{
				// For a real package the user enters a whole number of packages, capped so the
				// total stays within the limit. Example: a weighed product in 0.5 packages gives
				// 99.999 / 0.5 = 199.998, so at most 199. A package of 150 gives 0.67, so the
				// warning is shown instead.
				var maxFreeBalance = product.UseBalanceForSell ? 99.999m : BarcodeEan13.ProductPieceAmountMax;
				var amountRaw = maxFreeBalance / packageAmount;

				if (amountRaw < decimal.One)
				{
					MessageBox.ShowOk(string.Format(BarcodeEditorLocalResources.InvalidProductAmountForBarcodeMessageTemplate, maxFreeBalance), CommonUILocalResources.AttentionWithExclamation);
					return;
				}

				amount = ViewManager.ShowAmountEditPopup(product, decimal.One, decimal.One, (int) amountRaw, true);
			}

			if (amount == null) return;

			// Weighed goods print a single ticket; piece goods ask how many copies to print.
			int? copiesCount = 1;

			if (!product.UseBalanceForSell)
			{
				copiesCount = ViewManager.ShowPriceTicketsCountPopup();
			}

			if (copiesCount == null) return;

			for (var i = 0; i < copiesCount; i++)
				PrintManager.PrintPriceTicket(product, amount.Value * packageAmount);
		}

		[AutoFormatted]
		private bool ShouldPrintPriceTicketWithoutBarcode(string message)
		{
			// The question goes on a new line after the reason, and the method returns true only
			// when the user answers Yes.
			var batchMessage = message
				+ Environment.NewLine + BarcodeEditorLocalResources.PrintPriceTicketWithoutBarcodeQuestion;
			return MessageBox.ShowYesNo(batchMessage, BarcodeEditorLocalResources.BarcodeText);
		}

		[AutoFormatted]
		private bool ValidateBarcodePrinter()
		{
			// The printer is looked up on the restaurant section of the model's section.
			if (barcodeModel.Section.RestaurantSection.BarcodePrinter != null) return true;

			MessageBox.ShowOk(BarcodeEditorLocalResources.NoBarcoderPrinterWarning, CommonUILocalResources.Print);
			return false;
		}

		private void Events_OrderItemQuantityChange(object sender, RoutedEventArgs e)
		{
			SetAmountAndPrintPriceTicket();
		}

		private void Events_FindProduct(object sender, ModelEventArgs<IDynamicRegionModel> e)
		{
			// A null result means the search was cancelled.
			var res = ViewManager.ShowProductSearchPopup(e.Model.Filter, e.Model.HierarchicalMenu.ProductPriceProvider);
			if (res == null)
			{
				return;
			}

			var product = res.Product;
			var barcodeContainer = res.Barcode;

			// A result found through a barcode is raised again as a scan, so its container is
			// used. Any other result is raised as a plain product selection, which uses the
			// default container.
			if (barcodeContainer != null)
			{
				ViewManager.InputEvents.OnProductBarcodeScanned(new ModelEventArgs<IProductModel, BarcodeContainer>(product, barcodeContainer));
			}
			else
			{
				Common.Ui.MvcFramework.Events.OnProductSelected(this, product);
			}
		}

		private void Events_ShowAllProductsInMenu(object sender, RoutedEventArgs routedEventArgs)
		{
			SetProductsVisibility(true);
		}

		private void Events_ShowOnlyOnOfferProductsInMenu(object sender, RoutedEventArgs routedEventArgs)
		{
			SetProductsVisibility(false);
		}

		private void SetProductsVisibility(bool showAllProducts)
		{
			// The choice is saved in the configuration and also applied to the current model.
			Services.Config.ShowAllProductsInBarcodeEditor = showAllProducts;
			barcodeModel.ShowAllProductsInMenu = showAllProducts;
		}
	}
}
