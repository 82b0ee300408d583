/*
 * Lets a plugin attach card details, rollback data and custom data to an external payment item
 * through a remotable wrapper. Each call is forwarded directly to the wrapped item, so values are
 * stored there rather than in this object. Dispose only sets a flag. After that, every member
 * except Dispose throws ObjectDisposedException.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Payment
{
	using IxteMexApiV7::IxteMex.Api;
	using System;
	using Brarovo.CashServer.Services.Data;

	/// <summary>
	/// Plugin payment data context.
	/// </summary>
	internal sealed partial class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext
	{
		/// <summary>
		/// Returning null gives the remoting object no lease, so its proxy is not disconnected
		/// after an idle period.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Creates new instance of <see cref="PluginPaymentDataContext"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="item" /> is null.</exception>
		/// <param name="item">External payment item.</param>
		public PluginPaymentDataContext(IExternalPaymentItem item)
		{
			// Rejecting null here lets the other members use the item without checking it.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			this.item = item;
		}

		#region IPaymentDataContext Members

		public void Dispose()
		{
			// The wrapped item is not released, and calling Dispose again has no further effect.
			disposed = true;
		}

		public void SetInfoForReports(string cardNumber, string cardType)
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			// Card number and type are forwarded unchanged, including null, with no length limit.
			item.SetCardNumber(cardNumber);
			item.SetCardType(cardType);
		}

		public void SetRollbackData(string data)
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			// Null clears the stored value and skips the length check.
			if (data == null)
			{
				item.RollbackData = null;
				return;
			}

			// The limit counts UTF-16 characters: 5000 is accepted, while 5001 throws and leaves
			// the previous value on the item.
			if (data.Length > 5000)
			{
				throw new ArgumentException("Object to store is too large.", "data");
			}

			item.RollbackData = data;
		}

		public string GetRollbackData()
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			return item.RollbackData;
		}

		public void SetCustomData(string data)
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			if (data == null)
			{
				item.CustomData = null;
				return;
			}

			// Same null and 5000-character rule as rollback data.
			if (data.Length > 5000)
			{
				throw new ArgumentException("Object to store is too large.", "data");
			}

			item.CustomData = data;
		}

		public string GetCustomData()
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			return item.CustomData;
		}

		#endregion
	}
}
