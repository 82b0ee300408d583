using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Egais;
using ExciseStatusDto = IxteMex.Api.Data.Egais.ExciseStatus;

namespace IxteMex.Api.V10Preview2.Extensions
{
	internal static class ExciseStatusExtensions
	{
		/// <summary>
		/// Must hold the same four pairs as the switch in FromApi, so that a status converted there
		/// and back comes out unchanged.
		/// </summary>
		private static readonly IDictionary<ExciseStatus, ExciseStatusDto> ServerExciseStatusToApiExciseStatus =
			new Dictionary<ExciseStatus, ExciseStatusDto>
		{
			{ExciseStatus.TRADABLE, ExciseStatusDto.TRADABLE },
			{ExciseStatus.NONTRADABLE, ExciseStatusDto.NONTRADABLE},
			{ ExciseStatus.BROKEN, ExciseStatusDto.BROKEN},
			{ ExciseStatus.STOLEN, ExciseStatusDto.STOLEN }
		};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="ExciseStatus"/> enum.</exception>
		public static ExciseStatusDto ToApi(this ExciseStatus exciseStatus)
		{
			return ServerExciseStatusToApiExciseStatus[exciseStatus];
		}

		/// <exception cref="NotImplementedException">Value is not defined in <see cref="ExciseStatusDto"/> enum.</exception>
		public static ExciseStatus FromApi(this ExciseStatusDto exciseStatus)
		{
			switch (exciseStatus)
			{
				case ExciseStatusDto.TRADABLE: return ExciseStatus.TRADABLE;
				case ExciseStatusDto.NONTRADABLE: return ExciseStatus.NONTRADABLE;
				case ExciseStatusDto.BROKEN: return ExciseStatus.BROKEN;
				case ExciseStatusDto.STOLEN: return ExciseStatus.STOLEN;
				// An API status outside the four known values throws instead of mapping to a
				// default status.
				default:
					throw new NotImplementedException();
			}
		}
	}
}
