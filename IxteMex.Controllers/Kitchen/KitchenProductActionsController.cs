/*
 * Runs the kitchen popup that changes the processing status of an order's products: either all
 * product models of the model, or a chosen amount of the current item. Input arrives in two ways:
 * through static framework events subscribed in the constructor (amount editing and per-status
 * buttons), and through key presses in HandleKeyPress. Each status change goes through
 * SaveKitchenProductStatus, SetNextStatus or SetPreviousStatus. These pass the work to the kitchen
 * status operations together with the kitchen screen controller, and then the popup is closed. The
 * amount handlers only edit CurrentAmountToChange, which later decides whether a save targets one
 * item amount or every product model.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Kitchen
{
	internal sealed class KitchenProductActionsController : PopupController, IKeyboardController
	{
		/// <summary>
		/// The model that the keyboard shortcuts act on. Event handlers use the model carried in
		/// their event args instead.
		/// </summary>
		private readonly IKitchenProductActionModel model;
		/// <summary>
		/// Passed through unchanged to every status-change call so the kitchen screen can be
		/// updated.
		/// </summary>
		private readonly IKitchenScreenController kitchenScreenController;


		public KitchenProductActionsController(IPopup popup, IKitchenProductActionModel productActionModel,
		                                       IKitchenScreenController kitchenScreenController) : base(popup)
		{
			model = productActionModel;
			this.kitchenScreenController = kitchenScreenController;

			// Hooks this instance onto shared static framework events. A handler runs whenever the
			// matching button anywhere raises that event.
			Common.Ui.MvcFramework.Events.EarlyProcessingAmountSetValue +=
				Events_EarlyProcessingAmountSetValue;
			Common.Ui.MvcFramework.Events.EarlyProcessingAmountMinusOne +=
				Events_EarlyProcessingAmountMinusOne;
			Common.Ui.MvcFramework.Events.EarlyProcessingAmountPlusOne +=
				Events_EarlyProcessingAmountPlusOne;

			Common.Ui.MvcFramework.Events.SaveKitchenProductIdleStatus +=
				Events_SaveKitchenProductIdleStatus;
			Common.Ui.MvcFramework.Events.SaveKitchenProductProcessing1Status +=
				Events_SaveKitchenProductProcessing1Status;
			Common.Ui.MvcFramework.Events.SaveKitchenProductProcessing2Status +=
				Events_SaveKitchenProductProcessing2Status;
			Common.Ui.MvcFramework.Events.SaveKitchenProductProcessing3Status +=
				Events_SaveKitchenProductProcessing3Status;
			Common.Ui.MvcFramework.Events.SaveKitchenProductProcessing4Status +=
				Events_SaveKitchenProductProcessing4Status;

			Common.Ui.MvcFramework.Events.SaveKitchenProductProcessedStatus +=
				Events_SaveKitchenProductProcessedStatus;

			Common.Ui.MvcFramework.Events.SaveKitchenProductServedStatus +=
				Events_SaveKitchenProductServedStatus;

			Common.Ui.MvcFramework.Events.CloseAsemblyChartPopup +=
				Events_OnCloseAsemblyChartPopup;
		}

		/// <summary>
		/// Closing the assembly chart also closes this actions popup.
		/// </summary>
		private void Events_OnCloseAsemblyChartPopup(object sender, RoutedEventArgs e)
		{
			ClosePopup();
		}

		private void Events_EarlyProcessingAmountSetValue(object sender,
		                                                  Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			// Sender must be a FrameworkElement whose Tag holds a boxed decimal. Any other boxed
			// type fails the unboxing cast with an InvalidCastException.
			var frameworkElement = (FrameworkElement) sender;
			if (frameworkElement.Tag == null)
			{
				throw new InvalidOperationException("Tag cannot be null");
			}

			model.CurrentAmountToChange = (decimal) frameworkElement.Tag;
		}

		private void Events_EarlyProcessingAmountMinusOne(object sender,
		                                                  Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			// The amount never drops below 1 through this handler. For example, 3 becomes 2, and 1
			// stays 1. A null amount compares as false, so it is left untouched.
			const decimal minimalPlayloadRoundingAmount = 1m;

			if (e.Model.CurrentAmountToChange > minimalPlayloadRoundingAmount)
			{
				e.Model.CurrentAmountToChange -= minimalPlayloadRoundingAmount;
			}
		}

		private void Events_EarlyProcessingAmountPlusOne(object sender,
		                                                  Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			// Both values are required here because the new amount is clamped to the maximum.
			if (!e.Model.CurrentAmountMax.HasValue)
			{
				throw new InvalidOperationException("Max amount cannot be null");
			}
			if (!e.Model.CurrentAmountToChange.HasValue)
			{
				throw new InvalidOperationException("Current amount cannot be null");
			}
			// Adds one but never exceeds the maximum. For example, with a maximum of 3, an amount
			// of 2 becomes 3 and an amount of 3 stays 3.
			e.Model.CurrentAmountToChange =
				Math.Min(e.Model.CurrentAmountToChange.Value + Decimal.One,
						 e.Model.CurrentAmountMax.Value);
		}

		private void Events_SaveKitchenProductIdleStatus(object sender,
		                                                 Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			SaveKitchenProductStatus(e.Model, ProductProcessingStatus.Idle);
		}

		private void Events_SaveKitchenProductProcessing1Status(object sender,
		                                                         Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			SaveKitchenProductStatus(e.Model, ProductProcessingStatus.Processing1);
		}

		private void Events_SaveKitchenProductProcessing2Status(object sender,
		                                                         Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			SaveKitchenProductStatus(e.Model, ProductProcessingStatus.Processing2);
		}

		private void Events_SaveKitchenProductProcessing3Status(object sender,
		                                                         Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			SaveKitchenProductStatus(e.Model, ProductProcessingStatus.Processing3);
		}

		private void Events_SaveKitchenProductProcessing4Status(object sender,
		                                                         Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			SaveKitchenProductStatus(e.Model, ProductProcessingStatus.Processing4);
		}

		private void Events_SaveKitchenProductProcessedStatus(object sender,
		                                                       Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			SaveKitchenProductStatus(e.Model, ProductProcessingStatus.Processed);
		}

		private void Events_SaveKitchenProductServedStatus(object sender,
		                                                   Common.Ui.MvcFramework.ModelEventArgs<IKitchenProductActionModel> e)
		{
			SaveKitchenProductStatus(e.Model, ProductProcessingStatus.Served);
		}

		/// <summary>
		/// Applies an explicit status and then closes the popup. A null CurrentAmountToChange means
		/// "all product models of the model". Otherwise only CurrentItemModel is changed, for the
		/// chosen amount.
		/// </summary>
		private void SaveKitchenProductStatus(IKitchenProductActionModel productActionModel,
		                                      ProductProcessingStatus newStatus)
		{
			Log.Debug($@"{productActionModel.Order.ToLogString()}: trying to manually change {
				productActionModel.ToLogString()} to {newStatus}");

			// No amount was chosen, so every product model in the model moves to the new status.
			if (!productActionModel.CurrentAmountToChange.HasValue)
			{
				Controllers.GetKitchenStatusOperations()
				  .ChangeKitchenProductsStatus(productActionModel.Order, productActionModel.ProductModels,
											   newStatus, productActionModel.AllKitchenProducts,
											   kitchenScreenController);
			}
			else
			{
				// Wraps the single item and its amount in a one-element list of (item, amount)
				// pairs. For example, choosing 2 of a 5-portion item passes [(item, 2)].
				Controllers.GetKitchenStatusOperations()
				  .ChangeKitchenProductsStatus(productActionModel.Order,
											   new List<ValueTuple<IKitchenOrderItemModel,
															   decimal
											   >>
											   {(productActionModel.CurrentItemModel,
												 productActionModel.CurrentAmountToChange.Value)
											   }, newStatus, productActionModel.AllKitchenProducts,
											   kitchenScreenController);
			}

			ClosePopup();
		}

		/// <summary>
		/// Keyboard shortcuts for the popup. Keys that reach the end of the switch are marked
		/// handled. Unlisted keys return early and stay unhandled, so they can be processed
		/// elsewhere.
		/// </summary>
		public void HandleKeyPress(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
				case Key.Apps:
				case Key.Space:
				case Key.Back:
				case Key.Return:
					ClosePopup();
					break;

				// The plus keys always advance the status, even in recall mode, and then close the
				// popup.
				case Key.Add:
				case Key.OemPlus:
					SetNextStatus();
					ClosePopup();
					break;

				case Key.Subtract:
				case Key.OemMinus:
					SetPreviousStatus();
					ClosePopup();
					break;

				// Raises the additional-operations event without closing this popup.
				case Key.Pause:
					Common.Ui.MvcFramework.Events.OnSwitchToAdditionalOperations(null);
					break;

				// The letter keys map directly to fixed statuses. SaveKitchenProductStatus already
				// closes the popup, so no extra close is needed here.
				case Key.Q:
					SaveKitchenProductStatus(model, ProductProcessingStatus.Idle);
					break;
				case Key.W:
					SaveKitchenProductStatus(model, ProductProcessingStatus.Processing1);
					break;
				case Key.T:
					SaveKitchenProductStatus(model, ProductProcessingStatus.Processing2);
					break;
				case Key.Y:
					SaveKitchenProductStatus(model, ProductProcessingStatus.Processing3);
					break;
				case Key.U:
					SaveKitchenProductStatus(model, ProductProcessingStatus.Processing4);
					break;
				case Key.E:
					SaveKitchenProductStatus(model, ProductProcessingStatus.Processed);
					break;
				case Key.R:
					SaveKitchenProductStatus(model, ProductProcessingStatus.Served);
					break;

				case Key.Insert:
					InserButtonActions(e);
					break;

				// Opens the assembly chart for the first product model only. The key is marked
				// handled even when no chart is available.
				case Key.D0:
				case Key.NumPad0:
					if (model.CanShowProductAssemblyChart)
					{
						Common.Ui.MvcFramework.Events.OnShowProductAssemblyChart(model.ProductModels.First(), e);
					}

					break;

				default:
					return;
			}

			e.Handled = true; // отключаем всплытие
		}

		/// <summary>
		/// Insert either offers a choice or moves the status directly. When an assembly chart
		/// exists, a chooser lists two actions: a status move and opening the tech card. Without a
		/// chart, the status moves at once. The direction depends on recall mode: backward when
		/// recalling, forward otherwise. The popup is closed in both cases.
		/// </summary>
		private void InserButtonActions(KeyEventArgs e)
		{
			if (model.CanShowProductAssemblyChart)
			{
				// show popup with buttons
				using (var chooser = ModelFactory.GetChooser<string>(null))
				{
					if (model.AllKitchenProducts.IsRecallMode)
					{
						chooser.AddItem(KitchenDisplayLocalResources.MoveDishToThePrevState,
										SetPreviousStatus);
					}
					else
					{
						chooser.AddItem(KitchenDisplayLocalResources.MoveDishToTheNextState,
										SetNextStatus);
					}

					chooser.AddItem(CommonUILocalResources.OpenTechCard,
									() =>
									{
										Common.Ui.MvcFramework.Events.OnShowProductAssemblyChart(
																		  model.ProductModels
																			 .First(), e);
									});

					// Preselects the first entry, which is always the status move, so confirming
					// straight away performs it.
					chooser.SelectedItem = chooser.Items.FirstOrDefault();

					// The chooser is disposed when the using block ends, after this call returns.
					ViewManager.ShowChooserPopup(chooser, CommonUILocalResources.SelectActionTitle);
				}
			}
			else
			{
				if (model.AllKitchenProducts.IsRecallMode)
				{
					SetPreviousStatus();
				}
				else
				{
					SetNextStatus();
				}
			}

			ClosePopup();
		}

		/// <summary>
		/// Moves the model's product models one status forward via the status operations.
		/// </summary>
		private void SetNextStatus()
		{
			Controllers.GetKitchenStatusOperations()
			  .ChangeKitchenProductsStatusToNext(model.Order,
												 model.ProductModels, model.AllKitchenProducts,
												 kitchenScreenController, true);
		}

		/// <summary>
		/// Moves the model's product models one status back. This is used by the minus keys and by
		/// Insert in recall mode.
		/// </summary>
		private void SetPreviousStatus()
		{
			Controllers.GetKitchenStatusOperations()
			  .ChangeKitchenProductsStatusToPrevious(model.Order, model.ProductModels,
													model.AllKitchenProducts,
													kitchenScreenController);
		}
	}
}
