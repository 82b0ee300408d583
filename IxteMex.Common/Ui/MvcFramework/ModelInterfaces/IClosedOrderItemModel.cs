/*
 * Minimal closed order item contract, just a name; the other item models extend it.
 */
using System;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderItemModel
    {
        String Name { get; }
    }
}
