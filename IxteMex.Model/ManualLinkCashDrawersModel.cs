/*
 * Exposes one observable list of cash drawer link models, created with the model and never
 * replaced, so views bound to it follow changes in its contents.
 */
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class ManualLinkCashDrawersModel : DisposableModelBase<ManualLinkCashDrawersModel>, IManualLinkCashDrawersModel
    {
        public ObservableCollectionEx<ICashDrawerLinkModel> Items { get; } =
            new ObservableCollectionEx<ICashDrawerLinkModel>();
    }
}
