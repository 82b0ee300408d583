/*
 * Address search state: a settable query, observable read-only matches and the full address list;
 * disposable.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAddressSearchModel : IDisposable
    {
        string SelectedAddress { get; set; }
        IReadOnlyObservableCollection<IAddressItemSearchModel> FoundAddresses { get; }
        IReadOnlyCollection<IAddressModel> Addresses { get; }
    }
}
