/*
 * Gives a plugin access to one external payment item across a remoting boundary. It records card
 * number and type for reports and stores two free-form strings, rollback data and custom data, on
 * the item. Every accessor checks the disposed flag first. Both string setters accept null to
 * clear the value, or text of at most 5000 characters.
 */
extern alias IxteMexApiV8;
using System;

namespace IxteMex.Api.V8.Payment {
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable {
		/// <summary>
		/// A null lease keeps this object reachable through remoting until Dispose disconnects it,
		/// instead of letting the lease expire it.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}

		public PluginPaymentDataContext(Brarovo.CashServer.Services.Data.IExternalPaymentItem item) {
			if (item == null)
				throw new ArgumentNullException("item");
			this.item = item;
		}

		public void Dispose() {
			// Marks the context and releases its remoting registration; the wrapped payment item
			// stays untouched, and every later call throws ObjectDisposedException.
			disposed = true;
			System.Runtime.Remoting.RemotingServices.Disconnect(this);
		}

		public void SetInfoForReports(string cardNumber, string cardType) {
			if (disposed) {
				throw new ObjectDisposedException(this.GetType().Name);
			}
			this.item.SetCardNumber(cardNumber);
			this.item.SetCardType(cardType);
		}

		public void SetRollbackData(string data) {
			if (disposed) {
				throw new ObjectDisposedException(this.GetType().Name);
			}
			if (data == null) {
				item.RollbackData = null;
				return;
			}
			// The limit counts characters: a 5000-character string is stored, while 5001
			// characters throw and leave the previous value in place.
			if (data.Length > 5000)
				throw new ArgumentException(@"Object to store is too large.", "data");
			item.RollbackData = data;
		}
		public string GetRollbackData() {
			if (disposed) {
				throw new ObjectDisposedException(this.GetType().Name);
			}
			return item.RollbackData;
		}

		public void SetCustomData(string data) {
			if (disposed) {
				throw new ObjectDisposedException(this.GetType().Name);
			}
			if (data == null) {
				item.CustomData = null;
				return;
			}
			if (data.Length > 5000)
				throw new ArgumentException(@"Object to store is too large.", "data");
			item.CustomData = data;
		}
		public string GetCustomData() {
			if (disposed) {
				throw new ObjectDisposedException(this.GetType().Name);
			}
			return item.CustomData;
		}
	}
}
