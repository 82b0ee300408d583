extern alias IxteMexApiV6;
using System;
using System.Globalization;
using Brarovo.Data;
using ApiCashRegisterResult = IxteMexApiV6::IxteMex.Api.Data.Device.Results.CashRegisterResult;

namespace IxteMex.Api.V6.Extensions
{
	static class AgentResultsExtensions
	{
		/// <summary>
		/// V6's cheque task processor hooks take a cash register result for every operation, so an
		/// error or ok result of the agent becomes one without the register's counters.
		/// </summary>
		public static ApiCashRegisterResult ConvertToApi(this AgentPostResult result)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			switch (result)
			{
				case AgentErrorResult agentErrorResult:
					return new ApiCashRegisterResult(null, null, null, null, null, null, null, null)
					{
						Success = agentErrorResult.Success,
						Message = agentErrorResult.Message
					};
				case CashRegisterResult cashRegisterResult:
					return cashRegisterResult.ConvertToApi();
				case AgentOkResult agentOkResult:
					return new ApiCashRegisterResult(null, null, null, null, null, null, null, null)
					{
						Success = agentOkResult.Success,
						Message = agentOkResult.Message
					};

				// Неожиданный результат.
				default:
					throw new NotSupportedException("Unknown source type");
			}
		}

		static ApiCashRegisterResult ConvertToApi(this CashRegisterResult result)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			// Only a plain signed integer becomes the document number; any other text gives null.
			int? documentNumber = int.TryParse(result.DocumentNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out int documentNumberValue)
				? documentNumberValue
				: (int?)null;

			return new ApiCashRegisterResult(
				result.CashSum,
				result.TotalIncomeSum,
				result.Session,
				result.SerialNumber,
				documentNumber,
				result.SaleNumber,
				result.BillNumber,
				result.RtcDateTime)
			{
				Success = result.Success,
				Message = result.Message
			};
		}
	}
}
