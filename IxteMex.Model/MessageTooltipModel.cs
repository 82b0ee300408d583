/*
 * Holds a tooltip's text and the UI element it belongs to. Both values are set once in the
 * constructor and cannot change afterward.
 */
namespace IxteMex.Model
{
    using System.ComponentModel.Composition;
    using System.Windows;

    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

    /// <summary>
    /// With the non-shared creation policy, each import gets a new instance, so every tooltip keeps
    /// its own sender and message.
    /// </summary>
    [Export(typeof(IMessageTooltipModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [PartMetadata(ModelInfo.ModelName, typeof(MessageTooltipModel))]
    internal sealed class MessageTooltipModel : IMessageTooltipModel
    {
        public MessageTooltipModel(FrameworkElement sender, string message)
        {
            Sender = sender;
            Message = message;
        }

        public FrameworkElement Sender { get; }

        /// <summary>
        /// Что выводится во всплывающей подсказке?
        /// </summary>
        public string Message { get; }
    }
}
