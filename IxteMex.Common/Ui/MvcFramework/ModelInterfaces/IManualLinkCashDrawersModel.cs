/*
 * Exposes an editable collection of cash drawer link models for manual linking.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IManualLinkCashDrawersModel : IDisposable {
        ObservableCollectionEx<ICashDrawerLinkModel> Items { get; }
    }
}
