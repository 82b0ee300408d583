using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
    /// <summary>
    /// Settings for a new document; CanFormDocument says whether they are enough to create it.
    /// </summary>
    public interface INewDocumentCreationModel : IDisposable
    {
        ReadOnlyObservableCollection<IConfigurablePaymentType> PaymentTypes { get; }

        IReadOnlyObservableCollection<IStore> SourceStores { get; }

        IReadOnlyObservableCollection<IStore> TargetStores { get; }

        IReadOnlyObservableCollection<IUser> TargetCustomers { get; }

        IConfigurablePaymentType SelectedPaymentType { get; set; }

        IStore SelectedSourceStore { get; set; }

        IStore SelectedTargetStore { get; set; }

        IUser SelectedTargetCustomer { get; set; }

        Boolean CanFormDocument { get; }

        /// <summary>
        /// Признак того, что склад-источник определён типом изготовителя,
        /// и на интерфейсе его выбор должен быть недоступен.
        /// </summary>
        Boolean IsSourceStoreDefinedByCookingPlaceType { get; }

        /// <summary>
        /// Признак того, что склад-назначения определён типом изготовителя,
        /// и на интерфейсе его выбор должен быть недоступен.
        /// </summary>
        Boolean IsTargetStoreDefinedByCookingPlaceType { get; }

        /// <summary>
        /// These flags say whether the selected payment type needs a source store, a target store
        /// or a responsible person.
        /// </summary>
        Boolean IsPaymentTypeConfigurationForSourceStoreRequired { get; }

        Boolean IsPaymentTypeConfigurationForTargetStoreRequired { get; }

        Boolean IsPaymentTypeConfigurationForTargetCustomerRequired { get; }

        /// <summary>
        /// Продукт для списания или перемещения.
        /// </summary>
        IProduct Product { get; set; }

        /// <summary>
        /// Количество списываемого или перемещаемого продукта.
        /// </summary>
        Decimal Amount { get; set; }
    }
}
