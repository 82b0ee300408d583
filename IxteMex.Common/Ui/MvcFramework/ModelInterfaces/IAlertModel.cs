/*
 * Alert text plus a flag that toggles a refresh button.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IAlertModel
	{
		string Description { get; set; }
		bool ShowRefreshButton { get; set; }
	}
}
