/*
 * Orders of a waiter's selected slot group, with flags for showing next and previous group
 * buttons.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IWaiterSelectedSlotGroupOrdersModel : IDisposable
    {
        IWaiterModel Waiter { get; }

        bool ShowGoToNextSlotGroupButton { get; }

        bool ShowGoToPreviousSlotGroupButton { get; }
    }
}
