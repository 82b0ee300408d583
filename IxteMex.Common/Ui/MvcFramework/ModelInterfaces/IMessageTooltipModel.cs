/*
 * Extends the tooltip contract with a read-only message text.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IMessageTooltipModel: ITooltipModel {
        string Message { get; }
    }
}
