/*
 * Shared close-list state for an order: whether it is editable and whether it is marked to close.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IOrderBaseCloseInfoModel
	{
		bool IsEditable { get; }
		bool IsToClose { get; set; }
	}
}
