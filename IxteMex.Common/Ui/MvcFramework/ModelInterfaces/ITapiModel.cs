/*
 * Defines the telephony panel model. Calls are added with a normalized phone and a display name
 * and removed by their call info. They are kept in a full list and a visible subset, with a count
 * and panel flags.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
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
