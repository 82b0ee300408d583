/*
 * Declares a disposable controller exposing a get-only combo edit model.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;

namespace IxteMex.Controllers.Interfaces
{
    public interface IComboEditController : IDisposable
    {
        IComboEditModel Model { get; }
    }
}
