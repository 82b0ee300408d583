/*
 * Converts excise statuses between the server and the V10 API, in both directions. A dictionary
 * handles server to API, and a switch handles API to server, so the two must be kept in step. Both
 * pair Received with ReceivedNew and keep the other three names.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Egais;
using ExciseStatusDto = IxteMexApiV10::IxteMex.Api.Data.Egais.ExciseStatus;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class ExciseStatusExtensions
	{
		private static readonly IDictionary<ExciseStatus, ExciseStatusDto> ServerExciseStatusToApiExciseStatus =
			new Dictionary<ExciseStatus, ExciseStatusDto>
		{
			{ExciseStatus.ReceivedAlreadyRegistered, ExciseStatusDto.ReceivedAlreadyRegistered },
			{ExciseStatus.Received, ExciseStatusDto.ReceivedNew},
			{ ExciseStatus.Consumed, ExciseStatusDto.Consumed},
			{ ExciseStatus.SendingToCheque, ExciseStatusDto.SendingToCheque }
		};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="ExciseStatus"/> enum.</exception>
		public static ExciseStatusDto ToApi(this ExciseStatus exciseStatus)
		{
			return ServerExciseStatusToApiExciseStatus[exciseStatus];
		}

		/// <exception cref="NotImplementedException">Value is not defined in <see cref="ExciseStatusDto"/> enum.</exception>
		public static ExciseStatus FromApi(this ExciseStatusDto exciseStatus)
		{
			// This switch mirrors the dictionary above by hand, so a status added on one side
			// needs a matching case here.
			switch (exciseStatus)
			{
				case ExciseStatusDto.ReceivedAlreadyRegistered: return ExciseStatus.ReceivedAlreadyRegistered;
				case ExciseStatusDto.ReceivedNew: return ExciseStatus.Received;
				case ExciseStatusDto.Consumed: return ExciseStatus.Consumed;
				case ExciseStatusDto.SendingToCheque: return ExciseStatus.SendingToCheque;
				default:
					// An undefined API value, such as an out-of-range number cast to the enum,
					// throws NotImplementedException rather than the KeyNotFoundException that
					// ToApi throws.
					throw new NotImplementedException();
			}
		}
	}
}
