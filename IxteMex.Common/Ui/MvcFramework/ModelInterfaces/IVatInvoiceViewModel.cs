/*
 * Extends customer info with a cheque number and validity checks for the input, the cheque number,
 * the customer data and the organization data.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IVatInvoiceViewModel : ICustomerBaseInfoModel, IDisposable
	{
		string ChequeNumber { get; set; }

        bool IsValidInput { get; }

		bool IsValidChequeNumber { get; }

		bool IsCustomerDataSelected { get; set; }

		bool IsValidCustomerData { get;  }

		bool IsValidOrganizationData { get; }
	}
}
