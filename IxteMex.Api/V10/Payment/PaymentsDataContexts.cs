/*
 * Two remotable payment data contexts implement the same interface. One keeps only bank
 * transaction details in its own field and rejects every other operation. The other reads and
 * writes each value on the external payment item it wraps, converting bank details between the API
 * and internal forms. Dispose sets a flag and disconnects the object from remoting, after which
 * each guarded accessor throws ObjectDisposedException.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.V10.Extensions;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;

namespace IxteMex.Api.V10.Payment
{
	/// <summary>
	/// Payment data context with no backing payment item: bank transaction details live in a field
	/// of this object, and the other operations throw NotSupportedException without checking the
	/// disposed flag.
	/// </summary>
	internal sealed class NoOrderPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
	{
		private bool disposed;
		/// <summary>
		/// Starts null, so GetBankTransactionDetails returns null until a value is set; a later set
		/// replaces the earlier value, null included.
		/// </summary>
		private BankTransactionDetails bankTransactionDetails;

		// Overriding this method permanently grants a sponsored reference to an remoted object
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Marks the instance as disposed and releases its remoting registration. Later calls to
		/// the bank details accessors throw ObjectDisposedException.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
			System.Runtime.Remoting.RemotingServices.Disconnect(this);
		}

		public void SetInfoForReports(string cardNumber, string cardType)
		{
			throw new NotSupportedException("SetInfoForReports is not supported in NoOrderPaymentDataContext.");
		}

		public void SetRollbackData(string serializedData)
		{
			throw new NotSupportedException("SetRollbackData is not supported in NoOrderPaymentDataContext.");
		}

		public string GetRollbackData()
		{
			throw new NotSupportedException("GetRollbackData is not supported in NoOrderPaymentDataContext.");
		}

		public void SetCustomData(string serializedData)
		{
			throw new NotSupportedException("SetCustomData is not supported in NoOrderPaymentDataContext.");
		}

		public string GetCustomData()
		{
			throw new NotSupportedException("GetCustomData is not supported in NoOrderPaymentDataContext.");
		}

		public void SetBankTransactionDetails(BankTransactionDetails details)
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(NoOrderPaymentDataContext));

			bankTransactionDetails = details;
		}

		public BankTransactionDetails GetBankTransactionDetails()
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(NoOrderPaymentDataContext));

			return bankTransactionDetails;
		}
	}

	/// <summary>
	/// API для работы с платежом в транзакции. Не может использоваться повторно.
	/// </summary>
	internal sealed class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
	{
		/// <summary>
		/// Every read and write goes straight to this item; the context keeps no copy of its own.
		/// </summary>
		private readonly IExternalPaymentItem item;
		private bool disposed;

		// Overriding this method permanently grants a sponsored reference to an remoted object
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public PluginPaymentDataContext(IExternalPaymentItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			this.item = item;
		}

		public void Dispose()
		{
			disposed = true;
			System.Runtime.Remoting.RemotingServices.Disconnect(this);
		}

		public void SetInfoForReports(string cardNumber, string cardType)
		{
			// Card number is set before card type; if the first call throws, the type is not
			// written.
			if (disposed)
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

			item.SetCardNumber(cardNumber);
			item.SetCardType(cardType);
		}

		public void SetRollbackData(string data)
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

			// Validation runs before the assignment, so a value ValidateString rejects never
			// reaches the item; custom data below follows the same rule.
			data.ValidateString(5000, true, false, nameof(data));

			item.RollbackData = data;
		}

		public string GetRollbackData()
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

			return item.RollbackData;
		}

		public void SetCustomData(string data)
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

			data.ValidateString(5000, true, false, nameof(data));

			item.CustomData = data;
		}

		public string GetCustomData()
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

			return item.CustomData;
		}

		public void SetBankTransactionDetails(BankTransactionDetails details)
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

            // The API value is converted before it is stored, so the item holds the converted
            // form, not the caller's object.
            item.BankTransactionDetails = BankTransactionDetailsExtensions.ConvertFromApi(details);
		}

		public BankTransactionDetails GetBankTransactionDetails()
		{
			if (disposed)
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));

			var ded = item.BankTransactionDetails;
			// A null value on the item is returned as null without calling the converter.
			return ded != null ? BankTransactionDetailsExtensions.ConvertToApi(ded) : null;
		}
	}
}
