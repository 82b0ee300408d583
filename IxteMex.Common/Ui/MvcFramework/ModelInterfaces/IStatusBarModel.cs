/*
 * Defines the status bar model: an observable list of status items and a settable WPF brush for
 * the top bar.
 */
using System.Windows.Media;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IStatusBarModel
	{
		IReadOnlyObservableCollection<StatusBarItemState> Statuses { get; }

		Brush TopBarPanelBrush { get; set; }
	}
}
