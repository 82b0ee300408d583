/*
 * Adds a typed result for each of the three buttons plus a default result to the message box
 * model, all as plain auto-properties.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Параметризированная модель сообщения с возвратом значения
    /// </summary>
    internal class MessageBoxModel<TResult> : MessageBoxModel, IMessageBoxModel<TResult>
    {
        public TResult DefaultResult { get; set; }

        public TResult LeftButtonResult { get; set; }
        public TResult MiddleButtonResult { get; set; }
        public TResult RightButtonResult { get; set; }
    }
}
