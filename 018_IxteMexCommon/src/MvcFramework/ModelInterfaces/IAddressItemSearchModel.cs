/*
 * Pairs an address model with the text it matched in a search.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAddressItemSearchModel
    {
        IAddressModel Address { get; }
        string MatchText { get; }
    }
}
