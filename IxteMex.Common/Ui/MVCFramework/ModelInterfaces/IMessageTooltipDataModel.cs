/*
 * Supplies tooltip text through a method call rather than a property.
 */
namespace IxteMex.Common.Ui.MVCFramework.ModelInterfaces
{
    public interface IMessageTooltipDataModel
    {
        string GetTooltipMessage();
    }
}
