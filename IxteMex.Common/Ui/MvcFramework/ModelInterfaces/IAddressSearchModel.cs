/*
 * Disposable search state with a settable selected-address string, an observable list of matches
 * and the known address models.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IAddressSearchModel : IDisposable {
		string SelectedAddress { get; set; }
		IReadOnlyObservableCollection<IAddressItemSearchModel> FoundAddresses { get; }
		IReadOnlyCollection<IAddressModel> Addresses { get; }
	}
}
