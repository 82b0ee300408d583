/*
 * Holds the state of an address search as WPF dependency properties: the addresses given at
 * construction, found address items exposed through a read-only view, a count of found addresses
 * that outside code can only read, and a settable selected address string.
 */
using System.Collections.Generic;
using System.Windows;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model.Search
{
    internal sealed class AddressSearchModel : DisposableModelBase<AddressSearchModel>, IAddressSearchModel
    {
        /// <summary>
        /// The key stays private, so only this class can write FoundAddressCount; outside code only
        /// gets the public DependencyProperty taken from it.
        /// </summary>
        private static readonly DependencyPropertyKey FoundAddressCountPropertyKey = RegisterReadOnly<int>(o => o.FoundAddressCount);
        public static readonly DependencyProperty FoundAddressCountProperty = FoundAddressCountPropertyKey.DependencyProperty;

        public static readonly DependencyProperty SelectedAddressProperty = Register<string>(o => o.SelectedAddress);

        private readonly ObservableCollectionEx<IAddressItemSearchModel> foundAddresses = new ObservableCollectionEx<IAddressItemSearchModel>();

        /// <summary>
        /// Callers can watch changes through this view but cannot add or remove items.
        /// </summary>
        public IReadOnlyObservableCollection<IAddressItemSearchModel> FoundAddresses => foundAddresses.ReadOnlyView;

        public IReadOnlyCollection<IAddressModel> Addresses { get; }

        public AddressSearchModel(IReadOnlyCollection<IAddressModel> addresses)
        {
            Addresses = addresses;
        }

        public int FoundAddressCount
        {
            get => (int)GetValue(FoundAddressCountProperty);
            // Writing a read-only dependency property needs its key; calling SetValue with the
            // public property would throw.
            private set => SetValue(FoundAddressCountPropertyKey, value);
        }

        public string SelectedAddress
        {
            get => (string) GetValue(SelectedAddressProperty);
            set => SetValue(SelectedAddressProperty, value);
        }
    }
}
