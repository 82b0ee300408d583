/*
 * Holds whatever card is assigned to Card; the model itself does not read, check or clear it.
 */
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public sealed class MagnetCardListenerModel : DisposableModelBase<MagnetCardListenerModel>, IMagnetCardListenerModel
    {
        public GeneralCard Card { get; set; }
    }
}
