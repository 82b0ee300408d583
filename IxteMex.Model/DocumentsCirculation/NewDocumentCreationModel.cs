/*
 * Backs the creation of a new document: the user picks a payment type from a name-sorted list,
 * then a source store, target store and target customer from lists that the chosen payment type
 * supplies, while product and amount are carried along. Changing the payment type refills three
 * internal collections, which are shown through filtered read-only views, and re-picks the
 * selections. Derived flags such as CanFormDocument and the configuration-required warnings are
 * recomputed by a static dependency tracker that watches the selection properties and the views.
 * The constructor restores cached selections from the document settings and starts tracking only
 * after all initial values are set.
 */
using Brarovo.Common;
using Brarovo.Framework;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Model.DocumentsCirculation
{
    internal sealed class NewDocumentCreationModel : DisposableModelBase<NewDocumentCreationModel>, INewDocumentCreationModel
    {
        /// <summary>
        /// Shared by all instances: dependencies are registered once in the static constructor, and
        /// each instance joins through StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<NewDocumentCreationModel> Tracker = new DependenciesTracker<NewDocumentCreationModel>();


        /// <summary>
        /// Filled by SelectedPaymentTypeChanged with the payment type's stores; callers only see
        /// the filtered view below, which drops deleted stores.
        /// </summary>
        private readonly ObservableCollectionEx<IStore> sourceStoresInternal;
        private readonly ReadOnlyFilterCollection<IStore> visibleSourceStores;

        private readonly ObservableCollectionEx<IStore> targetStoresInternal;
        private readonly ReadOnlyFilterCollection<IStore> visibleTargetStores;

        /// <summary>
        /// Holds the payment type's candidate customers; the view below applies FilterCustomer, so
        /// system users who are not store representatives never reach the UI.
        /// </summary>
        private readonly ObservableCollectionEx<IUser> targetCustomersInternal;
        private readonly ReadOnlyFilterCollection<IUser> visibleTargetCustomers;

        /// <summary>
        /// The change callback rebuilds the store and customer lists and re-picks the selections
        /// whenever the payment type changes.
        /// </summary>
        public static readonly DependencyProperty SelectedPaymentTypeProperty = Register(o => o.SelectedPaymentType, SelectedPaymentTypeChanged_UpdateCache);

        public static readonly DependencyProperty SelectedSourceStoreProperty = Register(o => o.SelectedSourceStore);
        public static readonly DependencyProperty SelectedTargetStoreProperty = Register(o => o.SelectedTargetStore);
        public static readonly DependencyProperty SelectedTargetCustomerProperty = Register(o => o.SelectedTargetCustomer);

        /// <summary>
        /// Read-only to callers; only the tracker writes the value through the key.
        /// </summary>
        private static readonly DependencyPropertyKey CanFormDocumentPropertyKey = RegisterReadOnly(o => o.CanFormDocument);
        public static readonly DependencyProperty CanFormDocumentProperty = CanFormDocumentPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsSourceStoreDefinedByCookingPlaceTypePropertyKey = RegisterReadOnly(o => o.IsSourceStoreDefinedByCookingPlaceType);
        public static readonly DependencyProperty IsSourceStoreDefinedByCookingPlaceTypeProperty = IsSourceStoreDefinedByCookingPlaceTypePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsTargetStoreDefinedByCookingPlaceTypePropertyKey = RegisterReadOnly(o => o.IsTargetStoreDefinedByCookingPlaceType);
        public static readonly DependencyProperty IsTargetStoreDefinedByCookingPlaceTypeProperty = IsTargetStoreDefinedByCookingPlaceTypePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsPaymentTypeConfigurationForSourceStoreRequiredPropertyKey = RegisterReadOnly(o => o.IsPaymentTypeConfigurationForSourceStoreRequired);
        public static readonly DependencyProperty IsPaymentTypeConfigurationForSourceStoreRequiredProperty = IsPaymentTypeConfigurationForSourceStoreRequiredPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsPaymentTypeConfigurationForTargetStoreRequiredPropertyKey = RegisterReadOnly(o => o.IsPaymentTypeConfigurationForTargetStoreRequired);
        public static readonly DependencyProperty IsPaymentTypeConfigurationForTargetStoreRequiredProperty = IsPaymentTypeConfigurationForTargetStoreRequiredPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsPaymentTypeConfigurationForTargetCustomerRequiredPropertyKey = RegisterReadOnly(o => o.IsPaymentTypeConfigurationForTargetCustomerRequired);
        public static readonly DependencyProperty IsPaymentTypeConfigurationForTargetCustomerRequiredProperty = IsPaymentTypeConfigurationForTargetCustomerRequiredPropertyKey.DependencyProperty;

        public static readonly DependencyProperty ProductProperty = Register(o => o.Product);

        public static readonly DependencyProperty AmountProperty = Register(o => o.Amount);


        /// <summary>
        /// Each registration names a derived property key, the lambda that computes it, and the
        /// paths whose changes trigger a recomputation.
        /// </summary>
        static NewDocumentCreationModel()
        {
            // One path object is reused by every registration, so each derived value reacts to a
            // change of the selected payment type.
            ObjectPath.LinearPath selectedPaymentTypePathEvents = ObjectPath.CreatePath(SelectedPaymentTypeProperty);

            // Recomputed when the payment type, any of the three selections or either
            // cooking-place flag changes.
            Tracker.AddDependency(
                CanFormDocumentPropertyKey,
                m => m.GetCanFormDocument(),
                selectedPaymentTypePathEvents,
                SelectedSourceStoreProperty,
                SelectedTargetStoreProperty,
                SelectedTargetCustomerProperty,
                IsSourceStoreDefinedByCookingPlaceTypeProperty,
                IsTargetStoreDefinedByCookingPlaceTypeProperty);

            Tracker.AddDependency(
                IsSourceStoreDefinedByCookingPlaceTypePropertyKey,
                m => m.SelectedPaymentType?.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromCookingPlaceType,
                selectedPaymentTypePathEvents);

            Tracker.AddDependency(
                IsTargetStoreDefinedByCookingPlaceTypePropertyKey,
                m => m.SelectedPaymentType?.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromCookingPlaceType,
                selectedPaymentTypePathEvents);

            // True when the payment type expects a source store picked from a list but the
            // filtered view is empty; for example, a list of two stores that are both deleted
            // gives a count of 0 and the flag becomes true.
            Tracker.AddDependency(
                IsPaymentTypeConfigurationForSourceStoreRequiredPropertyKey,
                m =>
                    m.SelectedPaymentType?.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList
                    && m.visibleSourceStores.Count == 0,
                selectedPaymentTypePathEvents,
                ObjectPath.Create<NewDocumentCreationModel>(m => m.visibleSourceStores));

            Tracker.AddDependency(
                IsPaymentTypeConfigurationForTargetStoreRequiredPropertyKey,
                m =>
                    m.SelectedPaymentType?.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList
                    && m.visibleTargetStores.Count == 0,
                selectedPaymentTypePathEvents,
                ObjectPath.Create<NewDocumentCreationModel>(m => m.visibleTargetStores));

            // Unlike the store flags, this reads the payment type's own Customers list rather than
            // the filtered view, and is true only when a customer is needed but that list is
            // empty.
            Tracker.AddDependency(IsPaymentTypeConfigurationForTargetCustomerRequiredPropertyKey,
                m => m.SelectedPaymentType != null
                    && m.SelectedPaymentType.DestinationCustomerSelectionSettings.SelectionMode != CustomerSelectionMode.NotApplicable
                    && !m.SelectedPaymentType.DestinationCustomerSelectionSettings.Customers.Any(),
                selectedPaymentTypePathEvents,
                ObjectPath.Create<NewDocumentCreationModel>(m => m.visibleTargetCustomers));
        }


        /// <summary>
        /// Returns false when there is no payment type or when any selection the payment type
        /// requires is still null; the final check only concerns internal transfers.
        /// </summary>
        private bool GetCanFormDocument()
        {
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (SelectedPaymentType == null)
            {
                return false;
            }

            // ReSharper disable once InvertIf
            if (SelectedPaymentType.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList
                && SelectedSourceStore == null)
            {
                return false;
            }

            if (SelectedPaymentType.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList
                && SelectedTargetStore == null)
            {
                return false;
            }

            if (SelectedPaymentType.DestinationCustomerSelectionSettings.SelectionMode != CustomerSelectionMode.NotApplicable
                && SelectedTargetCustomer == null)
            {
                return false;
            }

            // For an internal transfer with source A and target A (the same object), the result is
            // false; with a null source, as when the source does not come from a list, the result
            // is true.
            return SelectedPaymentType.DocumentType != DocumentType.InternalTransfer
                || SelectedSourceStore == null
                || !ReferenceEquals(SelectedSourceStore, SelectedTargetStore);
        }

        /// <summary>
        /// Throws ArgumentNullException for null payment types; product and amount are stored as
        /// given.
        /// </summary>
        public NewDocumentCreationModel(IEnumerable<IConfigurablePaymentType> paymentTypes, IProduct product, decimal amount)
        {
            if (paymentTypes == null)
            {
                throw new ArgumentNullException(nameof(paymentTypes));
            }

            // The payment types are copied into a new collection sorted by name, so later changes
            // to the passed sequence do not appear here.
            PaymentTypes = new ReadOnlyObservableCollection<IConfigurablePaymentType>(new ObservableCollection<IConfigurablePaymentType>(paymentTypes.OrderBy(paymentType => paymentType.Name)));

            // The collections and views must exist before SelectedPaymentType is set below,
            // because its change callback clears and refills them.
            sourceStoresInternal = new ObservableCollectionEx<IStore>();
            targetStoresInternal = new ObservableCollectionEx<IStore>();
            targetCustomersInternal = new ObservableCollectionEx<IUser>();

            // AddDisposable ties each filter view's lifetime to this model.
            this.visibleSourceStores = AddDisposable(ReadOnlyFilterCollection<IStore>.Create(this.sourceStoresInternal, FilterStore));
            this.visibleTargetStores = AddDisposable(ReadOnlyFilterCollection<IStore>.Create(this.targetStoresInternal, FilterStore));
            this.visibleTargetCustomers = AddDisposable(ReadOnlyFilterCollection<IUser>.Create(this.targetCustomersInternal, FilterCustomer));

            // try to set cached value if exists
            // if not - try to set first item
            // if no items in list - do nothing

            var cachedSelectedDocumentType = Services.Config.DocumentSettings.LastSelectedDocumentType;
            // If the cached type is missing or not in the list, the first by name is taken, or
            // null when the list is empty; setting it runs SelectedPaymentTypeChanged, which fills
            // the lists and auto-picks stores.
            SelectedPaymentType = cachedSelectedDocumentType != null && PaymentTypes.Contains(cachedSelectedDocumentType)
                ? cachedSelectedDocumentType
                : PaymentTypes.FirstOrDefault();

            // A cached store only replaces the auto-picked one if it is present in the view just
            // built for the chosen payment type; the target customer is not restored from the
            // settings.
            var cachedSelectedSourceStore = Services.Config.DocumentSettings.LastSelectedSourceStore;
            if (cachedSelectedSourceStore != null && SourceStores.Contains(cachedSelectedSourceStore))
            {
                SelectedSourceStore = cachedSelectedSourceStore;
            }

            var cachedSelectedDestinationStore = Services.Config.DocumentSettings.LastSelectedDestinationStore;
            if (cachedSelectedDestinationStore != null && TargetStores.Contains(cachedSelectedDestinationStore))
            {
                SelectedTargetStore = cachedSelectedDestinationStore;
            }

            Product = product;
            Amount = amount;

            // Called last, after the initial selections, product and amount are in place.
            StartTracking(Tracker);
        }


        public ReadOnlyObservableCollection<IConfigurablePaymentType> PaymentTypes { get; }
        public IReadOnlyObservableCollection<IStore> SourceStores => this.visibleSourceStores;
        public IReadOnlyObservableCollection<IStore> TargetStores => this.visibleTargetStores;
        public IReadOnlyObservableCollection<IUser> TargetCustomers => this.visibleTargetCustomers;


        /// <summary>
        /// Hides deleted stores, and every store while no payment type is selected.
        /// </summary>
        private bool FilterStore(IStore store)
        {
            return SelectedPaymentType != null && !store.Deleted;
        }

        /// <summary>
        /// Example: a system user who is a store representative is shown, while a system user who
        /// is not is hidden; deleted users are always hidden.
        /// </summary>
        private bool FilterCustomer(IUser user)
        {
            return SelectedPaymentType != null && !user.Deleted && (!user.IsSystem || user.IsStoreRepresentative());
        }

        /// <summary>
        /// Reads the previous selections first, rebuilds the lists, then keeps each selection if it
        /// is still visible; otherwise it takes the first visible entry by name, or null. For
        /// example, with an old source "B" and a new list {C, A}, A is selected.
        /// </summary>
        private void SelectedPaymentTypeChanged()
        {
            IConfigurablePaymentType paymentType = SelectedPaymentType;

            IStore selectedSourceStore = SelectedSourceStore;
            IStore selectedTargetStore = SelectedTargetStore;
            IUser selectedTargetCustomer = SelectedTargetCustomer;

            this.sourceStoresInternal.Clear();
            this.targetStoresInternal.Clear();
            this.targetCustomersInternal.Clear();

            if (paymentType != null)
            {
                // Stores are added only in FromList mode; in any other mode the list stays empty
                // and the selection ends up null.
                if (paymentType.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList)
                {
                    this.sourceStoresInternal.AddRange(paymentType.SourceStoreSelectionSettings.Stores);
                }

                if (paymentType.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList)
                {
                    this.targetStoresInternal.AddRange(paymentType.DestinationStoreSelectionSettings.Stores);
                }

                // Customers are added for any mode except NotApplicable.
                if (paymentType.DestinationCustomerSelectionSettings.SelectionMode != CustomerSelectionMode.NotApplicable)
                {
                    this.targetCustomersInternal.AddRange(paymentType.DestinationCustomerSelectionSettings.Customers);
                }
            }

            SelectedSourceStore = this.visibleSourceStores.Contains(selectedSourceStore) ? selectedSourceStore : this.visibleSourceStores.OrderBy(s => s.Name).FirstOrDefault();
            SelectedTargetStore = this.visibleTargetStores.Contains(selectedTargetStore) ? selectedTargetStore : this.visibleTargetStores.OrderBy(s => s.Name).FirstOrDefault();
            SelectedTargetCustomer = visibleTargetCustomers.Contains(selectedTargetCustomer) ? selectedTargetCustomer : visibleTargetCustomers.OrderBy(s => s.Name).FirstOrDefault();
        }

        /// <summary>
        /// Static adapter needed by the property registration; it forwards to the instance method.
        /// </summary>
        private static void SelectedPaymentTypeChanged_UpdateCache(NewDocumentCreationModel self, DpChangedEventArgs<IConfigurablePaymentType> e)
        {
            self.SelectedPaymentTypeChanged();
        }


        public IConfigurablePaymentType SelectedPaymentType
        {
            get { return (IConfigurablePaymentType)GetValue(SelectedPaymentTypeProperty); }
            set { SetValue(SelectedPaymentTypeProperty, value); }
        }

        public IStore SelectedSourceStore
        {
            get { return (IStore)GetValue(SelectedSourceStoreProperty); }
            set { SetValue(SelectedSourceStoreProperty, value); }
        }

        public IStore SelectedTargetStore
        {
            get { return (IStore)GetValue(SelectedTargetStoreProperty); }
            set { SetValue(SelectedTargetStoreProperty, value); }
        }

        public IUser SelectedTargetCustomer
        {
            get { return (IUser)GetValue(SelectedTargetCustomerProperty); }
            set { SetValue(SelectedTargetCustomerProperty, value); }
        }

        /// <summary>
        /// This and the flags below are written only by the tracker through their property keys.
        /// </summary>
        public bool CanFormDocument => (bool)GetValue(CanFormDocumentProperty);

        public bool IsSourceStoreDefinedByCookingPlaceType => (bool)GetValue(IsSourceStoreDefinedByCookingPlaceTypeProperty);

        public bool IsTargetStoreDefinedByCookingPlaceType => (bool)GetValue(IsTargetStoreDefinedByCookingPlaceTypeProperty);

        public bool IsPaymentTypeConfigurationForSourceStoreRequired => (bool)GetValue(IsPaymentTypeConfigurationForSourceStoreRequiredProperty);

        public bool IsPaymentTypeConfigurationForTargetStoreRequired => (bool)GetValue(IsPaymentTypeConfigurationForTargetStoreRequiredProperty);

        public bool IsPaymentTypeConfigurationForTargetCustomerRequired => (bool)GetValue(IsPaymentTypeConfigurationForTargetCustomerRequiredProperty);

        public IProduct Product
        {
            get => (IProduct)GetValue(ProductProperty);
            set => SetValue(ProductProperty, value);
        }

        /// <summary>
        /// Stored as passed to the constructor; nothing here checks its sign or range.
        /// </summary>
        public decimal Amount
        {
            get => (decimal)GetValue(AmountProperty);
            set => SetValue(AmountProperty, value);
        }
    }
}
