/*
 * A numbered group of a waiter's order slots, with an index and first/last flags marking its place
 * among that waiter's groups.
 */
using System.Collections.Generic;
using Brarovo.Common;
using IxteMex.Common.Converters;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ISlotGroup : IWaiterItem
    {
        int Number { get; }

        IReadOnlyCollection<IWaiterSlot> Slots { get; }

        IWaiterModel Waiter { get; }

        bool IsFirst { get; }

        bool IsLast { get; }

        int ItemIndex { get; }
    }
}
