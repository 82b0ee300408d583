using System;
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// Аргументы события для взаимодействия модели и комнтроллера.
    /// </summary>
    /// <typeparam name="T">Тип модели.</typeparam>
    public sealed class ModelEventArgs<T> : IxteMex.Common.MvcFramework.ModelEventArgsBase<T>
    {
        /// <summary>
        /// Internal, so only this assembly sees the source control; outside code gets the model and
        /// the routed event arguments.
        /// </summary>
        internal FrameworkElement Control { get; }
        public RoutedEventArgs OriginalEventArgs { get; }

        /// <summary>
        /// With this constructor Control and OriginalEventArgs stay null.
        /// </summary>
        public ModelEventArgs(T model)
            : base(model)
        {
        }

        public ModelEventArgs(T model, FrameworkElement control, RoutedEventArgs originalEventArgs)
            : base(model)
        {
            Control = control;
            OriginalEventArgs = originalEventArgs;
        }
    }

    /// <summary>
    /// Аргументы события для взаимодействия модели и комнтроллера.
    /// </summary>
    /// <typeparam name="TModel">Тип модели.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    public sealed class ModelEventArgs<TModel, TValue> : EventArgs
    {
        public TModel Model { get; }
        public TValue Value { get; }
        /// <summary>
        /// Pairs a model with a value, for example a product model with the barcode that was
        /// scanned for it.
        /// </summary>
        public ModelEventArgs(TModel model, TValue value)
        {
            Model = model;
            Value = value;
        }
    }
}
