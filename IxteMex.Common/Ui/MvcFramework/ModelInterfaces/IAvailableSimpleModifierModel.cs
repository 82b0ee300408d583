/*
 * Combines the modifier base and leaf contracts with a fixed simple choice binding and makes the
 * model disposable.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IAvailableSimpleModifierModel : IAvailableModifierModelBase, IAvailableLeafModifierModel, IDisposable
    {
        IFixedSimpleChoiceBinding ChoiceBinding { get; }
    }
}
