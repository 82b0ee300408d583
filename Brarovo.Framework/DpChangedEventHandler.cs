using System.Windows;

namespace Brarovo.Framework
{
    /// <summary>
    ///   Стандартный обработчик для сигналов об изменении свойств DependencyProperty.
    /// </summary>
    /// <typeparam name="TProp"> Тип свойства. </typeparam>
    /// <param name="sender"> Отправитель сигнала. </param>
    /// <param name="args"> Аргументы сигнала. </param>
    public delegate void DpChangedEventHandler<TProp>(object sender, DpChangedEventArgs<TProp> args);
}
