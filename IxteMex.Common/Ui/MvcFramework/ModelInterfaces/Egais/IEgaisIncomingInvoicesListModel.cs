/*
 * Disposable list contract: SetData takes an IList of invoice info models,
 * FilteredEgaisIncomingInvoices exposes them as a read-only observable collection, and a settable
 * SearchString and an IncomingInvoicesCount sit alongside.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais
{
    using System;
    using System.Collections.Generic;
    using Core.Collections;

    public interface IEgaisIncomingInvoicesListModel : IDisposable
    {
        IReadOnlyObservableCollection<IEgaisIncomingInvoiceInfoModel> FilteredEgaisIncomingInvoices { get; }

        void SetData(IList<IEgaisIncomingInvoiceInfoModel> egaisIncomingInvoiceInfoModels);

        string SearchString { get; set; }

        int IncomingInvoicesCount { get; }
    }
}
