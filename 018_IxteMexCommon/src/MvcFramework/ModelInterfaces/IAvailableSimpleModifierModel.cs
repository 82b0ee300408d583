/*
 * A simple modifier option: the base and leaf modifier contracts plus a fixed simple choice
 * binding, and it is disposable.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAvailableSimpleModifierModel : IAvailableModifierModelBase, IAvailableLeafModifierModel, IDisposable
    {
        IFixedSimpleChoiceBinding ChoiceBinding { get; }
    }
}
