/*
 * Phone call panel: AddNewCall and RemoveCall change the current calls, and CurrentVisibleCalls is
 * a read-only observable view of them. Flags record whether the panel is enabled, interactive,
 * expanded and available on the current screen.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.UI.Services;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ITapiModel
    {
        void AddNewCall(ICallInfo callInfo, string normalizedPhone, string displayName);
        void RemoveCall(ICallInfo callInfo);

        ObservableCollectionEx<ITapiCallInfoModel> CurrentCalls { get; }
        IReadOnlyObservableCollection<ITapiCallInfoModel> CurrentVisibleCalls { get; }

        int CallsCount { get; }

        bool MenuExpanded { get; set; }

        bool TapiEnabled { get; set; }

        bool Interactive { get; set; }

        bool TapiAvailableOnCurrentScreen { get; set; }

        bool TapiPanelWithCallsVisibleOnCurrentScreen { get; }
    }
}
