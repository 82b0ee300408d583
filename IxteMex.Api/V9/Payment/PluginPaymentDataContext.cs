extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9.Payment
{
	using IxteMexApiV9::IxteMex.Api;
	/// <summary>
	/// V9
	/// Контекст оплаты для плагина
	/// </summary>
	internal sealed partial class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext, IDisposable
	{
		/// <summary>
		/// Every call from a plugin goes to this one payment item, so card data, rollback data and
		/// custom data all land on the same external payment.
		/// </summary>
		private readonly IExternalPaymentItem item;
		private bool disposed;

#if REPEAT_OF_PluginPaymentDataContext_InitializeLifetimeService // a repeat: PluginPaymentDataContext.InitializeLifetimeService is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		/// <summary>
		/// Время жизни объекта не ограничивается
		/// </summary>
		/// <returns>Всегда null</returns>
		public override object InitializeLifetimeService()
		{
			// вернуть lease с бесконечным временем жизни
			return null;
		}
#endif

#if REPEAT_OF_PluginPaymentDataContext_PluginPaymentDataContext // a repeat: PluginPaymentDataContext.PluginPaymentDataContext is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		public PluginPaymentDataContext(IExternalPaymentItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			this.item = item;
		}
#endif

#if REPEAT_OF_PluginPaymentDataContext_Dispose // a repeat: PluginPaymentDataContext.Dispose is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		/// <summary>
		/// After disposal each accessor throws ObjectDisposedException, so a plugin that keeps the
		/// proxy can no longer reach the payment item. Calling Dispose again has no further effect.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
		}
#endif

#if REPEAT_OF_PluginPaymentDataContext_SetInfoForReports // a repeat: PluginPaymentDataContext.SetInfoForReports is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		public void SetInfoForReports(string cardNumber, string cardType)
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			item.SetCardNumber(cardNumber);
			item.SetCardType(cardType);
		}
#endif

#if REPEAT_OF_PluginPaymentDataContext_SetRollbackData // a repeat: PluginPaymentDataContext.SetRollbackData is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		public void SetRollbackData(string data)
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			// Rollback data is limited to 5000 characters before it is stored on the item. Custom
			// data below goes through the same check.
			data.ValidateString(5000, true, false, "data");
			item.RollbackData = data;
		}
#endif

#if REPEAT_OF_PluginPaymentDataContext_GetRollbackData // a repeat: PluginPaymentDataContext.GetRollbackData is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		public string GetRollbackData()
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			return item.RollbackData;
		}
#endif

#if REPEAT_OF_PluginPaymentDataContext_SetCustomData // a repeat: PluginPaymentDataContext.SetCustomData is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		public void SetCustomData(string data)
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			data.ValidateString(5000, true, false, "data");
			item.CustomData = data;
		}
#endif

#if REPEAT_OF_PluginPaymentDataContext_GetCustomData // a repeat: PluginPaymentDataContext.GetCustomData is built in PluginPaymentDataContext.PaymentDataContextMembers.cs
		public string GetCustomData()
		{
			if (disposed)
			{
				throw new ObjectDisposedException("PluginPaymentDataContext");
			}

			return item.CustomData;
		}
#endif
	}
}
