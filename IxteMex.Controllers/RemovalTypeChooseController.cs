/*
 * Backs the removal-type popup. The constructor wires the selection-changed and OK events to
 * handlers that share the injected model. A selection is kept, or undone by clearing
 * SelectedOption and marking the event handled. OK sets Result true and closes the popup.
 */
using System;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер выбора типа удаления.
	/// </summary>
	internal sealed class RemovalTypeChooseController : PopupController
	{
		private readonly IRemovalTypeChooseModel removalTypeChooseModel;

		/// <summary>
		/// Создает контроллер выбора типа удаления.
		/// </summary>
		/// <param name="removalTypeChooseModel">Модель выбора типа удаления.</param>
		/// <param name="popup">Окно выбора типа удаления.</param>
		public RemovalTypeChooseController(IRemovalTypeChooseModel removalTypeChooseModel, IPopup popup)
			: base(popup)
		{
			if (removalTypeChooseModel == null)
				throw new ArgumentNullException("removalTypeChooseModel");

			this.removalTypeChooseModel = removalTypeChooseModel;
			Events.SelectedOptionSelectionChanged += Events_RemovalTypeSelectionChanged;
			Events.CommentedChooseOk += Events_RemovalTypeSelected;
		}

		void Events_RemovalTypeSelected(object sender, RoutedEventArgs e)
		{
			removalTypeChooseModel.Result = true;
			ClosePopup();
		}

		void Events_RemovalTypeSelectionChanged(object sender, RoutedEventArgs e)
		{
			var selectedOption = removalTypeChooseModel.SelectedOption;

			if (selectedOption == null)
			{
				e.Handled = true;
				return;
			}

			// The selection is kept without prompts when the option has no Account, or when there
			// are no items for purchase and this is a waiter station or the default cash
			// register's cafe session is open.
			if (selectedOption.Account == null /*без проведения*/
				|| ((!removalTypeChooseModel.AnyItemsForPurchase)
					&& (Services.LocalDevices.IsWaiterStation
						|| Services.CafeSessions.IsCafeSessionOpen(Services.LocalDevices.DefaultCashRegister)))) return;

			// With items for purchase, any option with an Account is refused. When the setup value
			// is ALL, a closed cafe session does not block the choice.
			if (removalTypeChooseModel.AnyItemsForPurchase)
			{
				MessageBox.ShowError(OrderScreenLocalResources.CantDeleteItemsForPurchase);
				e.Handled = true;
				removalTypeChooseModel.SelectedOption = null;
			}
			else if (Services.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession != CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL)
			{
				if (Services.LocalDevices.IsWaiterStation) return;
				// Declining the prompt withdraws the choice.
				if (!MessageBox.ShowYesNo(CommonUILocalResources.CannotDeleteWithWriteoffCafeSessionClosed, OrderScreenLocalResources.CafeSessionClosedTitle))
				{
					e.Handled = true;
					removalTypeChooseModel.SelectedOption = null;
					return;
				}

				// A non-null permission result opens the cafe-session opening screen. Otherwise
				// the choice is withdrawn.
				if (MessageBox.ShowCheckPermission(Permission.CAN_OPEN_CAFE_SESSION) != null)
				{
					ViewManager.TryToNavigateToCafeSessionOpen(Services.LocalDevices.DefaultCashRegister, true);
				}
				else
				{
					e.Handled = true;
					removalTypeChooseModel.SelectedOption = null;
				}
			}
		}
	}
}
