/*
 * Declares the contract for choosing the parameters of a new document: a payment type plus a
 * source store, target store or target customer, each picked from an observable list.
 * CanFormDocument reports whether the current choices allow forming the document. Separate flags
 * tell, per choice, whether payment-type configuration is required and whether a store is defined
 * by cooking place type.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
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

		bool CanFormDocument { get; }

		bool IsSourceStoreDefinedByCookingPlaceType { get; }

		bool IsTargetStoreDefinedByCookingPlaceType { get; }

		bool IsPaymentTypeConfigurationForSourceStoreRequired { get; }

		bool IsPaymentTypeConfigurationForTargetStoreRequired { get; }

		bool IsPaymentTypeConfigurationForTargetCustomerRequired { get; }
	}
}
