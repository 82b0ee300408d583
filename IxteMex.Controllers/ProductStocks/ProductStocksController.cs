/*
 * Drives the product stocks screen. It moves the selection over stock tiles laid out by row and
 * column, opens an actions popup for a stock, and writes off all stocks after a confirmation and a
 * permission check. The model's SelectedStock is shared state, set both by the popup event and by
 * the arrow keys. Write-off can be started by the WriteoffAllProductStocks event or by the Delete
 * key, and both go through the same method.
 */
using System;
using JetBrains.Annotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Exceptions.ProductStocks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Wiring;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Events = IxteMex.Common.Ui.MvcFramework.Events;
using JetBrains.Annotations;

namespace IxteMex.Controllers.ProductStocks
{
	[UsedImplicitly]
	internal sealed class ProductStocksController : Core.Controller, IKeyboardController
	{
		private readonly IProductStocksModel model;

		internal ProductStocksController(IProductStocksModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			this.model = model;

			Events.WriteoffAllProductStocks += (s, e) => WriteoffAllProductStocks();
			Events.ShowProductStockActionsPopup += ShowProductStockActionPopup;
		}

		private void WriteoffAllProductStocks()
		{
			// Confirmation comes before the permission prompt, and cancelling either one returns
			// without calling the service.
			if (!MessageBox.ShowOkCancel(ProductStocksLocalResources.WriteoffAllConfirmationMessage, ProductStocksLocalResources.WriteoffActionMessageTitle))
			{
				return;
			}

			// A null result means permission was not granted. Otherwise, its User is passed to
			// WriteoffAll.
			var authData = MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_WRITEOFF_CREATE);

			if (authData == null)
			{
				return;
			}

			try
			{
				// Each settings exception becomes a formatted error naming the product's kitchen
				// name plus the group, cooking place type or cooking place involved. A lost server
				// connection shows a fixed message, and any other exception propagates to the
				// caller.
				ViewManager.ExecuteWithProgressBar(
					Services.ProductStocks.WriteoffAll(authData.User),
					ProductStocksLocalResources.WriteoffActionProgressText
				);
			}
			catch (InvalidCookingPlaceTypeSettingsException exception)
			{
				var message = string.Format(
					ProductStocksLocalResources.InvalidCookingPlaceTypeSettingsMessageFormat,
					exception.Product.GetKitchenNameOrDefault()
				);
				MessageBox.ShowError(message);
			}
			catch (InvalidCookingPlaceMapSettingsException exception)
			{
				var message = string.Format(
					ProductStocksLocalResources.InvalidCookingPlaceMapSettingsMessageFormat,
					exception.Product.GetKitchenNameOrDefault(),
					exception.Group.Name,
					exception.CookingPlaceType.Name
				);
				MessageBox.ShowError(message);
			}
			catch (InvalidCookingPlaceStoreSettingsException exception)
			{
				var message = string.Format(
					ProductStocksLocalResources.InvalidCookingPlaceStoreSettingsMessageFormat,
					exception.Product.GetKitchenNameOrDefault(),
					exception.CookingPlace.Name
				);
				MessageBox.ShowError(message);
			}
			catch (ServerConnectionException)
			{
				MessageBox.ShowError(ProductStocksLocalResources.ServerConnectionFailedMessage);
			}
		}

		private void ShowProductStockActionPopup(object a, Common.Ui.MvcFramework.ModelEventArgs<IProductStockModel> args)
		{
			// The selection is set before the popup opens, so arrow keys continue from the stock
			// the popup was opened for.
			model.SelectedStock = args.Model;

			ViewManager.ShowProductStockActionsPopup(args.Model);
		}

		public void HandleKeyPress(KeyEventArgs e)
		{
			// Arrow keys and Return do nothing without a selection, yet they still reach the
			// e.Handled line below.
			var selectedStock = model.SelectedStock;

			switch (e.Key)
			{
				case Key.Escape:
					Events.OnLockUI(null);
					break;

				case Key.Return:
					if (selectedStock == null)
					{
						break;
					}
					
					ViewManager.ShowProductStockActionsPopup(selectedStock);
					break;

				case Key.Pause:
					Events.OnSwitchToAdditionalOperations(null);
					break;

				case Key.Up:
					if (selectedStock == null)
					{
						break;
					}

					// Picks the nearest stock above in the same column, skipping gaps. For
					// example, with stocks in rows 0, 1 and 4 and row 4 selected, rows 0 and 1
					// qualify and row 1 is chosen. If nothing lies above, the selection stays
					// where it is. Down, Left and Right follow the same rule along their
					// direction.
					model.SelectedStock = model.Stocks
						.Where(stock => stock.ColumnIndex == selectedStock.ColumnIndex && stock.RowIndex < selectedStock.RowIndex)
						.OrderByDescending(stock => stock.RowIndex)
						.FirstOrDefault() ?? selectedStock;

					break;

				case Key.Down:
					if (selectedStock == null)
					{
						break;
					}

					model.SelectedStock = model.Stocks
						.Where(stock => stock.ColumnIndex == selectedStock.ColumnIndex && stock.RowIndex > selectedStock.RowIndex)
						.OrderBy(stock => stock.RowIndex)
						.FirstOrDefault() ?? selectedStock;

					break;

				case Key.Left:
					if (selectedStock == null)
					{
						break;
					}

					model.SelectedStock = model.Stocks
						.Where(stock => stock.RowIndex == selectedStock.RowIndex && stock.ColumnIndex < selectedStock.ColumnIndex)
						.OrderByDescending(stock => stock.ColumnIndex)
						.FirstOrDefault() ?? selectedStock;

					break;

				case Key.Right:
					if (selectedStock == null)
					{
						break;
					}

					model.SelectedStock = model.Stocks
						.Where(stock => stock.RowIndex == selectedStock.RowIndex && stock.ColumnIndex > selectedStock.ColumnIndex)
						.OrderBy(stock => stock.ColumnIndex)
						.FirstOrDefault() ?? selectedStock;

					break;

				case Key.Delete:
					WriteoffAllProductStocks();
					break;

				// Unlisted keys return before e.Handled is set, so other handlers can still
				// process them.
				default:
					return;
			}

			e.Handled = true;
		}
	}
}
