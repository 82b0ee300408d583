/*
 * Lets a payment plugin read and write card details, rollback data and custom data on an external
 * payment item. Returning a null lease keeps the remoted object alive indefinitely. Dispose only
 * sets a flag, and every accessor then throws ObjectDisposedException.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8.Payment
{
	using IxteMexApiV8::IxteMex.Api;
	sealed partial class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
	{
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public PluginPaymentDataContext(IExternalPaymentItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			this.item = item;
		}

		/// <summary>
		/// The item itself is not released; only further calls through this wrapper are blocked.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
		}

		public void SetInfoForReports(string cardNumber, string cardType)
		{
			if (disposed)
			{
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
			}

			item.SetCardNumber(cardNumber);
			item.SetCardType(cardType);
		}

		public void SetRollbackData(string data)
		{
			if (disposed)
			{
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
			}

			// A null value clears the stored data and skips the length limit.
			if (data == null)
			{
				item.RollbackData = null;
				return;
			}

			// A string of 5000 characters is stored, while 5001 throws and leaves the previous
			// value in place.
			if (data.Length > 5000)
			{
				throw new ArgumentException("Object to store is too large.", nameof(data));
			}

			item.RollbackData = data;
		}

		public string GetRollbackData()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
			}

			return item.RollbackData;
		}

		public void SetCustomData(string data)
		{
			if (disposed)
			{
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
			}

			// Follows the same null and 5000-character rules as the rollback data.
			if (data == null)
			{
				item.CustomData = null;
				return;
			}

			if (data.Length > 5000)
			{
				throw new ArgumentException("Object to store is too large.", nameof(data));
			}

			item.CustomData = data;
		}

		public string GetCustomData()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(nameof(PluginPaymentDataContext));
			}

			return item.CustomData;
		}
	}
}
