/*
 * Gives a plugin remote access to one external payment item: card details for reports, rollback
 * data and custom data. Every method first checks the disposed flag. Dispose sets that flag and
 * disconnects the object from remoting, so the context cannot be used after Dispose.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Payment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
	{
		private readonly IExternalPaymentItem item;
		/// <summary>
		/// Set only by Dispose and never cleared.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// With no lease, remoting never expires the object, so its lifetime ends only through
		/// Dispose and its Disconnect.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public PluginPaymentDataContext(IExternalPaymentItem item)
		{
			if (item == null) throw new ArgumentNullException("item");

			this.item = item;
		}

		/// <summary>
		/// Marks the context as finished and releases its remoting registration; the payment item
		/// stays as it is and any later call throws ObjectDisposedException.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
			System.Runtime.Remoting.RemotingServices.Disconnect(this);
		}

		public void SetInfoForReports(string cardNumber, string cardType)
		{
			if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

			// The two values are set one after the other, so if setting the type throws, the card
			// number is already stored.
			item.SetCardNumber(cardNumber);
			item.SetCardType(cardType);
		}

		public void SetRollbackData(string data)
		{
			if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

			// The same ValidateString call and 5000 argument guard the custom data, so both
			// strings follow one rule.
			data.ValidateString(5000, true, false, "data");
			item.RollbackData = data;
		}

		public string GetRollbackData()
		{
			if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

			return item.RollbackData;
		}

		public void SetCustomData(string data)
		{
			if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

			data.ValidateString(5000, true, false, "data");
			item.CustomData = data;
		}

		public string GetCustomData()
		{
			if (disposed) throw new ObjectDisposedException("PluginPaymentDataContext");

			return item.CustomData;
		}
	}
}
