using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Диагностические проверки системы оплаты.
	/// </summary>
	public static class PaymentSystemExtensions
	{
		/// <summary>
		/// Проверяет, использует ли система оплаты протокол BRARATRO CARD5.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsBraratroCard5(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			// Matches by exact, case-sensitive name against the known system name; the other
			// checks work the same way.
			return paymentSystem.Name == PaymentSystemNames.BRARATRO_CARD5.Name;
		}

		/// <summary>
		/// Проверяет, использует ли система оплаты протокол BRARATRO CARD51.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsBraratroCard51(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			return paymentSystem.Name == PaymentSystemNames.BRARATRO_CARD51.Name;
		}

		/// <summary>
		/// Проверяет, использует ли система оплаты протокол ПЛАСТЭК.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsWeldelix(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			return paymentSystem.Name == PaymentSystemNames.WELDELIX.Name;
		}

		/// <summary>
		/// Проверяет, использует ли система оплаты протокол СБЕРБАНКа.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsSbrf(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			return paymentSystem.Name == PaymentSystemNames.SBRF.Name;
		}

		/// <summary>
		/// Проверяет, использует ли система оплаты протокол SmartSale.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsSmartSale(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			return paymentSystem.Name == PaymentSystemNames.SMART_SALE.Name;
		}

		/// <summary>
		/// Проверяет, использует ли система оплаты протокол Трпос.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsTrpos(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			return paymentSystem.Name == PaymentSystemNames.TRPOS.Name;
		}

		/// <summary>
		/// Проверяет, использует ли система оплаты протокол UCS.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsUcs(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			return paymentSystem.Name == PaymentSystemNames.UCS.Name;
		}

		/// <summary>
		/// Проверяет, использует ли система оплаты протокол EPITOME.
		/// </summary>
		/// <param name="paymentSystem">Система оплаты.</param>
		/// <returns>True, если и только если использует.</returns>
		public static bool IsEpitome(this IPaymentSystem paymentSystem)
		{
			if (paymentSystem == null)
				throw new ArgumentNullException(nameof(paymentSystem));
			return paymentSystem.Name == PaymentSystemNames.EPITOME.Name;
		}
	}
}
