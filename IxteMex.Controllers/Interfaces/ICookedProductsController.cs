/*
 * Lets a controller be told when a popup opens or closes, and reports whether a popup may be
 * shown.
 */
using System;

namespace IxteMex.Controllers.Interfaces
{
	public interface ICookedProductsController: IDisposable
	{
		void NotifyPopupOpened();
		void NotifyPopupClosed();
		bool CanShowPopup { get; }
	}
}
