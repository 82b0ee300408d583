/*
 * Shows a popup while main cash is unavailable. It closes when main cash becomes available, or
 * when a shutdown attempt fails while main cash is connected.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using System;
using System.Windows;

namespace IxteMex.Controllers
{
	internal sealed class MainCashUnavailableController : PopupController
	{
		public MainCashUnavailableController(IPopup control) : base(control)
		{
			Events.MainCashAvailable += Events_MainCashAvailable;
			Events.ShutdownFromMainCashUnavailablePopup += Events_Shutdown;
		}

		/// <summary>
		/// Set during the shutdown attempt so a MainCashAvailable event raised meanwhile does not
		/// close the popup. Events_Shutdown makes the choice instead.
		/// </summary>
		private Boolean inPermissionCheck;

		private void Events_Shutdown(object sender, RoutedEventArgs e)
		{
			inPermissionCheck = true;
			var success = Controllers.GetSystemOperations().TryShutdownTerminal();
			inPermissionCheck = false;
			// A successful shutdown leaves the popup as it is.
			if (success)
				return;
			
			if (!Services.MainCash.IsConnected)
				return;
			ClosePopup();
		}

		private void Events_MainCashAvailable(object sender, RoutedEventArgs e)
		{
			if (inPermissionCheck)
				return;
			ClosePopup();
		}
	}
}
