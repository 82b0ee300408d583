/*
 * Report row in the close-session report list, with checked, enabled and corrupted flags.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IReportCloseInfoModel : IReportBaseCloseInfoModel
    {
        IReport Report { get; }

        bool IsChecked { get; set; }

        bool IsEnabled { get; set; }

        bool IsCorrupted { get; set; }
    }
}
