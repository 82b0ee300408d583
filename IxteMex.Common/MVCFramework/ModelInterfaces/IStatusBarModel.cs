/*
 * Status bar: a read-only observable list of status item states and a settable top panel brush.
 */
using System.Windows.Media;
using Brarovo.CashServer.Services;
using Brarovo.Common;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IStatusBarModel
    {
        IReadOnlyObservableCollection<StatusBarItemState> Statuses { get; }
        Brush TopBarPanelBrush { get; set; }
    }
}
