/*
 * View model contract around a plugin toggle button: editable caption, checked state and icon
 * string, plus a read-only Geometry icon.
 */
using Brarovo.CashServer.Services.Api.Buttons;
using System.Windows.Media;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Buttons
{

    public interface IPluginToggleButtonModel
    {
        IPluginToggleButton Source { get; }

        string IconString { get; set; }
        string Caption { get; set; }
        bool IsChecked { get; set; }

        Geometry Icon { get; }
    }
}
