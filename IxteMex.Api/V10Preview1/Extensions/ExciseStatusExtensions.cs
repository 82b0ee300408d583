/*
 * Converts excise statuses in both directions. ToApi looks the value up in a dictionary built once
 * by the static constructor. FromApi maps back with a switch. The two mappings are kept separately
 * and must stay mirror images, so that a status sent out through ToApi comes back unchanged
 * through FromApi.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;

using ExciseStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Egais.ExciseStatus;
using BrarovoExciseStatus = Brarovo.CashServer.Services.Egais.ExciseStatus;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расширения для <see cref="BrarovoExciseStatus"/>
	/// </summary>
	internal static class ExciseStatusExtensions
	{
		/// <summary>
		/// Соответствия типов для публичного API
		/// </summary>
		private static readonly Dictionary<BrarovoExciseStatus, ExciseStatus> ServerExciseStatusToApiExciseStatus;

		/// <summary>
		/// Конвертирует <see cref="BrarovoExciseStatus"/> в <see cref="ExciseStatus"/>
		/// </summary>
		/// <param name="exciseStatus">Исходный <see cref="BrarovoExciseStatus"/></param>
		public static ExciseStatus ToApi(this BrarovoExciseStatus exciseStatus)
		{
			// Statuses missing from the table throw KeyNotFoundException.
			return ServerExciseStatusToApiExciseStatus[exciseStatus];
		}

        /// <summary>
        /// Конвертирует <see cref="ExciseStatus"/> в <see cref="BrarovoExciseStatus"/>
        /// </summary>
        /// <param name="exciseStatus">Исходный <see cref="ExciseStatus"/></param>
        public static BrarovoExciseStatus FromApi(this ExciseStatus exciseStatus) {
            // This switch is the inverse of the table below, and both must change together.
            switch (exciseStatus) {
                case ExciseStatus.ReceivedAlreadyRegistered:
                    return BrarovoExciseStatus.ReceivedAlreadyRegistered;
                // The API name ReceivedNew corresponds to the server's plain Received. It is the
                // only pair whose names differ.
                case ExciseStatus.ReceivedNew:
                    return BrarovoExciseStatus.Received;
                case ExciseStatus.Consumed:
                    return BrarovoExciseStatus.Consumed;
                case ExciseStatus.SendingToCheque:
                    return BrarovoExciseStatus.SendingToCheque;
                // Any API status without a case, such as one added later to the API enum, throws
                // NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }

		/// <summary>
		/// Статический конструктор <see cref="ExciseStatusExtensions"/>
		/// </summary>
		static ExciseStatusExtensions()
		{
			// There are four pairs, matching the four cases in FromApi.
			ServerExciseStatusToApiExciseStatus = new Dictionary<BrarovoExciseStatus, ExciseStatus>
			                                       	{
			                                       		{ BrarovoExciseStatus.ReceivedAlreadyRegistered, ExciseStatus.ReceivedAlreadyRegistered },
			                                       		{ BrarovoExciseStatus.Received, ExciseStatus.ReceivedNew },
			                                       		{ BrarovoExciseStatus.Consumed, ExciseStatus.Consumed },
			                                       		{ BrarovoExciseStatus.SendingToCheque, ExciseStatus.SendingToCheque },
			                                       	};
		}
	}
}
