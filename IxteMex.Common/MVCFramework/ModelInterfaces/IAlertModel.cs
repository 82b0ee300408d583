/*
 * Alert data: description text and a flag for the refresh button.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAlertModel
    {
        string Description { get; set; }
        bool ShowRefreshButton { get; set; }
    }
}
