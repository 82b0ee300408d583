/*
 * Contract for a disposable holder of a model state that raises property change events and can be
 * reset to its initial state.
 */
using System;
using System.ComponentModel;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// The out modifier makes TModel covariant, so a keeper of a derived model can be used where a
    /// keeper of a base model is expected.
    /// </summary>
    public interface IModelStateKeeper<out TModel> : INotifyPropertyChanged, IDisposable where TModel : class, IDisposable
    {
        TModel State { get; }
        void ResetToInitialState();
    }
}
