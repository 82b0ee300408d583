/*
 * Card track to bind and a nullable payments limit.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ClientCardBinding
{
    public interface IClientCardBindingModel
    {
        string CardTrack { get; }

        decimal? PaymentsLimit { get; }
    }
}
