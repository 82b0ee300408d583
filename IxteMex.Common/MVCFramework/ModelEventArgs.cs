using System;
using System.Windows;

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Event arguments passing a model between a view and its controller.
    /// </summary>
    /// <typeparam name="T">Model type.</typeparam>
    public sealed class ModelEventArgs<T> : IxteMex.Common.MvcFramework.ModelEventArgsBase<T>
    {
        /// <summary>
        /// The element the routed event came from; null when the args were made from a model only.
        /// </summary>
        internal FrameworkElement Control { get; }

        public ModelEventArgs(T model)
            : base(model)
        {
        }

        public ModelEventArgs(T model, FrameworkElement control)
            : base(model)
        {
            Control = control;
        }
    }

    /// <summary>
    /// Pairs a model with a value, for example a product model with the barcode scanned for it.
    /// </summary>
    /// <typeparam name="TModel">Model type.</typeparam>
    /// <typeparam name="TValue">Value type.</typeparam>
    public sealed class ModelEventArgs<TModel, TValue> : EventArgs
    {
        public TModel Model { get; }
        public TValue Value { get; }

        public ModelEventArgs(TModel model, TValue value)
        {
            Model = model;
            Value = value;
        }
    }
}
