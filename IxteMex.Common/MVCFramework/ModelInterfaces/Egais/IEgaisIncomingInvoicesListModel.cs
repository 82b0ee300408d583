/*
 * Declares a disposable list of incoming EGAIS invoices. SetData loads the models, SearchString
 * narrows them into FilteredEgaisIncomingInvoices, and IncomingInvoicesCount reports a count.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public interface IEgaisIncomingInvoicesListModel : IDisposable
	{
		IReadOnlyObservableCollection<IEgaisIncomingInvoiceInfoModel> FilteredEgaisIncomingInvoices { get; }

		void SetData(IList<IEgaisIncomingInvoiceInfoModel> egaisIncomingInvoiceInfoModels);

		string SearchString { get; set; }

		int IncomingInvoicesCount { get; }
	}
}
