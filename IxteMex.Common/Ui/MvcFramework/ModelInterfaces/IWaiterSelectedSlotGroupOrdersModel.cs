/*
 * Defines the view of a waiter's selected slot group, with flags for the next and previous
 * buttons.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IWaiterSelectedSlotGroupOrdersModel : IDisposable
	{
		IWaiterModel Waiter { get; }

		bool ShowGoToNextSlotGroupButton { get; }

		bool ShowGoToPreviousSlotGroupButton { get; }
	}
}
